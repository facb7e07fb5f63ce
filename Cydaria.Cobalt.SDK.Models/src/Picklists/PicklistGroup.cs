/*
 * A named, described group of picklist entries, keyed by the Id that entries store as their
 * PicklistGroup.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Picklists
{
    public class PicklistGroup
    {
        [Key]
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
