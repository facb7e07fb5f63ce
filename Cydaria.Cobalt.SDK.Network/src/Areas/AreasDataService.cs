/*
 * Wraps the network areas endpoints: one area is read by GET on its Guid, and area lists are
 * queried by POSTing a parameters object to a query path. Every request goes through the injected
 * IHttpService.
 */
using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;

namespace Cydaria.Cobalt.SDK.Network.Areas
{
    public class AreasDataService : IAreasDataService
    {
        private readonly string _areasUrl;
        private readonly IHttpService _httpService;
        
        public AreasDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is used exactly as given, so a trailing slash on it would produce
            // "//network/areas".
            _areasUrl = apiUrl + "/network/areas";
            _httpService = httpService;
        }

        public async Task<Area> GetAreaAsync(Guid areaId)
        {
            return await _httpService
                .GetAsync<Area>(
                    uri: $"{_areasUrl}/{areaId}"
                );
        }
        
        public async Task<PagedResult<Area>> GetAreasAsync(GetAreasParameters parameters = null)
        {
            // A null argument is swapped for default parameters, so a body is always posted.
            if (parameters == null)
            {
                parameters = new GetAreasParameters();
            }

            return await _httpService
                .PostAsync<PagedResult<Area>>(
                    uri: $"{_areasUrl}/query",
                    body: parameters
                );
        }
    }
}
