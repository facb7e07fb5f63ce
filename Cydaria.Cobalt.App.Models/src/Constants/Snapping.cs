/*
 * The general snap tolerance, 200, is twice each of the OS and IAMS tolerances.
 */
namespace Cydaria.Cobalt.App.Models.Constants
{
    public static class Snapping
    {
        public const int POINT_TO_SNAP_TOLERANCE_OS = 100;
        public const int POINT_TO_SNAP_TOLERANCE_IAMS = 100;
        public const int POINT_TO_SNAP_TOLERANCE = 200;
    }
}
