/*
 * Wraps the network locations endpoints for reading, querying, creating, patching and deleting
 * locations. Single reads can be taken as of a given date, and list queries POST their parameters
 * to a query path. Every call goes through the injected IHttpService on a base URL built once in
 * the constructor.
 */
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.AspNetCore.JsonPatch;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Network.Locations
{
    public class LocationsDataService : ILocationsDataService
    {
        private readonly string _locationsUrl;
        private readonly IHttpService _httpService;

        public LocationsDataService(string apiUrl, IHttpService httpService)
        {
            // Every path below is built on this base. Some paths end in a slash and some do not,
            // so the trailing slashes must be kept as written.
            _locationsUrl = $"{apiUrl}/network/locations";
            _httpService = httpService;
        }

        /// <summary>
        /// With asOfDate set, the URL has the form ".../{id}/?asOfDate=..."; without it, it ends in
        /// ".../{id}/". The date is written in the invariant round-trip form, URL-encoded.
        /// </summary>
        public async Task<Location> GetLocationAsync(Guid locationId, DateTime? asOfDate = null)
        {
            // Here the slash after the id is present with or without a date, whereas update and
            // delete use the id path with no slash. The "o" format keeps the DateTimeKind: Utc
            // values end in "Z", Local values carry an offset, and Unspecified values carry
            // neither.
            return await _httpService
                .GetAsync<Location>(
                    uri: $"{_locationsUrl}/{locationId}/{(asOfDate.HasValue ? $"?asOfDate={Uri.EscapeDataString(asOfDate.Value.ToString("o", CultureInfo.InvariantCulture))}" : string.Empty)}"
                );
        }

        public async Task<PagedResult<Location>> GetLocationsAsync(GetLocationsParameters parameters = null)
        {
            // With null, default parameters are created so the query still sends a body.
            if (parameters == null)
            {
                parameters = new GetLocationsParameters();
            }

            return await _httpService
                .PostAsync<PagedResult<Location>>(
                    uri: $"{_locationsUrl}/query",
                    body: parameters
                );
        }

        public async Task<Location> CreateLocationAsync(Location location)
        {
            // Creation posts to the collection path, with its trailing slash, and returns the
            // Location deserialized from the response.
            return await _httpService
                .PostAsync<Location>(
                    uri: $"{_locationsUrl}/",
                    body: location
                );
        }

        public async Task<Location> UpdateLocationAsync(JsonPatchDocument<Location> patchDocument, Guid locationId)
        {
            // The JsonPatchDocument describes the changes as operations rather than as a whole
            // Location. It is passed positionally as the request body.
            return await _httpService
                .PatchAsync<Location>(
                    uri: $"{_locationsUrl}/{locationId}",
                    patchDocument
                );
        }

        public async Task DeleteLocationAsync(Guid locationId)
        {
            await _httpService
                .DeleteAsync(
                    uri: $"{_locationsUrl}/{locationId}"
                );
        }
    }
}
