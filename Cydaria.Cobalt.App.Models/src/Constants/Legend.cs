namespace Cydaria.Cobalt.App.Models.Constants
{
    /// <summary>
    /// Constants for each layer on the Cobalt map.
    /// </summary>
    public static class Legend
    {
        // Layer groups
        public const string GEOTECHNICAL_GROUP = "Geotechnical";
        /// <summary>
        /// Used as layer names, so the text must match the names on the map exactly.
        /// </summary>
        public const string NETWORK_GROUP = "Network model";

        // Geotechnical layers
        public const string ASSETS = "Assets";
        public const string INVENTORY_ITEMS = "Inventory items";
        public const string CONDITION_ITEMS = "Condition items";
        public const string INVENTORY_SETS = "Inventory sets";
        public const string CONDITION_SETS = "Condition sets";
        public const string SLOPE_GEOMETRIES = "Slope geometries";

        // Network layers
        public const string IAM_IS = "IAM-IS maintenance sections";
        public const string OS = "OS road links";
    }
}
