using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.NonRoutineMaintenanceRequirements
{
    /// <summary>
    /// Represents a service for managing non-routine maintenance requirements.
    /// </summary>
    public interface INonRoutineMaintenanceRequirementsDataService
    {
        /// <summary>
        /// Returns a <see cref="NonRoutineMaintenanceRequirement"/> for the specified non-routine maintenance requirement id.
        /// </summary>
        /// <param name="nonRoutineMaintenanceRequirementId">The non-routine maintenance requirement id.</param>
        /// <param name="asOfDate">Specifies when to retrieve the version of the non-routine maintenance requirement as of. By default, this will use the latest version of the non-routine maintenance requirement.</param>
        /// <returns>The <see cref="NonRoutineMaintenanceRequirement"/> for the specified non-routine maintenance requirement id.</returns>
        Task<NonRoutineMaintenanceRequirement> GetNonRoutineMaintenanceRequirementAsync(Guid nonRoutineMaintenanceRequirementId, DateTime? asOfDate = null);

        /// <summary>
        /// Returns a collection of matching non-routine maintennance requirements.
        /// </summary>
        /// <param name="parameters">The parameters used to control how the non-routine maintenance requirements are retrieved</param>
        /// <returns>A collection of matching non-routine maintenance requirements.</returns>
        Task<PagedResult<NonRoutineMaintenanceRequirement>> GetNonRoutineMaintenanceRequirementsAsync(GetNRMRsParameters parameters);

        /// <summary>
        /// Creates a non-routine maintenance requirement with the specified parameters.
        /// </summary>
        /// <param name="nonRoutineMaintenanceRequirement">The non-routine maintenance requirement to create.</param>
        /// <returns>The created <see cref="NonRoutineMaintenanceRequirement"/> from the server.</returns>
        Task<NonRoutineMaintenanceRequirement> CreateNonRoutineMaintenanceRequirementAsync(NonRoutineMaintenanceRequirement nonRoutineMaintenanceRequirement);

        /// <summary>
        /// Updates the non-routine maintenance requirement with the specified patch document.
        /// </summary>
        /// <param name="patchDocument">The <see cref="JsonPatchDocument{Asset}"/> containing the current changes that were requested.</param>
        /// <param name="nonRoutineMaintenanceRequirementId">The id of the non-routine maintenance requirement to update.</param>
        /// <returns>The <see cref="NonRoutineMaintenanceRequirement"/> as returned from the server.</returns>
        Task<NonRoutineMaintenanceRequirement> UpdateNonRoutineMaintenanceRequirementAsync(
            JsonPatchDocument<NonRoutineMaintenanceRequirement> patchDocument,
            Guid nonRoutineMaintenanceRequirementId);

        /// <summary>
        /// Deletes the <see cref="NonRoutineMaintenanceRequirement"/> on the server.
        /// </summary>
        /// <param name="nonRoutineMaintenanceRequirementId">The id of the non-routine maintenance requirement to delete.</param>
        /// <returns>A <see cref="Task"/> representing the deletion operation.</returns>
        Task DeleteNonRoutineMaintenanceRequirementAsync(Guid nonRoutineMaintenanceRequirementId);

        /// <summary>
        /// Gets the available non-routine maintenance requirement filtering options based on the specified <see cref="GetNRMRsFilterParameters"/>
        /// </summary>
        /// <param name="parameters">The parameters used to control which filter options to return</param>
        /// <returns>The <see cref="NRMRsFilterResult"/> specifying the available filter options</returns>
        Task<NRMRsFilterResult> GetNonRoutineMaintenanceRequirementFiltersAsync(GetNRMRsFilterParameters parameters);
    }
}
