/*
 * Reads geotechnical picklist data from a remote API. The constructor builds one base URL ending
 * in /geotechnical. Every method adds a single resource segment to that base, optionally followed
 * by a Guid and a slash, and awaits the injected HTTP service's GetAsync with the expected result
 * type. Methods come in pairs for each resource: one fetches the whole collection and one fetches
 * a single item by id. Picklist groups use PicklistGroup, and every other resource uses Picklist.
 * Nothing changes after construction, so the methods can be called in any order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.Utilities.Http;
using Cydaria.Cobalt.Utilities.Http.Models;

namespace Cydaria.Cobalt.SDK.Geotechnical.Picklists
{
    /// <summary>
    /// Geotechnical Picklists Data Service.
    /// </summary>
    public class PicklistsDataService : IPicklistsDataService
    {
        /// <summary>
        /// Holds the caller's base URL with '/geotechnical' already added, so every request from
        /// this instance uses the same prefix.
        /// </summary>
        private readonly string _apiUrl;
        /// <summary>
        /// All network access goes through this injected service. How failures and empty responses
        /// reach callers depends on its implementation.
        /// </summary>
        private readonly IHttpService _httpService;

        /// <inheritdoc />
        public PicklistsDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is joined without checks. A null apiUrl becomes an empty segment, which
            // leaves just '/geotechnical'. httpService is also stored unchecked, so a null one
            // only fails at the first request.
            _apiUrl = $"{apiUrl}/geotechnical";
            _httpService = httpService;
        }

        /// <inheritdoc />
        public async Task<IEnumerable<PicklistGroup>> GetPicklistGroupsAsync()
        {
            // Groups are typed as PicklistGroup rather than Picklist. Every collection URL ends
            // with '/', for example {apiUrl}/geotechnical/picklistgroups/.
            return await _httpService.GetAsync<IEnumerable<PicklistGroup>>($"{_apiUrl}/picklistgroups/");
        }

        /// <inheritdoc />
        public async Task<PicklistGroup> GetPicklistGroupAsync(Guid id)
        {
            // The Guid uses its default 'D' format, 32 hex digits in five groups separated by
            // hyphens, placed between the segment and a closing '/'.
            return await _httpService.GetAsync<PicklistGroup>($"{_apiUrl}/picklistgroups/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetPicklistsAsync()
        {
            // The named resources below return the same Picklist type. Each has its own path
            // segment directly under the geotechnical prefix.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/picklists/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetPicklistAsync(Guid id)
        {
            // A single lookup returns whatever the HTTP service yields for the path. This method
            // adds no handling of its own for an id with no matching record.
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/picklists/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetAccessConstraintReasonsAsync()
        {
            // The sequence's concrete type is whatever the HTTP service produces. Callers that
            // need indexing or a count must convert it themselves.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/accessconstraintreasons/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetAccessConstraintReasonAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/accessconstraintreasons/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetArchiveReasonsAsync()
        {
            // This collection URL differs from the single lookup below only by the missing id
            // segment.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/archivereasons/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetArchiveReasonAsync(Guid id)
        {
            // The id goes into the path without checks, so any Guid value produces a request.
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/archivereasons/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetAssetTypesAsync()
        {
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/assettypes/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetAssetTypeAsync(Guid id)
        {
            // await adds no transformation here: the result is exactly what the HTTP service
            // returns for the path.
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/assettypes/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetCarriagewaySidesAsync()
        {
            // Nothing in this class caches results, so every call, including repeated calls for
            // the same resource, goes to the HTTP service again.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/carriagewaysides/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetCarriagewaySideAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/carriagewaysides/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetCasualHazardsAsync()
        {
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/casualhazards/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetCasualHazardAsync(Guid id)
        {
            // Example: GetCasualHazardAsync(id) requests {apiUrl}/geotechnical/casualhazards/{id}/
            // and returns the single Picklist it gets back.
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/casualhazards/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetClassesAsync()
        {
            // 'classes' is a plain path segment. This pair's method names differ only in plurality
            // and the id parameter.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/classes/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetClassAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/classes/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetConditionItemTypesAsync()
        {
            // Condition item types and inventory item types are separate resources with separate
            // segments, although both return Picklist.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/conditionitemtypes/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetConditionItemTypeAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/conditionitemtypes/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetConstructionDateSourceQualitiesAsync()
        {
            // Multi-word names become one lowercase segment with no separators.
            // ConstructionDateSourceQualities maps to constructiondatesourcequalities.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/constructiondatesourcequalities/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetConstructionDateSourceQualityAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/constructiondatesourcequalities/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetConstructionDateSourcesAsync()
        {
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/constructiondatesources/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetConstructionDateSourceAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/constructiondatesources/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetDecommissionReasonsAsync()
        {
            // Decommission reasons sit beside the two decommission date source resources below,
            // and each of the three has its own segment.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/decommissionreasons/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetDecommissionReasonAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/decommissionreasons/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetDecommissionDateSourceQualitiesAsync()
        {
            // The string literal is the only link between a method and its route. Renaming a
            // method leaves the request unchanged, while editing the literal changes only the
            // request.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/decommissiondatesourcequalities/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetDecommissionDateSourceQualityAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/decommissiondatesourcequalities/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetDecommissionDateSourcesAsync()
        {
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/decommissiondatesources/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetDecommissionDateSourceAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/decommissiondatesources/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetDefectTriggersAsync()
        {
            // No method takes any parameter other than an id. Filtering or paging a collection has
            // to happen in the caller after the full list arrives.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/defecttriggers/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetDefectTriggerAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/defecttriggers/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetDrainagePositionsAsync()
        {
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/drainagepositions/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetDrainagePositionAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/drainagepositions/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetDrainageTypesAsync()
        {
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/drainagetypes/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetDrainageTypeAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/drainagetypes/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetGeologiesAsync()
        {
            // Geologies and geology material information sources are distinct resources. The
            // second one's segment is its full name run together.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/geologies/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetGeologyAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/geologies/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetGeologyMaterialInformationSourcesAsync()
        {
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/geologymaterialinformationsources/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetGeologyMaterialInformationSourceAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/geologymaterialinformationsources/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetIndexesAsync()
        {
            // The segment is spelled 'indexes', and only this literal decides the route.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/indexes/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetIndexAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/indexes/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetInspectionReturnPeriodsAsync()
        {
            // No method takes a CancellationToken, so a pending request runs until the HTTP
            // service completes it.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/inspectionreturnperiods/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetInspectionReturnPeriodAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/inspectionreturnperiods/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetInventoryItemTypesAsync()
        {
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/inventoryitemtypes/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetInventoryItemTypeAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/inventoryitemtypes/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetReviewRequiredOptionsAsync()
        {
            // Exceptions from the HTTP service are not caught in this class. They reach the caller
            // through the awaited Task.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/reviewrequiredoptions/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetReviewRequiredOptionAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/reviewrequiredoptions/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetSgmTypesAsync()
        {
            // Abbreviations stay lowercase in the path: Sgm becomes 'sgm', which gives
            // .../sgmtypes/.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/sgmtypes/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetSgmTypeAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/sgmtypes/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetSgmVerticalExtentsAsync()
        {
            // Vertical extents have their own top-level segment, .../sgmverticalextents/, and are
            // not nested under sgmtypes.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/sgmverticalextents/");
        }

        /// <inheritdoc  />
        public async Task<Picklist> GetSgmVerticalExtentAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/sgmverticalextents/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetSHWFillClassesAsync()
        {
            // The SHW in the method name is lowercased into the 'shwfillclasses' segment in the
            // same way.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/shwfillclasses/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetSHWFillClassAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/shwfillclasses/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetStatuses()
        {
            // This name has no Async suffix, but the method is still asynchronous and returns a
            // Task like every other method here.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/statuses/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetStatusAsync(Guid id)
        {
            // Uses the same 'statuses' segment as GetStatuses, with the id and a trailing slash
            // added.
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/statuses/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetVegetationDensitiesAsync()
        {
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/vegetationdensities/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetVegetationDensityAsync(Guid id)
        {
            // Trace: the constructor prefix, this segment, the id and a closing slash join to give
            // {apiUrl}/geotechnical/vegetationdensities/{id}/.
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/vegetationdensities/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetVegetationHeightsAsync()
        {
            // Vegetation heights and vegetation densities are separate lists on sibling segments
            // under the same prefix.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/vegetationheights/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetVegetationHeightAsync(Guid id)
        {
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/vegetationheights/{id}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<Picklist>> GetWeatherTypesAsync()
        {
            // To add another picklist resource, repeat this pair with the new segment. Also
            // declare the pair on IPicklistsDataService so callers using that interface can reach
            // it.
            return await _httpService.GetAsync<IEnumerable<Picklist>>($"{_apiUrl}/weathertypes/");
        }

        /// <inheritdoc />
        public async Task<Picklist> GetWeatherTypeAsync(Guid id)
        {
            // Returns the single weather type that the HTTP service yields for the id path,
            // without changing it.
            return await _httpService.GetAsync<Picklist>($"{_apiUrl}/weathertypes/{id}/");
        }
    }
}
