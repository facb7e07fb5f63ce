/*
 * Fetches the list of Uniclass Admm codes from the geotechnical API with one GET, which the
 * injected HTTP service turns into a sequence of UniclassAdmm items. The constructor keeps only
 * the geotechnical base, and the method appends the codes path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Cydaria.Cobalt.SDK.Models.Geotechnical.UniclassAdmmCodes;
using Cydaria.Cobalt.Utilities.Http;

namespace Cydaria.Cobalt.SDK.Geotechnical.UniclassAdmmCodes
{
    /// <summary>
    /// Geotechnical Data Service for UniclassAdmmCodes
    /// </summary>
    public class UniclassAdmmCodesDataService : IUniclassAdmmCodesDataService
    {
        private readonly string _apiUrl;
 
        private readonly IHttpService _httpService;

        /// <summary>
        /// <see cref="UniclassAdmmCodesDataService"/> constructor
        /// </summary>
        public UniclassAdmmCodesDataService(string apiUrl, IHttpService httpService)
        {
            _apiUrl = apiUrl + "/geotechnical";
            _httpService = httpService;
        }

        /// <summary>
        /// Quick call to get Uniclass Admm Codes
        /// </summary>
        [PublicAPI]
        public async Task<IEnumerable<UniclassAdmm>> GetUniclassAdmmCodesAsync()
        {
            // The URL ends in a slash; for example a base of "api" gives
            // "api/geotechnical/uniclassadmmcodes/".
            return await _httpService.GetAsync<IEnumerable<UniclassAdmm>> ($"{_apiUrl}/uniclassadmmcodes/");
        }
    }
}
