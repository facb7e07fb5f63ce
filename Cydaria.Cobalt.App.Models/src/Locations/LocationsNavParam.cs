/*
 * Identifies a parent by Guid, type and visible number and passes its trimmed location list, which
 * is null unless set.
 */
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.App.Models.Locations
{
    public class LocationsNavParam : BaseNavParam
    {
        public Guid ParentId { get; set; }
        public EntityType ParentType { get; set; }
        public int ParentVisibleId { get; set; }
        public IEnumerable<LocationTrimmed> Locations { get; set; }
    }
}
