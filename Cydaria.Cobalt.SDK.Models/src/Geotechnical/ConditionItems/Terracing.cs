/*
 * Condition item subtype that adds only a nullable depth decimal.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class Terracing : ConditionItem
    {
        public decimal? Depth { get; set; }
    }
}
