/*
 * Four vegetation density labels as string constants, from None to Extensive.
 */
namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems
{
    public static class VegetationDensities
    {
        public const string NONE = "None";
        public const string OCCASIONAL = "Occasional";
        public const string MODERATE = "Moderate";
        public const string EXTENSIVE = "Extensive";
    }
}
