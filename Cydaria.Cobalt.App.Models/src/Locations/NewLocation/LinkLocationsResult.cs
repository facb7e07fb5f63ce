/*
 * Holds optional integer chainages for start, mid and end, each of which may be null.
 */
namespace Cydaria.Cobalt.App.Models.Locations.NewLocation
{
    public class LinkLocationsResult
    {
        public int? StartChainage { get; set; }
        public int? MidChainage { get; set; }
        public int? EndChainage { get; set; }
    }
}
