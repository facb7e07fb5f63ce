using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.SlopeGeometries
{
    /// <summary>
    /// Geotechnical data Service for SlopeGeometries
    /// </summary>
    /// <seealso cref="Cydaria.Cobalt.SDK.Geotechnical.SlopeGeometries.ISlopeGeometriesDataService" />
    public interface ISlopeGeometriesDataService
    {
        /// <summary>
        /// Gets the slope geometry asynchronous.
        /// </summary>
        /// <param name="slopeGeometryId">The slope geometry identifier.</param>
        /// <param name="asOfDate">The as of date.</param>
        [PublicAPI]
        Task<SlopeGeometry> GetSlopeGeometryAsync(Guid slopeGeometryId, DateTime? asOfDate = null);

        /// <summary>
        /// Gets the slope geometries paginated and filtered.
        /// </summary>
        /// <param name="parameters">The get slope geometries parameters.</param>
        [PublicAPI]
        Task<PagedResult<SlopeGeometry>> GetSlopeGeometriesAsync(GetSlopeGeometriesParameters parameters);

        /// <summary>
        /// Creates the slope geometry asynchronous.
        /// </summary>
        /// <param name="slopeGeometry">The slope geometry.</param>
        [PublicAPI]
        Task<SlopeGeometry> CreateSlopeGeometryAsync(SlopeGeometry slopeGeometry);

        /// <summary>
        /// Updates the slope geometry asynchronous.
        /// </summary>
        /// <param name="patchDocument">The patch document.</param>
        /// <param name="slopeGeometryId">The slope geometry identifier.</param>
        [PublicAPI]
        Task<SlopeGeometry> UpdateSlopeGeometryAsync(JsonPatchDocument<SlopeGeometry> patchDocument, Guid slopeGeometryId);

        /// <summary>
        /// Approves the slope geometry asynchronous.
        /// </summary>
        /// <param name="slopeGeometryId">The slope geometry identifier.</param>
        [PublicAPI]
        Task ApproveSlopeGeometryAsync(Guid slopeGeometryId);

        /// <summary>
        /// Archives the slope geometry asynchronous.
        /// </summary>
        /// <param name="slopeGeometryId">The slope geometry identifier.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="notes">The notes.</param>
        [PublicAPI]
        Task ArchiveSlopeGeometryAsync(Guid slopeGeometryId, Guid reason, string notes);

        /// <summary>
        /// Deletes the slope geometry asynchronous.
        /// </summary>
        /// <param name="slopeGeometryId">The slope geometry identifier.</param>
        [PublicAPI]
        Task DeleteSlopeGeometryAsync(Guid slopeGeometryId);

        /// <summary>
        /// Gets the slope geometries filters asynchronous.
        /// </summary>
        /// <param name="parameters">The get slope geometries filter parameters.</param>
        Task<SlopeGeometriesFilterResult> GetSlopeGeometriesFiltersAsync(GetSlopeGeometriesFilterParameters parameters);
    }
}
