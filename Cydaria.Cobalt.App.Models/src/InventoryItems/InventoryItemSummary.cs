/*
 * Flat display row for an inventory item. Both chainages and the set number are nullable, so any
 * of them may be absent.
 */
namespace Cydaria.Cobalt.App.Models.InventoryItems
{
    public class InventoryItemSummary
    {
        public int ID { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public int? StartChainage { get; set; }
        public int? EndChainage { get; set; }
        public int? Set { get; set; }
        public bool HasConditionItems { get; set; }
        public string Description { get; set; }
    }
}
