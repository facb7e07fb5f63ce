/*
 * Navigation parameter naming the condition set to open by its Guid.
 */
using System;

namespace Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet
{
    public class ConditionSetContentsNavParam : BaseNavParam
    {
        public Guid ConditionSetId { get; set; }
    }
}
