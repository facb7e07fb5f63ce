/*
 * Four location type labels, spelled as in SlopeGeometryTypes, and three reference direction
 * picklist groups numbered from 0.
 */
namespace Cydaria.Cobalt.App.Models.Locations
{
    public static class LocationTypes
    {
        public const string START = "Start";
        public const string MID = "Mid";
        public const string END = "End";
        public const string INTERMEDIATE = "Intermediate";
    }

    public enum LocationsPicklistGroup
    {
        ReferenceDirections,
        ReferenceDirection,
        ReferenceDirectionUnits
    }
}
