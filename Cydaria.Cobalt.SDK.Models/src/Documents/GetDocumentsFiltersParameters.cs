/*
 * Adds an optional list of entity Guids to the Document filter parameters; it may be left null.
 */
using System;
using System.Collections.Generic;
using Cydaria.Cobalt.SDK.Models.Querying.Filtering;

namespace Cydaria.Cobalt.SDK.Models.Documents
{
    public class GetDocumentsFiltersParameters: FilterResultParameters<Document>
    {
        public List<Guid>? EntityIds { get; set; }
    }
}
