/*
 * Condition item subtype with no extra fields beyond the base.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class Marshy : ConditionItem
    {
    }
}
