/*
 * Navigation parameter identifying the parent entity, by type, visible number and Guid, whose
 * condition items are shown.
 */
using System;

namespace Cydaria.Cobalt.App.Models.ConditionItems
{
    public class ConditionItemsNavParam : BaseNavParam
    {
        /// <summary>
        /// Type of parent screen
        /// </summary>
        public EntityType ParentType { get; set; }
        public int ParentVisibleId { get; set; }
        public Guid ParentId { get; set; }
    }
}
