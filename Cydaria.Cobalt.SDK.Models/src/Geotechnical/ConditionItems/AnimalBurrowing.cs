/*
 * Condition item subtype that adds a nullable decimal density.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class AnimalBurrowing : ConditionItem
    {
        public decimal? Density { get; set; }
    }
}
