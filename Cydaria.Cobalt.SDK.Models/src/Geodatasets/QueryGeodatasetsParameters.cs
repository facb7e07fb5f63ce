/*
 * Paged query parameters for Geodataset records, with an optional report Guid and an optional
 * sequence of geodataset Guids.
 */
using System;
using System.Collections.Generic;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Models.Geodatasets
{
    public class QueryGeodatasetsParameters : PagedResultParameters<Geodataset>
    {
        public Guid? ReportId {  get; set; }

        public IEnumerable<Guid>? GeodatasetIds { get; set; }
    }
}
