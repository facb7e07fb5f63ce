/*
 * Navigation parameter for the asset map, carrying the asset plus a related inventory or condition
 * item or set and four location slots.
 */
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset
{
    public class GeotechnicalAssetMapNavParam : BaseNavParam
    {
        public GeotechnicalAssetExtended GeotechnicalAsset { get; set; }
        public InventoryItem InventoryItem { get; set; }
        public ConditionItem ConditionItem { get; set; }
        public InventorySetExtended InventorySet { get; set; }
        public ConditionSetExtended ConditionSet { get; set; }
        /// <summary>
        /// The start, middle and end locations are separate properties from the single Location
        /// below.
        /// </summary>
        public LocationExtended StartLocation { get; set; }
        public LocationExtended MidLocation { get; set; }
        public LocationExtended EndLocation { get; set; }
        public LocationExtended Location { get; set; }
    }
}
