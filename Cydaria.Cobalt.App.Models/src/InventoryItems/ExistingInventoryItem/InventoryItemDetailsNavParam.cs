/*
 * Carries a whole inventory item object rather than just its Guid, with the parent entity type and
 * the package identifier.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem
{
    public class InventoryItemDetailsNavParam : BaseNavParam
    {
        public InventoryItem InventoryItem { get; set; }
        public EntityType ParentType { get; set; }
    }
}
