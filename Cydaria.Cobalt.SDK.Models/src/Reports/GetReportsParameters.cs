/*
 * A paged request over report summaries, with an optional set of report Ids.
 */
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.SDK.Models.Querying.Temporal;
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Reports
{
    public class GetReportsParameters : PagedResultParameters<ReportSummary>
    {
        public IEnumerable<Guid> ReportIds { get; set; }
    }
}
