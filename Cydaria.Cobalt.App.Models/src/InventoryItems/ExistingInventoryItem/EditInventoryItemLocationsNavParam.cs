/*
 * Adds an inventory item Guid to the inherited package identifier.
 */
using System;

namespace Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem
{
    public class EditInventoryItemLocationsNavParam : BaseNavParam
    {
        public Guid InventoryItemId { get; set; }
    }
}
