/*
 * Navigation parameter carrying a whole extended condition set, including its IsLocal flag.
 */
namespace Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet
{
    public class ConditionSetDetailsNavParam : BaseNavParam
    {
        public ConditionSetExtended ConditionSet { get; set; }
    }
}
