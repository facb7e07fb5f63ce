/*
 * Carries one extended location, its type string, and the parent's type, Guid and visible number.
 * Also carries the parent's trimmed location list, which stays null unless set.
 */
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.App.Models.Locations.ExistingLocation
{
    public class LocationDetailsNavParam : BaseNavParam
    {
        public LocationExtended Location { get; set; }
        public string Type { get; set; }
        public EntityType ParentType { get; set; }
        public Guid ParentId { get; set; }
        public int ParentVisibleId { get; set; }
        public IEnumerable<LocationTrimmed> Locations { get; set; }
    }
}
