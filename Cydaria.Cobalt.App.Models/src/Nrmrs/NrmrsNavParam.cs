/*
 * Identifies a parent by entity type, Guid and visible number, plus the inherited package
 * identifier.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using System;

namespace Cydaria.Cobalt.App.Models.Nrmrs
{
    public class NrmrsNavParam : BaseNavParam
    {
        public EntityType ParentType { get; set; }
        public Guid ParentId { get; set; }
        public int ParentVisibleId { get; set; }
    }
}
