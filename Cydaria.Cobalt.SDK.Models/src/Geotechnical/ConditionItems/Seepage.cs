/*
 * Condition item subtype that adds a nullable decimal flow rate.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class Seepage : ConditionItem
    {
        public decimal? FlowRate { get; set; }
    }
}
