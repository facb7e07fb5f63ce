/*
 * Condition item subtype that adds only a nullable failed material decimal.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class SlopeBulge : ConditionItem
    {
        public decimal? FailedMaterial { get; set; }
    }
}
