/*
 * Flat display row for one condition item, with nullable chainages, inventory item, set and grade
 * for values that may be absent.
 */
using System;

namespace Cydaria.Cobalt.App.Models.ConditionItems
{
    public class ConditionItemSummary
    {
        public int ID { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public int? StartChainage { get; set; }
        public int? EndChainage { get; set; }
        public int? InventoryItem { get; set; }
        public int? Set { get; set; }
        public int? CS641FeatureGrade { get; set; }
        public string Description { get; set; }
    }
}
