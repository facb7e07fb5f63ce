/*
 * The full report record. Picklist-backed attributes such as type, status, category and security
 * classification are held as Guid references, while descriptive details are plain strings. It also
 * carries certificate, records management and extents data. The Sys members store an action
 * string, a user Guid and a start and end time.
 */
using Cydaria.Cobalt.SDK.Models.Users;
using System;

namespace Cydaria.Cobalt.SDK.Models.Reports
{
    public class Report
    {
        public Guid Id { get; set; }

        public int VisibleId { get; set; }

        public Guid? Type { get; set; }

        public string Title { get; set; }

        public Guid? SecurityClassification { get; set; }

        public string SecurityClassificationNotes { get; set; }

        public Guid? Status { get; set; }

        public Guid? Category { get; set; }

        public string SchemeTitle { get; set; }

        /// <summary>
        /// PublicationDate is free text and PublicationYear a separate int; nothing here keeps the
        /// two in step.
        /// </summary>
        public string PublicationDate { get; set; }

        public int PublicationYear { get; set; }

        public string DocumentReference { get; set; }

        public string Version { get; set; }

        public string ReportAuthor { get; set; }

        public string IssuingOffice { get; set; }

        public string VolumeInformation { get; set; }

        public string ProjectEngineer { get; set; }

        public string ProjectClient { get; set; }

        public string ProjectContractor { get; set; }

        public string HAFilingReference { get; set; }

        public Guid? GeotechnicalCertificate { get; set; }

        public Guid? GeotechnicalCertificateStatus { get; set; }

        /// <summary>
        /// Defaults to false, as HasPdfs does further down.
        /// </summary>
        public bool IsCertificateIncluded { get; set; } = false;


        public string GeotechnicalCertificateComments { get; set; }

        public Guid? RemovalReason { get; set; }

        public string RemovalComments { get; set; }

        public Guid? RecordsManagementStatus { get; set; }

        public DateTime? RetentionStartDate { get; set; }

        public int? RetentionPeriod { get; set; }

        public bool? LegalHold { get; set; }

        public Guid? LegalHoldReason { get; set; }

        public string LegalHoldNotes { get; set; }

        public string DispositionReportOwner { get; set; }

        public string DispositionReportOwnerSystem { get; set; }

        public string DispositionReportOwnerId { get; set; }

        public string RecordsManagementNotes { get; set; }

        public string Extents { get; set; }

        public bool HasPdfs { get; set; } = false;

        /// <summary>
        /// Nullable, so an unset value stays null and is told apart from false.
        /// </summary>
        public bool? IsExtentsLocatable { get; set; }

        /// <summary>
        /// Nullable like IsExtentsLocatable, yet it starts as false rather than null.
        /// </summary>
        public bool? IsAgsAvailable { get; set; } = false;

        public DateTime? DeletedDate { get; set; }
        public string SysAction { get; set; }

        public Guid SysUser { get; set; }

        public DateTime SysStartTime { get; set; }

        public DateTime SysEndTime { get; set; }
    }
}
