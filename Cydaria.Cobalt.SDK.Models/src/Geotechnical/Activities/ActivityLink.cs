/*
 * Abstract base for activity link rows. Activity is key column 0, and each subclass overrides
 * Entity as key column 1; an optional date is shared by all.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Activities
{
    public abstract class ActivityLink
    {
        [Key]
        [Column(Order = 0)]
        public Guid Activity { get; set; }

        public abstract Guid Entity { get; set; }

        public DateTime? Date { get; set; }
    }
}
