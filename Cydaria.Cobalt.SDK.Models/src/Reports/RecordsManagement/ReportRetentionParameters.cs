/*
 * Retention settings for a report: start date, period, legal hold flag with a reason Guid and
 * comments, and notes. Every member is nullable, so any of them can be left unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Reports.RecordsManagement
{
    public class ReportRetentionParameters
    {
        public DateTime? RetentionStartDate { get; set; }

        public int? RetentionPeriod { get; set; }

        public bool? LegalHold { get; set; }

        public Guid? LegalHoldReason { get; set; }

        public string LegalHoldComments { get; set; }

        public string RecordsManagementNotes { get; set; }
    }
}
