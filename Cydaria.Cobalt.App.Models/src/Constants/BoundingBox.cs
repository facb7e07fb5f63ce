/*
 * Integer buffer sizes for OS snapping, IAMS snapping and crawling.
 */
namespace Cydaria.Cobalt.App.Models.Constants
{
    public static class BoundingBox
    {
        public const int OS_SNAP_BUFFER = 10000;
        public const int IAMS_SNAP_BUFFER = 4500;
        public const int CRAWL_BUFFER = 3000;
    }
}
