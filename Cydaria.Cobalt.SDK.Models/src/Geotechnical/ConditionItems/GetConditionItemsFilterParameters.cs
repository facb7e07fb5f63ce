/*
 * Filter-result parameters for condition items, with optional asset, inventory item and condition
 * set Guids; any of them may be left null.
 */
using System;
using Cydaria.Cobalt.SDK.Models.Querying.Filtering;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class GetConditionItemsFilterParameters : FilterResultParameters<ConditionItem>
    {
        public Guid? GeotechnicalAssetId { get; set; }
        public Guid? InventoryItemId { get; set; }
        public Guid? ConditionSetId { get; set; }

    }
}
