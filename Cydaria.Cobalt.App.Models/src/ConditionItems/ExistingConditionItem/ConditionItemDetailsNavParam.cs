/*
 * Navigation parameter carrying a whole condition item object rather than its Id, along with its
 * parent's type.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;

namespace Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem
{
    public class ConditionItemDetailsNavParam : BaseNavParam
    {
        public ConditionItem ConditionItem { get; set; }
        public EntityType ParentType { get; set; }
    }
}
