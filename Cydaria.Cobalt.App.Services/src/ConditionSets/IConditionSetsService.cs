/*
 * Contract for package-scoped condition sets. Raw ConditionSet records are downloaded by one or
 * many asset ids, while ConditionSetExtended views are read per asset, per activity or singly by
 * Guid or visible id. Writes cover single and bulk add and update, plus single delete.
 */
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.ConditionSets
{
    public interface IConditionSetsService
    {
        Task<IEnumerable<ConditionSet>> DownloadConditionSetsAsync(IEnumerable<System.Guid> geotechnicalAssetIds);
        Task<IEnumerable<ConditionSet>> DownloadConditionSetsAsync(System.Guid geotechnicalAssetId);
        Task<IEnumerable<ConditionSetExtended>> GetConditionSetsAsync(System.Guid geotechnicalAssetId);
        Task<IDictionary<ConditionSetSummary, ConditionSetExtended>> GetConditionSetsDictionaryAsync(System.Guid geotechnicalAssetId);
        /// <summary>
        /// Keyed by activity id, unlike the asset-keyed dictionary above it.
        /// </summary>
        Task<IDictionary<ConditionSetSummary, ConditionSetExtended>> GetActivityConditionSetsDictionaryAsync(System.Guid activityId);

        Task<int> GetConditionSetsCountAsync(System.Guid geotechnicalAssetId);
        Task<ConditionSetExtended> GetConditionSetAsync(System.Guid conditionSetId);
        /// <summary>
        /// Overload chosen by an int visible id instead of the Guid.
        /// </summary>
        Task<ConditionSetExtended> GetConditionSetAsync(int visibleId);
        Task AddConditionSetAsync(ConditionSetExtended conditionSet);
        /// <summary>
        /// Bulk add and update take plain ConditionSet, the type the downloads return, while the
        /// single forms take ConditionSetExtended.
        /// </summary>
        Task AddConditionSetsAsync(IEnumerable<ConditionSet> conditionSets);
        Task UpdateConditionSetAsync(ConditionSetExtended conditionSet);
        Task UpdateConditionSetsAsync(IEnumerable<ConditionSet> conditionSets);
        Task DeleteConditionSetAsync(ConditionSetExtended conditionSet);
    }
}
