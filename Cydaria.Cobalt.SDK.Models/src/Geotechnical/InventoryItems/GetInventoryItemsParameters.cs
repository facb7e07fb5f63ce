using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems
{
    /// <summary>
    /// Params for Get for InventoryItems endpoint.
    /// </summary>
    public class GetInventoryItemsParameters<T> : PagedResultParameters<T> where T: InventoryItem
    {
        /// <summary>
        /// Specify InventoryItems Ids to include.
        /// </summary>
        public IEnumerable<Guid> InventoryItemsIds { get; set; }

        /// <summary>
        /// Geotechnical Asset Id
        /// </summary>
        public Guid? GeotechnicalAssetId { get; set; }

        /// <summary>
        /// Include archived inventory items
        /// </summary>
        public bool IncludeArchived { get; set; } = false;
    }
}
