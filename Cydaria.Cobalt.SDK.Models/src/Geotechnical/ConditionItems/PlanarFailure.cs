/*
 * Condition item subtype that adds failed material alongside length, breadth and depth, all
 * nullable decimals.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class PlanarFailure : ConditionItem
    {
        public decimal? FailedMaterial { get; set; }
        public decimal? Length { get; set; }
        public decimal? Breadth { get; set; }
        public decimal? Depth { get; set; }
    }
}
