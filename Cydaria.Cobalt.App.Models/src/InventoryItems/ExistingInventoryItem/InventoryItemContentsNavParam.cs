/*
 * Carries an inventory item Guid and its parent's entity type, plus the inherited package
 * identifier.
 */
using System;

namespace Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem
{
    public class InventoryItemContentsNavParam : BaseNavParam
    {
        public Guid InventoryItemId { get; set; }
        public EntityType ParentType { get; set; }
    }
}
