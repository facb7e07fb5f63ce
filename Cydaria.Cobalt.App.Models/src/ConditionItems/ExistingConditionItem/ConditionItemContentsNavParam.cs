/*
 * Navigation parameter naming one condition item by Guid, together with its parent's type.
 */
using System;

namespace Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem
{
    public class ConditionItemContentsNavParam : BaseNavParam
    {
        public Guid ConditionItemId { get; set; }
        public EntityType ParentType { get; set; }
    }
}
