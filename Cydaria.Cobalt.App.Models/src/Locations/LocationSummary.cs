/*
 * Flat display row for a location. Its chainage is a nullable decimal, unlike the integer
 * chainages of the other summaries.
 */
namespace Cydaria.Cobalt.App.Models.Locations
{
    public class LocationSummary
    {
        public string Type { get; set; }
        public string NetworkSegmentIAMS { get; set; }
        public decimal? Chainage { get; set; }
        public string CarriagewayType { get; set; }
        public string Description { get; set; }
    }
}
