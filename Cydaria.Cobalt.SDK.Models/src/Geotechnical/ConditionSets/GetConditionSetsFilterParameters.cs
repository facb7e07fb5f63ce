using Cydaria.Cobalt.SDK.Models.Querying.Filtering;
using System;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets
{
    /// <summary>
    /// Params for GetConditionSetsFilter for ConditionSet endpoint.
    /// </summary>
    public class GetConditionSetsFilterParameters : FilterResultParameters<ConditionSet>
    {
        /// <summary>
        /// Id of the asset to filter Condition Sets by
        /// </summary>
        public Guid GeotechnicalAssetId { get; set; }
    }
}
