using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.AspNetCore.JsonPatch;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;

namespace Cydaria.Cobalt.SDK.Geotechnical.NonRoutineMaintenanceRequirements
{
    /// <summary>
    /// Data service for interacting with non-routine maintenance requirements
    /// </summary>
    public class NonRoutineMaintenanceRequirementsDataService : INonRoutineMaintenanceRequirementsDataService
    {
        /// <summary>
        /// Base URL for every call in this service; ids and sub-paths are appended to it.
        /// </summary>
        private readonly string _nonRoutineMaintenanceRequirementsUrl;
        private readonly IHttpService _httpService;

        /// <summary>
        /// Instantiate NonRoutineMaintenanceRequirementsDataService
        /// </summary>
        /// <param name="apiUrl"></param>
        /// <param name="httpService"></param>
        public NonRoutineMaintenanceRequirementsDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is concatenated as given, so it should not end with a slash, or the path will
            // contain a double slash.
            _nonRoutineMaintenanceRequirementsUrl = apiUrl + "/geotechnical/nonroutinemaintenancerequirements";
            _httpService = httpService;
        }

        /// <summary>
        /// Get a Non-Routine Maintenance Requirement by Id. Optionally pass an as-of date to get data as it appeared at that moment in time.
        /// </summary>
        /// <param name="nonRoutineMaintenanceRequirementId"></param>
        /// <param name="asOfDate"></param>
        /// <returns></returns>
        public async Task<NonRoutineMaintenanceRequirement> GetNonRoutineMaintenanceRequirementAsync(Guid nonRoutineMaintenanceRequirementId, DateTime? asOfDate = null)
        {
            // The format always puts a slash after the id, so a call with no date requests
            // ".../{id}/". With a date the query string follows that slash, as in
            // ".../{id}/?asOfDate=...". The date is written in the invariant round-trip format
            // and escaped for use in the query string.
            return await _httpService.GetAsync<NonRoutineMaintenanceRequirement>(string.Format("{0}/{1}/{2}", _nonRoutineMaintenanceRequirementsUrl, nonRoutineMaintenanceRequirementId, asOfDate.HasValue ? $"?asOfDate={Uri.EscapeDataString(asOfDate.Value.ToString("o", CultureInfo.InvariantCulture))}" : string.Empty));
        }

        /// <summary>
        /// Get Non-Routine Maintenance Requirements using the provided <see cref="GetNRMRsParameters"/>.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<PagedResult<NonRoutineMaintenanceRequirement>> GetNonRoutineMaintenanceRequirementsAsync(GetNRMRsParameters parameters)
        {
            // Queries go out as a POST to "/query" with the parameters as the body, not as a GET
            // with query-string values. Results come back one page at a time as a PagedResult.
            return await _httpService.PostAsync<PagedResult<NonRoutineMaintenanceRequirement>>(_nonRoutineMaintenanceRequirementsUrl + "/query", parameters);
        }

        /// <summary>
        /// Creates a Non-Routine Maintenance Requirement with the provided details.
        /// </summary>
        /// <param name="nonRoutineMaintenanceRequirement"></param>
        public async Task<NonRoutineMaintenanceRequirement> CreateNonRoutineMaintenanceRequirementAsync(NonRoutineMaintenanceRequirement nonRoutineMaintenanceRequirement)
        {
            // The create call posts to the collection URL itself and returns the record the
            // service sends back.
            return await _httpService.PostAsync<NonRoutineMaintenanceRequirement>(_nonRoutineMaintenanceRequirementsUrl ?? "", nonRoutineMaintenanceRequirement);
        }
        
        /// <summary>
        /// Update a Non-Routine Maintenance Requirement by Id
        /// </summary>
        /// <param name="patchDocument"></param>
        /// <param name="nonRoutineMaintenanceRequirementId"></param>
        public async Task<NonRoutineMaintenanceRequirement> UpdateNonRoutineMaintenanceRequirementAsync(JsonPatchDocument<NonRoutineMaintenanceRequirement> patchDocument, Guid nonRoutineMaintenanceRequirementId)
        {
            // The patch document is sent as the body, and the service returns the record after the
            // patch has been applied.
            return await _httpService.PatchAsync<NonRoutineMaintenanceRequirement>(string.Format("{0}/{1}", _nonRoutineMaintenanceRequirementsUrl, nonRoutineMaintenanceRequirementId), patchDocument);
        }

        /// <summary>
        /// Delete a Non-Routine Maintenance Requirement by Id
        /// </summary>
        /// <param name="nonRoutineMaintenanceRequirementId"></param>
        public async Task DeleteNonRoutineMaintenanceRequirementAsync(Guid nonRoutineMaintenanceRequirementId)
        {
            // The service returns no body here; only the outcome of the call is awaited.
            await _httpService.DeleteAsync(string.Format("{0}/{1}", _nonRoutineMaintenanceRequirementsUrl, nonRoutineMaintenanceRequirementId));
        }

        /// <summary>
        /// Get filters for Non-Routine Maintenance Requirements using the provided <see cref="GetNRMRsFilterParameters"/>.
        /// </summary>
        /// <returns></returns>
        public async Task<NRMRsFilterResult> GetNonRoutineMaintenanceRequirementFiltersAsync(GetNRMRsFilterParameters parameters)
        {
            // Filter options are fetched with a POST to "/filters", with the parameters as the
            // body.
            return await _httpService.PostAsync<NRMRsFilterResult>(_nonRoutineMaintenanceRequirementsUrl + "/filters", parameters);
        }
    }
}
