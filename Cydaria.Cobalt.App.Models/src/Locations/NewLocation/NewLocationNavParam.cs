/*
 * Identifies the parent by type, visible number and Guid. CreateSlopeGeometry stays false unless
 * the caller sets it.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Locations.NewLocation
{
    public class NewLocationNavParam : BaseNavParam
    {
        public EntityType ParentType { get; set; }
        public int ParentVisibleId { get; set; }
        public Guid ParentId { get; set; }
        public bool CreateSlopeGeometry { get; set; } = false;
    }
}
