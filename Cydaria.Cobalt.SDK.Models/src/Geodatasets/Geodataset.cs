/*
 * Geodataset record holding project metadata, Guid links to a report and data files, soft-removal
 * details and system audit times.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Geodatasets
{
    public class Geodataset
    {
        public Guid Id { get; set; }

        public int VisibleId { get; set; }

        public Guid? Report { get; set; }

        /// <summary>
        /// Computed, not stored: a record counts as removed exactly when DeletedDate has a value,
        /// so clearing DeletedDate restores it, and Removed cannot be set directly.
        /// </summary>
        public bool Removed => this.DeletedDate.HasValue;

        public DateTime? DeletedDate { get; set; }

        public Guid? RemovalReason { get; set; }

        public string? RemovalComments { get; set; }

        public string? GeodataFileType { get; set; }

        public string? GeodataFileVersion { get; set; }

        public string? ClientName { get; set; }

        public string? ContractorName { get; set; }

        public string? DataFileProducer { get; set; }

        public string? DataFileRecipient { get; set; }

        public DateTime? ProductionDate { get; set; }

        public string? GeneralProjectComments { get; set; }

        public string? SiteLocation { get; set; }

        public string? ProjectEngineer { get; set; }

        public string? ProjectIdentifier { get; set; }

        public string? ProjectTitle { get; set; }

        public string? DataSubmissionStatus { get; set; }

        /// <summary>
        /// GeodataFile and GeodataFileCheckingResults hold Guids of related records, not the
        /// content itself.
        /// </summary>
        public Guid? GeodataFile { get; set; }

        public Guid? GeodataFileCheckingResults { get; set; }

        public string SysAction { get; set; }

        public Guid? SysUser { get; set; }

        public DateTime SysStartTime { get; set; }

        public DateTime SysEndTime { get; set; }
    }
}
