/*
 * Flat display row for an inventory set. Either integer chainage may be null.
 */
namespace Cydaria.Cobalt.App.Models.InventorySets
{
    public class InventorySetSummary
    {
        public int ID { get; set; }
        public string Status { get; set; }
        public int? StartChainage { get; set; }
        public int? EndChainage { get; set; }
        public string Description { get; set; }
    }
}
