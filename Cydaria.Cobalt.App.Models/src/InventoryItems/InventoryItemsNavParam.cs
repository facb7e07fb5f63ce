/*
 * Identifies a parent by entity type, visible integer number and Guid, alongside the inherited
 * package identifier.
 */
using System;

namespace Cydaria.Cobalt.App.Models.InventoryItems
{
    public class InventoryItemsNavParam : BaseNavParam
    {
        public EntityType ParentType { get; set; }
        public int ParentVisibleId { get; set; }
        public Guid ParentId { get; set; }
    }
}
