/*
 * Condition item subtype that adds only a nullable angular distortion decimal.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class DistortedStructure : ConditionItem
    {
        public decimal? AngularDistortion { get; set; }
    }
}
