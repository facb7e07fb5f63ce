/*
 * Has the same shape as the details parameter: a new local NrmrExtended by default, which callers
 * may replace, and the parent's type, Guid and visible number.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using System;

namespace Cydaria.Cobalt.App.Models.Nrmrs.NewNrmr
{
    public class NewNrmrDetailsNavParam : BaseNavParam
    {
        public NrmrExtended Nrmr { get; set; } = new NrmrExtended();
        public EntityType ParentType { get; set; }
        public Guid ParentId { get; set; }
        public int ParentVisibleId { get; set; }
    }
}
