/*
 * Links an activity to a condition item Guid through the composite key Activity then Entity, and
 * adds a confirmation flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Activities
{
    public class ActivityConditionItem : ActivityLink
    {
        [Key]
        [Column(Order = 1)]
        public override Guid Entity { get; set; }
        public bool IsConfirmation { get; set; }
    }
}
