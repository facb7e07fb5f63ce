/*
 * Paged query parameters for File records, carrying an optional sequence of file Guids.
 */
using System;
using System.Collections.Generic;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Models.Files
{
    public class GetFilesParameters : PagedResultParameters<SDK.Models.Files.File>
    {
        public IEnumerable<Guid>? FileIds { get; set; }
    }
}
