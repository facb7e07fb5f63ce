using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.AspNetCore.JsonPatch;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Geotechnical.InventorySets
{
    /// <summary>
    /// Data service for interacting with inventory sets
    /// </summary>
    public class InventorySetsDataService : IInventorySetsDataService
    {
        /// <summary>
        /// Collection URL for inventory sets; every call in this service builds on it.
        /// </summary>
        private readonly string _inventorySetsUrl;
        private readonly IHttpService _httpService;

        /// <summary>
        /// Instantiate InventorySetsDataService
        /// </summary>
        /// <param name="apiUrl"></param>
        /// <param name="httpService"></param>
        public InventorySetsDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is concatenated without any change, so a trailing slash on it gives a double
            // slash in the path.
            _inventorySetsUrl = apiUrl + "/geotechnical/inventorysets";
            _httpService = httpService;
        }

        /// <summary>
        /// Get an inventory set by Id. Optionally pass an as-of date to get data as it appeared at that moment in time.
        /// </summary>
        /// <param name="inventorySetId"></param>
        /// <param name="asOfDate"></param>
        /// <returns></returns>
        public async Task<InventorySet> GetInventorySetAsync(Guid inventorySetId, DateTime? asOfDate = null)
        {
            // With no date the URL still ends in "/" after the id. A date is appended as
            // "?asOfDate=" plus the DateTime's URL-encoded round-trip (ISO 8601) string form.
            return await _httpService.GetAsync<InventorySet>(string.Format("{0}/{1}/{2}", _inventorySetsUrl, inventorySetId, asOfDate.HasValue ? $"?asOfDate={Uri.EscapeDataString(asOfDate.Value.ToString("o", CultureInfo.InvariantCulture))}" : string.Empty));
        }

        /// <summary>
        /// Get inventory sets using the provided <see cref="GetInventorySetsParameters"/>.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<PagedResult<InventorySet>> GetInventorySetsAsync(GetInventorySetsParameters parameters)
        {
            return await _httpService.PostAsync<PagedResult<InventorySet>>(_inventorySetsUrl + "/query", parameters);
        }

        /// <summary>
        /// Gets all inventory items in an inventory set.
        /// </summary>
        /// <param name="inventorySetId"></param>
        /// <returns></returns>
        public async Task<PagedResult<InventoryItem>> GetInventorySetInventoryItemsAsync(Guid inventorySetId)
        {
            // This reads the set's items in a single call and passes no paging parameters.
            return await _httpService.GetAsync<PagedResult<InventoryItem>>(string.Format("{0}/{1}/inventoryitems", _inventorySetsUrl, inventorySetId));
        }

        /// <summary>
        /// Creates an inventory set with the provided details.
        /// </summary>
        /// <param name="parameters"></param>
        public async Task<InventorySet> CreateInventorySetAsync(PostInventorySetsParameters parameters)
        {
            // Unlike the requirements service, creation posts to the collection URL with a
            // trailing slash.
            return await _httpService.PostAsync<InventorySet>(_inventorySetsUrl + "/", parameters);
        }

        /// <summary>
        /// Creates an inventory set reference with the provided details.
        /// </summary>
        /// <param name="inventorySetId"></param>
        /// <param name="parameters"></param>
        public async Task CreateInventorySetReferenceAsync(Guid inventorySetId, UpdateInventorySetReferenceParameters parameters)
        {
            // This adds item references by posting to the set's "inventoryitems" sub-path. The
            // response is read as an InventorySet but then dropped, so the method returns nothing.
            await _httpService.PostAsync<InventorySet>(string.Format("{0}/{1}/inventoryitems", _inventorySetsUrl, inventorySetId), parameters);
        }

        /// <summary>
        /// Update an inventory set by Id. 
        /// </summary>
        /// <param name="patchDocument"></param>
        /// <param name="inventorySetId"></param>
        /// <returns></returns>
        public async Task<InventorySet> UpdateInventorySetAsync(JsonPatchDocument<InventorySet> patchDocument, Guid inventorySetId)
        {
            // The patch targets the set itself, not its item references.
            return await _httpService.PatchAsync<InventorySet>(string.Format("{0}/{1}", _inventorySetsUrl, inventorySetId), patchDocument);
        }

        /// <summary>
        /// Delete an inventory set by Id.
        /// </summary>
        /// <param name="inventorySetId"></param>
        public async Task DeleteInventorySetAsync(Guid inventorySetId)
        {
            // This deletes the set itself. References are removed through
            // DeleteInventorySetReferenceAsync.
            await _httpService.DeleteAsync(string.Format("{0}/{1}", _inventorySetsUrl, inventorySetId));
        }

        /// <summary>
        /// Deletes an inventory set reference with the provided details.
        /// </summary>
        /// <param name="inventorySetId"></param>
        /// <param name="parameters"></param>
        public async Task DeleteInventorySetReferenceAsync(Guid inventorySetId, UpdateInventorySetReferenceParameters parameters)
        {
            // This DELETE carries a body: the parameters name which item references to remove from
            // the set.
            await _httpService.DeleteAsync(string.Format("{0}/{1}/inventoryitems", _inventorySetsUrl, inventorySetId), parameters);
        }

        /// <summary>
        /// Get inventory set filters using the provided <see cref="GetInventorySetsFilterParameters"/>.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<InventorySetsFilterResult> GetInventorySetsFiltersAsync(GetInventorySetsFilterParameters parameters)
        {
            // Filter options are fetched with a POST to "/filters", with the parameters as the
            // body.
            return await _httpService.PostAsync<InventorySetsFilterResult>(_inventorySetsUrl + "/filters", parameters);
        }
    }
}
