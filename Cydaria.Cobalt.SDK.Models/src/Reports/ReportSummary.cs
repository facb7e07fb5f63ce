/*
 * A flattened view of a report, used as the model type for the paged and filtered report requests.
 * Attributes that Report keeps as Guids, such as status, type, category and certificate status,
 * appear here as strings, and certificate and AGS availability are plain booleans.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Reports
{
    public class ReportSummary
    {
        public Guid Id { get; set; }
        public int VisibleId { get; set; }
        public bool HasCertificate { get; set; }

        public string GeotechnicalCertificateStatus { get; set; }

        public bool HasPdfs { get; set; }

        public bool? IsExtentsLocatable { get; set; }
        /// <summary>
        /// A single string rather than a list of road names.
        /// </summary>
        public string LinkedRoads { get; set; }

        public bool IsAgsAvailable { get; set; }

        public string RecordsManagementStatus { get; set; }

        public bool? LegalHold { get; set; }

        public string Extents { get; set; }

        public string SysAction { get; set; }

        public Guid SysUser { get; set; }

        public DateTime SysStartTime { get; set; }

        public DateTime SysEndTime { get; set; }

        /// <summary>
        /// Text members from here on start as empty strings rather than null, so a summary built
        /// without them still yields non-null text.
        /// </summary>
        public string Title { get; set; } = string.Empty;

        public string Status { get; set; } = string.Empty;

        public string Type { get; set; } = string.Empty;

        public string Category { get; set; } = string.Empty;

        public string SecurityClassification { get; set; } = string.Empty;

        public string SchemeTitle { get; set; } = string.Empty;

        public string PublicationDate { get; set; } = string.Empty;

        public string DocumentReference { get; set; } = string.Empty;

        public string ReportAuthor { get; set; } = string.Empty;
    }
}
