/*
 * Base record for activities such as inspections, monitoring and data capture, keyed by a Guid
 * generated on creation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Activities
{
    public class Activity
    {
        /// <summary>
        /// Marked as the primary key. VisibleId is nullable here, unlike on assets.
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();
        public int? VisibleId { get; set; }
        public Guid? Type { get; set; }
        public string? Description { get; set; }
        public DateTime? Date { get; set; }
        public Guid? Area { get; set; }
        public Guid? User { get; set; }
        public string? ExternalUser { get; set; }
    }
}
