/*
 * Navigation parameter naming, by Guid, the condition item whose locations are edited.
 */
using System;

namespace Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem
{
    public class EditConditionItemLocationsNavParam : BaseNavParam
    {
        public Guid ConditionItemId { get; set; }
    }
}
