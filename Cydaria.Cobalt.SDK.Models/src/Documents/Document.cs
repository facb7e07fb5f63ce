/*
 * Document record with nullable descriptive fields, a file reference by Guid, an owning entity
 * given as a Guid plus a type string, and system audit fields.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Documents
{
    public class Document
    {
        /// <summary>
        /// A new Guid is generated for every instance, so code mapping an existing document must
        /// copy its stored Id over this one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public int LegacyDocId { get; set; }
        public Guid? File { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// Defaults to the UTC time the object was created, not null; assign null explicitly to
        /// clear it.
        /// </summary>
        public DateTime? Date { get; set; } = DateTime.UtcNow;
        public Guid? Entity { get; set; }
        public string? EntityType { get; set; }
        public string? FileType { get; set; }
        public long? FileSize { get; set; }
        public Guid SysUser { get; set; }
        public string SysAction { get; set; }
        public DateTime SysStartTime { get; set; }
        public DateTime SysEndTime { get; set; }
    }
}
