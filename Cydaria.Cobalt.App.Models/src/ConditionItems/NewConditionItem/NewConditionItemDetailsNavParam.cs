/*
 * Navigation parameter for creating a condition item under a parent, giving the parent's identity
 * and type and whether the parent has an end location.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using System;

namespace Cydaria.Cobalt.App.Models.ConditionItems.NewConditionItem
{
    public class NewConditionItemDetailsNavParam : NewItemNavParam
    {
        public Guid ParentId { get; set; }
        public int ParentVisibleId { get; set; }
        public EntityType ParentType { get; set; }
        public bool ParentHasEndLocation { get; set; }

        /// <summary>
        /// Each instance starts with its own new ConditionItem whose IsLocal is true; instances
        /// never share one.
        /// </summary>
        public ConditionItem ConditionItem { get; set; } = new ConditionItem()
        {
            IsLocal = true
        };
    }
}
