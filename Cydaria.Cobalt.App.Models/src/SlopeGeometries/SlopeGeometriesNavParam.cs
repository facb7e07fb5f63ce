/*
 * Identifies a parent by type, visible number and Guid, with an activity Guid that may be null.
 */
using System;

namespace Cydaria.Cobalt.App.Models.SlopeGeometries
{
    public class SlopeGeometriesNavParam : BaseNavParam
    {
        public EntityType ParentType { get; set; }
        public int ParentVisibleId { get; set; }
        public Guid ParentId { get; set; }
        public Guid? ActivityId { get; set; }
    }
}
