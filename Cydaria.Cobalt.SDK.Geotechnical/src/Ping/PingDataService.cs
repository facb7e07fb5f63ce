/*
 * Checks that the geotechnical API answers by sending a GET to its ping endpoint, whose URL is
 * fixed in the constructor from the base URL.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using Cydaria.Cobalt.Utilities.Http;

namespace Cydaria.Cobalt.SDK.Geotechnical.Ping
{
    /// <summary>
    /// Geotechnical Data Service for Ping API
    /// </summary>
    public class PingDataService : IPingDataService
    {
        private readonly string _pingUrl;
 
        private readonly IHttpService _httpService;
        
        public PingDataService(string apiUrl, IHttpService httpService)
        {
            // The base URL is joined as given, so a trailing slash on apiUrl would give a double
            // slash before "geotechnical".
            _pingUrl = apiUrl + "/geotechnical/ping";
            _httpService = httpService;
        }

        /// <summary>
        /// Ping the API
        /// </summary>
        [PublicAPI]
        public async Task GetPing()
        {
            await _httpService.GetAsync(_pingUrl);
        }
    }
}
