/*
 * Reads picklist data over GET: picklist groups, picklists and reference direction reasons, each
 * either as a whole collection or as one item by Guid. All six calls share the "/network" base and
 * the injected IHttpService, and every path ends in a trailing slash.
 */
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.Utilities.Http;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Network.Picklists
{
    public class PicklistsDataService : IPicklistsDataService
    {
        private readonly string _apiUrl;
        private readonly IHttpService _httpService;
        public PicklistsDataService(string apiUrl, IHttpService httpService)
        {
            // Despite its name, _apiUrl holds the base with "/network" appended, so every path
            // below sits under it.
            _apiUrl = apiUrl + "/network";
            _httpService = httpService;
        }

        public async Task<IEnumerable<PicklistGroup>> GetPicklistGroupsAsync()
        {
            // The collection path ends in a slash; the single-item paths below add the id and then
            // another slash.
            return await _httpService
                .GetAsync<IEnumerable<PicklistGroup>>(
                    uri: $"{_apiUrl}/picklistgroups/"
                    );
        }

        public async Task<PicklistGroup> GetPicklistGroupAsync(Guid id)
        {
            return await _httpService
                .GetAsync<PicklistGroup>(
                    uri: $"{_apiUrl}/picklistgroups/{id}/"
                    );
        }

        public async Task<IEnumerable<Picklist>> GetPicklistsAsync()
        {
            return await _httpService
                .GetAsync<IEnumerable<Picklist>>(
                    uri: $"{_apiUrl}/picklists/"
                    );
        }

        public async Task<Picklist> GetPicklistAsync(Guid id)
        {
            return await _httpService
                .GetAsync<Picklist>(
                    uri: $"{_apiUrl}/picklists/{id}/"
                    );
        }

        /// <summary>
        /// Reference direction reasons come from their own path but deserialize into the same
        /// Picklist type as picklists.
        /// </summary>
        public async Task<IEnumerable<Picklist>> GetReferenceDirectionReasonsAsync()
        {
            return await _httpService
                .GetAsync<IEnumerable<Picklist>>(
                    uri: $"{_apiUrl}/referencedirections/"
                    );
        }

        /// <summary>
        /// This follows the same single-item pattern as GetPicklistAsync, only under the
        /// referencedirections path.
        /// </summary>
        public async Task<Picklist> GetReferenceDirectionReasonAsync(Guid id)
        {
            return await _httpService
                .GetAsync<Picklist>(
                    uri: $"{_apiUrl}/referencedirections/{id}/"
                    );
        }
    }
}
