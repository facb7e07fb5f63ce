/*
 * Start, mid, end and intermediate slope geometry labels, spelled the same as LocationTypes.
 */
namespace Cydaria.Cobalt.App.Models.SlopeGeometries
{
    public static class SlopeGeometryTypes
    {
        public const string START = "Start";
        public const string MID = "Mid";
        public const string END = "End";
        public const string INTERMEDIATE = "Intermediate";
    }
}
