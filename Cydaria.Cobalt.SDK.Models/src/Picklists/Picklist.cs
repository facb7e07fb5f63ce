/*
 * A picklist entry keyed by Id that refers to its group by the group's Guid, not by an object,
 * with value and description text.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Picklists
{
    public class Picklist
    {
        [Key]
        public Guid Id { get; set; }

        public Guid PicklistGroup { get; set; }
        public string Value { get; set; }

        public string Description { get; set; }
    }
}
