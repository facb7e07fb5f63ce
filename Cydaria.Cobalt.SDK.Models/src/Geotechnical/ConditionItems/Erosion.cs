/*
 * Condition item subtype that adds nullable length, breadth and depth decimals.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class Erosion : ConditionItem
    {
        public decimal? Length { get; set; }
        public decimal? Breadth { get; set; }
        public decimal? Depth { get; set; }
    }
}
