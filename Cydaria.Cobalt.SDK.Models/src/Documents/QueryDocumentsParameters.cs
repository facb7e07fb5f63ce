/*
 * Adds an optional sequence of entity Guids to the paged query parameters for Document records.
 */
using System;
using System.Collections.Generic;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Models.Documents
{
    public class QueryDocumentsParameters: PagedResultParameters<Document>
    {
        public IEnumerable<Guid>? EntityIds { get; set; }
    }
}
