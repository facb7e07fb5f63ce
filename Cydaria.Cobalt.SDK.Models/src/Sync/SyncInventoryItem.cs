/*
 * An inventory item sync entry: the action, the general InventoryItem, and independent properties
 * for the access constraint, drainage, geology material, Sgm and vegetation details.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
namespace Cydaria.Cobalt.SDK.Models.Sync
{

    public class SyncInventoryItem : SyncBase
    {

        public InventoryItem InventoryItem { get; set; }
        public AccessConstraint AccessConstraint { get; set; }
        public Drainage Drainage { get; set; }
        public GeologyMaterial GeologyMaterial { get; set; }
        public SGM Sgm { get; set; }
        public Vegetation Vegetation { get; set; }
    }

}
