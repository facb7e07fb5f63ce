using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.AspNetCore.JsonPatch;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;

namespace Cydaria.Cobalt.SDK.Geotechnical.ConditionSets
{
    /// <summary>
    /// Data service for interacting with Condition sets
    /// </summary>
    public class ConditionSetsDataService : IConditionSetsDataService
    {
        /// <summary>
        /// Collection URL for condition sets; every call in this service builds on it.
        /// </summary>
        private readonly string _conditionSetsUrl;
        private readonly IHttpService _httpService;

        /// <summary>
        /// Instantiate ConditionSetsDataService
        /// </summary>
        /// <param name="apiUrl"></param>
        /// <param name="httpService"></param>
        public ConditionSetsDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is concatenated as given, so a trailing slash on it gives a double slash.
            _conditionSetsUrl = apiUrl + "/geotechnical/conditionsets";
            _httpService = httpService;
        }

        /// <summary>
        /// Get an Condition set by Id. Optionally pass an as-of date to get data as it appeared at that moment in time.
        /// </summary>
        /// <param name="conditionSetId"></param>
        /// <param name="asOfDate"></param>
        /// <returns></returns>
        public async Task<ConditionSet> GetConditionSetAsync(Guid conditionSetId, DateTime? asOfDate = null)
        {
            // Without a date the URL ends in "/" after the id. With one, "?asOfDate=" follows in
            // ISO 8601 round-trip form, culture-invariant and escaped for the query string.
            return await _httpService.GetAsync<ConditionSet>(string.Format("{0}/{1}/{2}", _conditionSetsUrl, conditionSetId, asOfDate.HasValue ? $"?asOfDate={Uri.EscapeDataString(asOfDate.Value.ToString("o", CultureInfo.InvariantCulture))}" : string.Empty));
        }

        /// <summary>
        /// Get Condition sets using the provided <see cref="GetConditionSetsParameters"/>.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<PagedResult<ConditionSet>> GetConditionSetsAsync(GetConditionSetsParameters parameters)
        {
            return await _httpService.PostAsync<PagedResult<ConditionSet>>(_conditionSetsUrl + "/query", parameters);
        }

        /// <summary>
        /// Gets all Condition items in an Condition set.
        /// </summary>
        /// <param name="conditionSetId"></param>
        /// <returns></returns>
        public async Task<PagedResult<ConditionItem>> GetConditionSetConditionItemsAsync(Guid conditionSetId)
        {
            // This reads the set's condition items in a single call and passes no paging
            // parameters.
            return await _httpService.GetAsync<PagedResult<ConditionItem>>(string.Format("{0}/{1}/conditionitems", _conditionSetsUrl, conditionSetId));
        }

        /// <summary>
        /// Creates an Condition set with the provided details.
        /// </summary>
        /// <param name="parameters"></param>
        public async Task<ConditionSet> CreateConditionSetAsync(PostConditionSetsParameters parameters)
        {
            // Creation posts to the collection URL with a trailing slash.
            return await _httpService.PostAsync<ConditionSet>(_conditionSetsUrl + "/", parameters);
        }

        /// <summary>
        /// Creates an Condition set reference with the provided details.
        /// </summary>
        /// <param name="conditionSetId"></param>
        /// <param name="parameters"></param>
        public async Task CreateConditionSetReferenceAsync(Guid conditionSetId, UpdateConditionSetReferenceParameters parameters)
        {
            // This adds condition item references by posting to the "conditionitems" sub-path. The
            // response is read as a ConditionSet and then discarded.
            await _httpService.PostAsync<ConditionSet>(string.Format("{0}/{1}/conditionitems", _conditionSetsUrl, conditionSetId), parameters);
        }

        /// <summary>
        /// Update an Condition set by Id. 
        /// </summary>
        /// <param name="patchDocument"></param>
        /// <param name="conditionSetId"></param>
        /// <returns></returns>
        public async Task<ConditionSet> UpdateConditionSetAsync(JsonPatchDocument<ConditionSet> patchDocument, Guid conditionSetId)
        {
            // The patch targets the set record itself, not its item references.
            return await _httpService.PatchAsync<ConditionSet>(string.Format("{0}/{1}", _conditionSetsUrl, conditionSetId), patchDocument);
        }

        /// <summary>
        /// Delete an Condition set by Id.
        /// </summary>
        /// <param name="conditionSetId"></param>
        public async Task DeleteConditionSetAsync(Guid conditionSetId)
        {
            // This removes the set itself. References are removed through
            // DeleteConditionSetReferenceAsync.
            await _httpService.DeleteAsync(string.Format("{0}/{1}", _conditionSetsUrl, conditionSetId));
        }

        /// <summary>
        /// Deletes an Condition set reference with the provided details.
        /// </summary>
        /// <param name="conditionSetId"></param>
        /// <param name="parameters"></param>
        public async Task DeleteConditionSetReferenceAsync(Guid conditionSetId, UpdateConditionSetReferenceParameters parameters)
        {
            // This DELETE sends the parameters as a request body that names the references to
            // remove.
            await _httpService.DeleteAsync(string.Format("{0}/{1}/conditionitems", _conditionSetsUrl, conditionSetId), parameters);
        }

        /// <summary>
        /// Get Condition set filters using the provided <see cref="GetConditionSetsFilterParameters"/>.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<ConditionSetsFilterResult> GetConditionSetsFiltersAsync(GetConditionSetsFilterParameters parameters)
        {
            // Filter options are fetched with a POST to "/filters", with the parameters as the
            // body.
            return await _httpService.PostAsync<ConditionSetsFilterResult>(_conditionSetsUrl + "/filters", parameters);
        }
    }
}
