/*
 * Approval input for a report disposition: notes plus a rejection flag that is false by default.
 */
namespace Cydaria.Cobalt.SDK.Models.Reports.RecordsManagement
{
    public class ReportDispositionApprovalParameters
    {
        public string RecordsManagementNotes { get; set; }

        public bool IsRejected { get; set; } = false;
    }
}
