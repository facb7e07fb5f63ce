using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets
{
    /// <summary>
    /// Params for Get for ConditionSets endpoint.
    /// </summary>
    public class GetConditionSetsParameters : PagedResultParameters<ConditionSet>
    {
        /// <summary>
        /// Specify ConditionSets Ids to include.
        /// </summary>
        public IEnumerable<Guid> ConditionSetsIds { get; set; }

        /// <summary>
        /// Geotechnical Asset Id
        /// </summary>
        public Guid? GeotechnicalAssetId { get; set; }

        /// <summary>
        /// Include archived condition sets
        /// </summary>
        public bool IncludeArchived { get; set; } = false;
    }
}
