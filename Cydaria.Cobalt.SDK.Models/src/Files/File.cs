/*
 * Stored file metadata: name, decimal size, content type, a user Guid, a date and system period
 * times.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Files
{
    public class File
    {
        public Guid Id { get; set; }
        /// <summary>
        /// null! only silences nullable warnings; the value really is null until set, as is
        /// ContentType.
        /// </summary>
        public string Name { get; set; } = null!;
        public decimal Size { get; set; }
        public string ContentType { get; set; } = null!;
        public Guid User { get; set; }
        public DateTime Date { get; set; }
        public DateTime SysStartTime { get; set; }
        public DateTime SysEndTime { get; set; }
    }
}
