/*
 * Flat display row for one condition set; class and index are text, while chainages and grades are
 * nullable ints for absent values.
 */
namespace Cydaria.Cobalt.App.Models.ConditionSets
{
    public class ConditionSetSummary
    {
        public int ID { get; set; }
        public string Status { get; set; }
        public int? StartChainage { get; set; }
        public int? EndChainage { get; set; }
        public string InitialClass { get; set; }
        public string InitialLocationIndex { get; set; }
        public int? InitialFeatureGrade { get; set; }
        public int? CS641FeatureGrade { get; set; }
        public string Description { get; set; }
    }
}
