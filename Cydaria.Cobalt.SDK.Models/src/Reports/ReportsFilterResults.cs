/*
 * Option lists for filtering reports: picklist entries for each picklist-backed attribute, users
 * in trimmed form, and action names. Every list starts as null rather than empty, so null means
 * the list was never filled while an empty list means there are no options.
 */
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Users;
using System.Collections.Generic;
namespace Cydaria.Cobalt.SDK.Models.Reports
{
    public class ReportsFilterResults
    {
        public List<Picklist> Statuses { get; set; } = null;
        public List<Picklist> Types { get; set; } = null;
        public List<Picklist> Categories { get; set; } = null;
        public List<Picklist> SecurityClassifications { get; set; } = null;
        public List<Picklist> GeotechnicalCertificateStatuses { get; set; } = null;
        public List<Picklist> RecordsManagementStatuses { get; set; } = null;
        public List<TrimmedUser> Users { get; set; } = null;
        public List<string> Actions { get; set; } = null;
    }
}
