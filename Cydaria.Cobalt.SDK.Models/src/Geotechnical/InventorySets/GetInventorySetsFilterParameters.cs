using Cydaria.Cobalt.SDK.Models.Querying.Filtering;
using System;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets
{
    /// <summary>
    /// Params for GetInventorySetsFilter for InventorySet endpoint.
    /// </summary>
    public class GetInventorySetsFilterParameters : FilterResultParameters<InventorySet>
    {
        /// <summary>
        /// Id of the asset to filter Inventory Sets by
        /// </summary>
        public Guid GeotechnicalAssetId { get; set; }
    }
}
