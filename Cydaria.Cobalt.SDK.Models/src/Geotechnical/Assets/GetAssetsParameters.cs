/*
 * Paged asset query parameters with optional asset Guids; IncludeArchived is false unless a caller
 * sets it.
 */
using System;
using System.Collections.Generic;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Assets
{
    public class GetAssetsParameters : PagedResultParameters<GeotechnicalAsset>
    {
        public IEnumerable<Guid>? GeotechnicalAssetsIds { get; set; }

        public bool IncludeArchived { get; set; } = false;
    }
}
