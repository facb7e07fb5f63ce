using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.AspNetCore.JsonPatch;
using System;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Geotechnical.ConditionItems
{
    /// <summary>
    /// Data service for interacting with condition items
    /// </summary>
    public class ConditionItemsDataService : IConditionItemsDataService
    {
        /// <summary>
        /// This holds only the "/geotechnical" root. Each method adds either the caller's route or
        /// one derived from the type.
        /// </summary>
        private readonly string _apiUrl;
        private readonly IHttpService _httpService;

        /// <summary>
        /// Instantiate ConditionItemsDataService
        /// </summary>
        /// <param name="apiUrl"></param>
        /// <param name="httpService"></param>
        public ConditionItemsDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is used as given, so it should carry no trailing slash.
            _apiUrl = apiUrl + "/geotechnical";
            _httpService = httpService;
        }

        /// <summary>
        /// Get an condition item by Id. Optionally pass an as-of date to get data as it appeared at that moment in time.
        /// </summary>
        /// <param name="conditionItemId"></param>
        /// <param name="asOfDate"></param>
        /// <param name="route"></param>
        /// <returns></returns>
        public async Task<T> GetConditionItemAsync<T>(Guid conditionItemId, DateTime? asOfDate = null, string route = null) where T : ConditionItem
        {
            // A non-null route replaces the type-derived one. For example, route "x" gives
            // ".../geotechnical/x", while T named Crack with no route gives
            // ".../geotechnical/Cracks".
            string itemRoute = route ?? typeof(T).Name + "s";
            string itemUrl = _apiUrl + "/" + itemRoute;
            // A slash always follows the id. A date is appended as "?asOfDate=" in the DateTime's
            // round-trip (ISO 8601) form, URL-encoded.
            return await _httpService.GetAsync<T>(string.Format("{0}/{1}/{2}", itemUrl, conditionItemId, asOfDate.HasValue ? $"?asOfDate={Uri.EscapeDataString(asOfDate.Value.ToString("o"))}" : string.Empty));
        }

        /// <summary>
        /// Get condition items using the provided <see cref="GetConditionItemsParameters{T}"/>.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="route"></param>
        /// <returns></returns>
        public async Task<PagedResult<T>> GetConditionItemsAsync<T>(GetConditionItemsParameters<T> parameters, string route = null) where T : ConditionItem
        {
            string itemRoute = route ?? typeof(T).Name + "s";
            string itemUrl = _apiUrl + "/" + itemRoute;
            // The query is a POST of the parameters to "{route}/query".
            return await _httpService.PostAsync<PagedResult<T>>(itemUrl + "/query", parameters);
        }

        /// <summary>
        /// Creates an condition item with the provided details.
        /// </summary>
        /// <param name="conditionItem"></param>
        /// <param name="route"></param>
        public async Task<T> CreateConditionItemAsync<T>(T conditionItem, string route = null) where T : ConditionItem
        {
            string itemRoute = route ?? typeof(T).Name + "s";
            string itemUrl = _apiUrl + "/" + itemRoute;
            // When no route is given, the URL comes from T, not from the runtime type of the
            // object passed in.
            return await _httpService.PostAsync<T>(itemUrl + "/", conditionItem);
        }

        /// <summary>
        /// Update an condition item by Id.
        /// </summary>
        /// <param name="patchDocument"></param>
        /// <param name="conditionItemId"></param>
        /// <param name="route"></param>
        public async Task<T> UpdateConditionItemAsync<T>(JsonPatchDocument<T> patchDocument, Guid conditionItemId, string route = null) where T : ConditionItem
        {
            string itemRoute = route ?? typeof(T).Name + "s";
            string itemUrl = _apiUrl + "/" + itemRoute;
            return await _httpService.PatchAsync<T>(string.Format("{0}/{1}", itemUrl, conditionItemId), patchDocument);
        }

        /// <summary>
        /// Delete an condition item by Id.
        /// </summary>
        /// <param name="conditionItemId"></param>
        /// <param name="route"></param>
        public async Task DeleteConditionItemAsync<T>(Guid conditionItemId, string route = null)
        {
            // The route falls back to the type name, just as in the other methods.
            string itemRoute = route ?? typeof(T).Name + "s";
            string itemUrl = _apiUrl + "/" + itemRoute;
            await _httpService.DeleteAsync(string.Format("{0}/{1}", itemUrl, conditionItemId));
        }

        /// <summary>
        /// Get condition item filters using the provided <see cref="GetConditionItemsFilterParameters"/>.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="route"></param>
        /// <returns></returns>
        public async Task<ConditionItemsFilterResult> GetConditionItemsFiltersAsync(GetConditionItemsFilterParameters parameters, string route = null)
        {
            // Filters always go to the base ConditionItem route; the route argument is not used
            // here.
            string itemUrl = _apiUrl + "/" + nameof(ConditionItem) + "s";
            return await _httpService.PostAsync<ConditionItemsFilterResult>(itemUrl + "/filters", parameters);
        }
    }
}
