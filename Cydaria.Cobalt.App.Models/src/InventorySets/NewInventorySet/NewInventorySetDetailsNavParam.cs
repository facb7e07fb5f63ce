/*
 * Starts with a new local inventory set and an empty item list, so callers can add items without a
 * null check. Also carries the owning geotechnical asset's Guid.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.App.Models.InventorySets.NewInventorySet
{
    public class NewInventorySetDetailsNavParam : BaseNavParam
    {
        public InventorySetExtended InventorySet { get; set; } = new InventorySetExtended();
        public Guid GeotechnicalAssetId { get; set; }
        public List<InventoryItem> InventoryItems { get; set; } = new List<InventoryItem>();
       
    }
}
