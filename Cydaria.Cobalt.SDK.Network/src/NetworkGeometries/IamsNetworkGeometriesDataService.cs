/*
 * Fetches Iams network geometries by POSTing a parameters object to a fixed path under the network
 * base URL. The result is a single GetIamsNetworkGeometriesResult deserialized by the injected
 * IHttpService.
 */
using System.Threading.Tasks;
using Cydaria.Cobalt.Utilities.Http;
using Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries;

namespace Cydaria.Cobalt.SDK.Network.NetworkGeometries
{
    public class IamsNetworkGeometriesDataService : IIamsNetworkGeometriesDataService
    {
        private readonly string _networkUrl;
        private readonly IHttpService _httpService;
        
        public IamsNetworkGeometriesDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is appended to without trimming, so it should not end in a slash.
            _networkUrl = apiUrl + "/network";
            _httpService = httpService;
        }
        
        public async Task<GetIamsNetworkGeometriesResult> GetIamsNetworkGeometriesAsync(GetIamsNetworkGeometriesParameters parameters = null)
        {
            if (parameters == null)
            {
                // With null, default parameters are posted instead, so the request always carries
                // a body.
                parameters = new GetIamsNetworkGeometriesParameters();
            }

            return await _httpService
                .PostAsync<GetIamsNetworkGeometriesResult>(
                    uri: $"{_networkUrl}/iamsnetworkgeometries",
                    body: parameters
                );
        }
    }
}
