/*
 * Paged query parameters that are generic over any ConditionItem subtype, so one class serves
 * every defect type. They carry an optional id list, asset and inventory item Guids, and two flags
 * that default to false.
 */
using System;
using System.Collections.Generic;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class GetConditionItemsParameters<T> : PagedResultParameters<T> where T : ConditionItem
    {
        public IEnumerable<Guid>? ConditionItemsIds { get; set; }
        public Guid? GeotechnicalAssetId { get; set; }
        public Guid? InventoryItemId { get; set; }
        public bool NestedConditionItems { get; set; } = false;
        public bool IncludeArchived { get; set; } = false;
    }
}
