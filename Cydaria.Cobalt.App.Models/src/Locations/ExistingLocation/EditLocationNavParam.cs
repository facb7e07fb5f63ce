/*
 * Carries the extended location being edited, a location type string, and the parent's entity type
 * and Guid.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Locations.ExistingLocation
{
    public class EditLocationNavParam : BaseNavParam
    {
        public LocationExtended Location { get; set; }
        public string LocationType { get; set; }
        public EntityType ParentType { get; set; }
        public Guid ParentId { get; set; }
    }
}
