/*
 * Fetches Os network geometries by POSTing a parameters object to a fixed path under the network
 * base URL. The result is a single GetOsNetworkGeometriesResult that the injected IHttpService
 * deserializes.
 */
using System.Threading.Tasks;
using Cydaria.Cobalt.Utilities.Http;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;

namespace Cydaria.Cobalt.SDK.Network.NetworkGeometries
{
    public class OsNetworkGeometriesDataService : IOsNetworkGeometriesDataService
    {
        private readonly string _networkUrl;
        private readonly IHttpService _httpService;
        
        public OsNetworkGeometriesDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is appended to without trimming, so it should not end in a slash.
            _networkUrl = apiUrl + "/network";
            _httpService = httpService;
        }
        
        public async Task<GetOsNetworkGeometriesResult> GetOsNetworkGeometriesAsync(GetOsNetworkGeometriesParameters parameters = null)
        {
            if (parameters == null)
            {
                // With null, default parameters are posted instead, so the request always carries
                // a body.
                parameters = new GetOsNetworkGeometriesParameters();
            }

            return await _httpService
                .PostAsync<GetOsNetworkGeometriesResult>(
                    uri: $"{_networkUrl}/osnetworkgeometries",
                    body: parameters
                );
        }
    }
}
