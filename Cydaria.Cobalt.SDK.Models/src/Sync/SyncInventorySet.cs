/*
 * Pairs an inventory set with its sync action.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;

namespace Cydaria.Cobalt.SDK.Models.Sync
{
    public class SyncInventorySet : SyncBase
    {
        public InventorySet InventorySet { get; set; }
    }
}
