/*
 * A filter request over report summaries, adding one report's Id to the inherited history and
 * filter group.
 */
using Cydaria.Cobalt.SDK.Models.Querying.Filtering;
using Cydaria.Cobalt.SDK.Models.Querying.Temporal;
using System;

namespace Cydaria.Cobalt.SDK.Models.Reports
{
    public class GetReportsFiltersParameters : FilterResultParameters<ReportSummary>
    {
        public Guid ReportId { get; set; }
    }
}
