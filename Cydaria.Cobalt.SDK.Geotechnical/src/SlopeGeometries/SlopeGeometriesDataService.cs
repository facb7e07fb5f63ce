using System;
using System.Globalization;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.SlopeGeometries
{
    /// <summary>
    /// Geotechnical Data Service for SlopeGeometries
    /// </summary>
    public class SlopeGeometriesDataService : ISlopeGeometriesDataService
    {
        private readonly string _slopeGeometriesUrl;
 
        private readonly IHttpService _httpService;

        /// <summary>
        /// <see cref="SlopeGeometriesDataService"/> constructor
        /// </summary>
        public SlopeGeometriesDataService(string apiUrl, IHttpService httpService)
        {
            // The base URL is joined as given, so it should carry no trailing slash: a base of
            // "x/api" gives "x/api/geotechnical/slopegeometries".
            _slopeGeometriesUrl = apiUrl + "/geotechnical/slopegeometries";
            _httpService = httpService;
        }

        /// <summary>
        /// Gets the slope geometry.
        /// </summary>
        /// <param name="slopeGeometryId">The slope geometry identifier.</param>
        /// <param name="asOfDate">As of date.</param>
        [PublicAPI]
        public async Task<SlopeGeometry> GetSlopeGeometryAsync(Guid slopeGeometryId, DateTime? asOfDate = null)
        {
            // The path always ends in a slash after the id, so with no date the URL ends "/{id}/",
            // and with a date it becomes "/{id}/?asOfDate=...", using the DateTime's invariant
            // round-trip form, escaped for the query string.
            return await _httpService.GetAsync<SlopeGeometry>($"{_slopeGeometriesUrl}/{slopeGeometryId}/{(asOfDate.HasValue ? $"?asOfDate={Uri.EscapeDataString(asOfDate.Value.ToString("o", CultureInfo.InvariantCulture))}" : string.Empty)}");
        }

        /// <summary>
        /// Gets the slope geometries paginated and filtered.
        /// </summary>
        /// <param name="parameters">The get slope geometries parameters.</param>
        [PublicAPI]
        public async Task<PagedResult<SlopeGeometry>> GetSlopeGeometriesAsync(GetSlopeGeometriesParameters parameters)
        {
            // Listing goes through POST to "/query" so the paging and filter parameters travel in
            // the body rather than in the query string.
            return await _httpService.PostAsync<PagedResult<SlopeGeometry>>($"{_slopeGeometriesUrl}/query", parameters);
        }

        /// <summary>
        /// Create the specified Slope Geometry.
        /// </summary>
        /// <param name="slopeGeometry">The Slope Geometry to create.</param>
        [PublicAPI]
        public async Task<SlopeGeometry> CreateSlopeGeometryAsync(SlopeGeometry slopeGeometry)
        {
            // Creation posts to the collection root itself, and the server's copy of the record is
            // returned.
            return await _httpService.PostAsync<SlopeGeometry>($"{_slopeGeometriesUrl}", slopeGeometry);
        }

        /// <summary>
        /// Update the specified Slope Geometry.
        /// </summary>
        /// <param name="patchDocument">The Patch Document to update the Slope Geometry.</param>
        /// <param name="slopeGeometryId">The Slope Geometry id.</param>
        [PublicAPI]
        public async Task<SlopeGeometry> UpdateSlopeGeometryAsync(JsonPatchDocument<SlopeGeometry> patchDocument, Guid slopeGeometryId)
        {
            // Only the operations in the patch document are sent, so fields it does not touch are
            // not part of the request.
            return await _httpService.PatchAsync<SlopeGeometry>($"{_slopeGeometriesUrl}/{slopeGeometryId}", patchDocument);
        }

        /// <summary>
        /// Approve the specified Slope Geometry.
        /// </summary>
        /// <param name="slopeGeometryId">The Slope Geometry id to approve.</param>
        [PublicAPI]
        public async Task ApproveSlopeGeometryAsync(Guid slopeGeometryId)
        {
            // Approval sends no body; the id in the path alone selects the record.
            await _httpService.PostAsync($"{_slopeGeometriesUrl}/{slopeGeometryId}/approve");
        }

        /// <summary>
        /// Archives a Slope Geometry.
        /// </summary>
        /// <param name="slopeGeometryId">The Slope Geometry Id.</param>
        /// <param name="reason">The reason for archiving the Slope Geometry.</param>
        /// <param name="notes">Additional notes to accompany the archiving of the Slope Geometry.</param>
        [PublicAPI]
        public async Task ArchiveSlopeGeometryAsync(Guid slopeGeometryId, Guid reason, string notes)
        {
            // The id travels in the path, and the reason and notes in the body.
            await _httpService.PostAsync($"{_slopeGeometriesUrl}/{slopeGeometryId}/archive", new { Reason = reason, Notes = notes });
        }

        /// <summary>
        /// Delete the specified Slope Geometry.
        /// </summary>
        /// <param name="slopeGeometryId">The Slope Geometry id to delete.</param>
        [PublicAPI]
        public async Task DeleteSlopeGeometryAsync(Guid slopeGeometryId)
        {
            await _httpService.DeleteAsync($"{_slopeGeometriesUrl}/{slopeGeometryId}");
        }

        /// <summary>
        /// Gets the slope geometries matching the parameters provided
        /// </summary>
        /// <param name="parameters">Parameters to use</param>
        public async Task<SlopeGeometriesFilterResult> GetSlopeGeometriesFiltersAsync(GetSlopeGeometriesFilterParameters parameters)
        {
            // Filters has its own "/filters" route, separate from "/query", and returns a filter
            // result rather than a page.
            return await _httpService.PostAsync<SlopeGeometriesFilterResult>($"{_slopeGeometriesUrl}/filters", parameters);
        }
    }
}
