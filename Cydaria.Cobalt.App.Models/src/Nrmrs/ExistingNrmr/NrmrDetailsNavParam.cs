/*
 * Carries an NrmrExtended, which defaults to a new local instance, plus the parent's type, Guid
 * and visible number.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Nrmrs.ExistingNrmr
{
    public class NrmrDetailsNavParam : BaseNavParam
    {
        public NrmrExtended Nrmr { get; set; } = new NrmrExtended();
        public EntityType ParentType { get; set; }
        public Guid ParentId { get; set; }
        public int ParentVisibleId { get; set; }
    }
}
