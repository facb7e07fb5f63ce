using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.AspNetCore.JsonPatch;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Geotechnical.InventoryItems
{
    /// <summary>
    /// Data service for interacting with inventory items
    /// </summary>
    public class InventoryItemsDataService : IInventoryItemsDataService
    {
        /// <summary>
        /// This holds only the "/geotechnical" root. Each method adds a path segment built from the
        /// item type.
        /// </summary>
        private readonly string _apiUrl;
        private readonly IHttpService _httpService;

        /// <summary>
        /// Instantiate InventoryItemsDataService
        /// </summary>
        /// <param name="apiUrl"></param>
        /// <param name="httpService"></param>
        public InventoryItemsDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is used as given, so it should carry no trailing slash.
            _apiUrl = apiUrl + "/geotechnical";
            _httpService = httpService;
        }

        /// <summary>
        /// Get an inventory item by Id. Optionally pass an as-of date to get data as it appeared at that moment in time.
        /// </summary>
        /// <param name="inventoryItemId"></param>
        /// <param name="asOfDate"></param>
        /// <returns></returns>
        public async Task<T> GetInventoryItemAsync<T>(Guid inventoryItemId, DateTime? asOfDate = null) where T : InventoryItem
        {
            // The route comes from the runtime class name plus "s". For example, T named Slope
            // gives ".../geotechnical/Slopes". Renaming a model class therefore changes the URL it
            // talks to.
            string itemUrl = _apiUrl + "/" + typeof(T).Name + "s";
            // A slash always follows the id. A date, when given, is added as "?asOfDate=" in the
            // DateTime's invariant round-trip (ISO 8601) form, URL-encoded.
            return await _httpService.GetAsync<T>(string.Format("{0}/{1}/{2}", itemUrl, inventoryItemId, asOfDate.HasValue ? $"?asOfDate={Uri.EscapeDataString(asOfDate.Value.ToString("o", CultureInfo.InvariantCulture))}" : string.Empty));
        }

        /// <summary>
        /// Get inventory items using the provided <see cref="GetInventoryItemsParameters{T}"/>.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<PagedResult<T>> GetInventoryItemsAsync<T>(GetInventoryItemsParameters<T> parameters) where T : InventoryItem
        {
            string itemUrl = _apiUrl + "/" + typeof(T).Name + "s";
            // Items are queried with a POST of the parameters to "{type}s/query".
            return await _httpService.PostAsync<PagedResult<T>>(itemUrl + "/query", parameters);
        }

        /// <summary>
        /// Creates an inventory item with the provided details.
        /// </summary>
        /// <param name="inventoryItem"></param>
        public async Task<T> CreateInventoryItemAsync<T>(T inventoryItem) where T : InventoryItem
        {
            // The URL comes from T, not from the runtime type of the object passed in. A subclass
            // passed as its base type is therefore posted to the base route.
            string itemUrl = _apiUrl + "/" + typeof(T).Name + "s";
            return await _httpService.PostAsync<T>(itemUrl + "/", inventoryItem);
        }

        /// <summary>
        /// Update an inventory item by Id.
        /// </summary>
        /// <param name="patchDocument"></param>
        /// <param name="inventoryItemId"></param>
        public async Task<T> UpdateInventoryItemAsync<T>(JsonPatchDocument<T> patchDocument, Guid inventoryItemId) where T : InventoryItem
        {
            string itemUrl = _apiUrl + "/" + typeof(T).Name + "s";
            return await _httpService.PatchAsync<T>(string.Format("{0}/{1}", itemUrl, inventoryItemId), patchDocument);
        }

        /// <summary>
        /// Delete an inventory item by Id.
        /// </summary>
        /// <param name="inventoryItemId"></param>
        public async Task DeleteInventoryItemAsync<T>(Guid inventoryItemId) where T : InventoryItem
        {
            string itemUrl = _apiUrl + "/" + typeof(T).Name + "s";
            await _httpService.DeleteAsync(string.Format("{0}/{1}", itemUrl, inventoryItemId));
        }

        /// <summary>
        /// Get inventory item filters using the provided <see cref="GetInventoryItemsFilterParameters"/>.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<InventoryItemsFilterResult> GetInventoryItemsFiltersAsync(GetInventoryItemsFilterParameters parameters)
        {
            // Filters always use the base InventoryItem route, whatever item type is being
            // filtered.
            string itemUrl = _apiUrl + "/" + nameof(InventoryItem) + "s";
            return await _httpService.PostAsync<InventoryItemsFilterResult>(itemUrl + "/filters", parameters);
        }
    }
}
