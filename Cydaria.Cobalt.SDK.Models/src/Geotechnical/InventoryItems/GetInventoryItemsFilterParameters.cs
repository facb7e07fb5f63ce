using Cydaria.Cobalt.SDK.Models.Querying.Filtering;
using System;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems
{
    /// <summary>
    /// Params for GetInventoryItemsFilter for InventoryItem endpoint.
    /// </summary>
    public class GetInventoryItemsFilterParameters : FilterResultParameters<InventoryItem>
    {
        /// <summary>
        /// Geotechnical Asset Id to filter items by
        /// </summary>
        public Guid? GeotechnicalAssetId { get; set; }

        /// <summary>
        /// Inventory set Id to filter items by
        /// </summary>
        public Guid? InventorySetId { get; set; }
    }
}
