/*
 * Input for setting a report's disposition: its type, the owner's name, system and id strings, and
 * records management notes that stay null unless given.
 */
namespace Cydaria.Cobalt.SDK.Models.Reports.RecordsManagement
{
    public class ReportDispositionParameters
    {
        public ReportDispositionType DispositionType { get; set; }
        public string DispositionReportOwner { get; set; }
        public string DispositionReportOwnerSystem { get; set; }
        public string DispositionReportOwnerId { get; set; }

        public string RecordsManagementNotes { get; set; } = null;
    }
}
