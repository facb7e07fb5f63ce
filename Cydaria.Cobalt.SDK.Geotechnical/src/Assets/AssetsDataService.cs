/*
 * Maps each asset operation onto one HTTP call made through the injected IHttpService, against a
 * base URL built once in the constructor. Single-asset reads use GET with an optional as-of date
 * in the query string. Queries, extent searches, filter lookups and creation POST a body, updates
 * PATCH a JSON Patch document, and deletion sends DELETE. The only state is the two readonly
 * fields, so no call order is required.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.Assets
{
    public class AssetsDataService : IAssetsDataService
    {
        private readonly string _assetsUrl;
        private readonly IHttpService _httpService;

        public AssetsDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is concatenated as given, so "x" yields "x/geotechnical/assets"; a trailing
            // slash on apiUrl would produce a double slash.
            _assetsUrl = $"{apiUrl}/geotechnical/assets";
            _httpService = httpService;
        }

        public async Task<GeotechnicalAsset> GetAssetAsync(Guid assetId, DateTime? asOfDate = null)
        {
            // The trailing slash stays even without asOfDate; when set, the date is written with
            // the invariant round-trip (ISO 8601) form and is URL-encoded.
            return await _httpService.GetAsync<GeotechnicalAsset>($"{_assetsUrl}/{assetId}/{(asOfDate.HasValue ? $"?asOfDate={Uri.EscapeDataString(asOfDate.Value.ToString("o", CultureInfo.InvariantCulture))}" : string.Empty)}");
        }

        public async Task<PagedResult<GeotechnicalAsset>> GetAssetsAsync(GetAssetsParameters parameters = null)
        {
            // A null argument becomes a default parameters object, so the POST body is never null.
            if (parameters == null)
            {
                parameters = new GetAssetsParameters();
            }

            return await _httpService.PostAsync<PagedResult<GeotechnicalAsset>>($"{_assetsUrl}/query", parameters);
        }

        public async Task<IEnumerable<GeotechnicalAsset>> GetAssetsWithinExtentsAsync(GetAssetsWithinExtentsParameters parameters = null)
        {
            if(parameters == null)
            {
                parameters = new GetAssetsWithinExtentsParameters();
            }

            return await _httpService.PostAsync<IEnumerable<GeotechnicalAsset>>($"{_assetsUrl}/extents", parameters);
        }

        public async Task<GeotechnicalAsset> CreateAssetAsync(GeotechnicalAsset asset)
        {
            // Creation posts to the base path with a trailing slash, unlike the id-based update
            // and delete paths.
            return await _httpService.PostAsync<GeotechnicalAsset>($"{_assetsUrl}/", asset);
        }

        public async Task<GeotechnicalAsset> UpdateAssetAsync(JsonPatchDocument<GeotechnicalAsset> patchDocument, Guid assetId)
        {
            // Only the patch operations are sent; the returned asset is whatever the server
            // reports after applying them.
            return await _httpService.PatchAsync<GeotechnicalAsset>($"{_assetsUrl}/{assetId}", patchDocument);
        }

        public async Task DeleteAssetAsync(Guid assetId)
        {
            await _httpService.DeleteAsync($"{_assetsUrl}/{assetId}");
        }

        public async Task<AssetsFilterResult> GetAssetsFiltersAsync(GetAssetsFilterParameters parameters)
        {
            // Although this parameter has no default value, a null argument is still replaced, as
            // in the other query methods.
            if (parameters == null)
            {
                parameters = new GetAssetsFilterParameters();
            }

            return await _httpService.PostAsync<AssetsFilterResult>($"{_assetsUrl}/filters", parameters);
        }
    }
}
