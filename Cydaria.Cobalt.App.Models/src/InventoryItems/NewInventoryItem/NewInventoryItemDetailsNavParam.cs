/*
 * Starts with a fresh inventory item flagged IsLocal. Adds the owning geotechnical asset's Guid
 * and visible number to the inherited location and slope geometry fields.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using System;

namespace Cydaria.Cobalt.App.Models.InventoryItems.NewInventoryItem
{
    public class NewInventoryItemDetailsNavParam : NewItemNavParam
    {
        public InventoryItem InventoryItem { get; set; } = new InventoryItem { IsLocal = true };
        public Guid GeotechnicalAssetId { get; set; }
        public int GeotechnicalAssetVisibleId { get; set; }
    }
}
