/*
 * Condition item subtype that adds nullable length, breadth, depth and density decimals, one more
 * than the plain dimension set.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class Desiccation : ConditionItem
    {
        public decimal? Length { get; set; }
        public decimal? Breadth { get; set; }
        public decimal? Depth { get; set; }
        public decimal? Density { get; set; }
    }
}
