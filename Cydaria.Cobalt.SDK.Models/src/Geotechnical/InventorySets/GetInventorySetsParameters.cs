using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets
{
    /// <summary>
    /// Params for Get for InventorySets endpoint.
    /// </summary>
    public class GetInventorySetsParameters : PagedResultParameters<InventorySet>
    {
        /// <summary>
        /// Specify InventorySets Ids to include.
        /// </summary>
        public IEnumerable<Guid> InventorySetsIds { get; set; }

        /// <summary>
        /// Geotechnical Asset Id
        /// </summary>
        public Guid? GeotechnicalAssetId { get; set; }

        /// <summary>
        /// Include archived inventory sets
        /// </summary>
        public bool IncludeArchived { get; set; } = false;
    }
}
