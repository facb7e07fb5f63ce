using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.SlopeGeometries
{
    /// <summary>
    /// Represents a service for managing slope geometries.
    /// </summary>
    public interface ISlopeGeometriesDataService
    {
        /// <summary>
        /// Returns a <see cref="SlopeGeometry"/> for the specified slope geometry id.
        /// </summary>
        /// <param name="slopeGeometryId">The slope geometry id.</param>
        /// <param name="asOfDate">Specifies when to retrieve the version of the slope geometry as of. By default, this will use the latest version of the slope geometry.</param>
        /// <returns>The <see cref="SlopeGeometry"/> for the specified slope geometry id.</returns>
        Task<SlopeGeometry> GetSlopeGeometryAsync(Guid slopeGeometryId, DateTime? asOfDate = null);

        /// <summary>
        /// Returns a collection of matching slope geometries.
        /// </summary>
        /// <param name="parameters">The parameters used to control how the slope geometries are retrieved</param>
        /// <returns>A collection of matching slope geometries.</returns>
        Task<PagedResult<SlopeGeometry>> GetSlopeGeometriesAsync(GetSlopeGeometriesParameters parameters);

        /// <summary>
        /// Creates a slope geometry with the specified parameters.
        /// </summary>
        /// <param name="conditionItem">The slope geometry to create</param>
        /// <returns>The created <see cref="SlopeGeometry"/> from the server.</returns>
        Task<SlopeGeometry> CreateSlopeGeometryAsync(SlopeGeometry conditionItem);

        /// <summary>
        /// Updates the slope geometry with the specified patch document.
        /// </summary>
        /// <param name="patchDocument">The <see cref="JsonPatchDocument{SlopeGeometry}"/> containing the changes to update the slope geometry with.</param>
        /// <param name="slopeGeometryId">The id of the slope geometry to update.</param>
        /// <returns>The <see cref="SlopeGeometry"/> as returned from the server.</returns>
        Task<SlopeGeometry> UpdateSlopeGeometryAsync(JsonPatchDocument<SlopeGeometry> patchDocument, Guid slopeGeometryId);

        /// <summary>
        /// Approves the slope geometry with the specified id.
        /// </summary>
        /// <param name="slopeGeometryId">The id of the slope geometry to approve.</param>
        /// <returns>A <see cref="Task"/> representing the approval operation.</returns>
        Task ApproveSlopeGeometryAsync(Guid slopeGeometryId);

        /// <summary>
        /// Archives the slope geometry with the specified id.
        /// </summary>
        /// <param name="slopeGeometryId">The id of the slope geometry to archive.</param>
        /// <param name="reason">The archive reason identifier to use to mark the slope geometry as archived.</param>
        /// <param name="notes">The notes to add to the slope geometry history regarding the archive event.</param>
        /// <returns>A <see cref="Task"/> representing the archive operation.</returns>
        Task ArchiveSlopeGeometryAsync(Guid slopeGeometryId, Guid reason, string notes);

        /// <summary>
        /// Deletes the <see cref="SlopeGeometry"/> on the server.
        /// </summary>
        /// <param name="slopeGeometryId">The id of the slope geometry to delete.</param>
        /// <returns>A <see cref="Task"/> representing the deletion operation.</returns>
        Task DeleteSlopeGeometryAsync(Guid slopeGeometryId);

        /// <summary>
        /// Gets the available slope geometry filtering options based on the specified <see cref="GetSlopeGeometriesFilterParameters"/>
        /// </summary>
        /// <param name="parameters">The parameters used to control which filter options to return</param>
        /// <returns>The <see cref="SlopeGeometriesFilterResult"/> specifying the available filter options</returns>
        Task<SlopeGeometriesFilterResult> GetSlopeGeometriesFiltersAsync(GetSlopeGeometriesFilterParameters parameters);
    }
}
