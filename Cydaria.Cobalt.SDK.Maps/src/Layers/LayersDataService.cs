/*
 * Fetches operational layers by POSTing a LayersParameters body to a layers address built from the
 * base URL, and reads each response as a sequence of OperationalLayer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Maps.Layers;
using Cydaria.Cobalt.Utilities.Http;

namespace Cydaria.Cobalt.SDK.Maps.Layers
{
    public class LayersDataService : ILayersDataService
    {
        private readonly string _layersUrl;
        private readonly IHttpService _httpService;

        public LayersDataService(string layersUrl, IHttpService httpService)
        {
            // Both methods build on this stored address, so the suffix is applied only here.
            _layersUrl = $"{layersUrl}/maps/layers";
            _httpService = httpService;
        }

        public async Task<IEnumerable<OperationalLayer>> GetLayersAsync(LayersParameters layersParameters)
        {
            return await _httpService.PostAsync<IEnumerable<OperationalLayer>>($"{_layersUrl}", layersParameters, null);
        }

        public async Task<IEnumerable<OperationalLayer>> GetTabletGadLayersAsync(LayersParameters layersParameters)
        {
            // For a base value B, this posts to B/maps/layers/tabletgad.
            return await _httpService.PostAsync<IEnumerable<OperationalLayer>>($"{_layersUrl}/tabletgad", layersParameters, null);
        }
    }
}
