/*
 * Reads off-network reason records from the geotechnical part of a remote API. The constructor
 * sets the base URL once, and each read method adds a resource path to it. Sending the request and
 * producing the requested result type are left to the injected HTTP service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.OffNetworkReasons;
using Cydaria.Cobalt.Utilities.Http;

namespace Cydaria.Cobalt.SDK.Geotechnical.OffNetworkReasons
{
    /// <summary>
    /// Off Network Reasons Data Service
    /// </summary>
    public class OffNetworkReasonsDataService : IOffNetworkReasonsDataService
    {
        private readonly string _apiUrl;
        private readonly IHttpService _httpService;

        /// <inheritdoc />
        public OffNetworkReasonsDataService(string apiUrl, IHttpService httpService)
        {
            // apiUrl is joined exactly as given, so a base of {apiUrl} becomes
            // {apiUrl}/geotechnical for both requests.
            _apiUrl = $"{apiUrl}/geotechnical";
            _httpService = httpService;
        }


        /// <inheritdoc />
        public async Task<OffNetworkReason> GetOffNetworkReasonAsync(Guid offNetworkReasonId)
        {
            // The Guid appears in its default hyphenated form, followed by a trailing slash.
            return await _httpService.GetAsync<OffNetworkReason>($"{_apiUrl}/offnetworkreasons/{offNetworkReasonId}/");
        }

        /// <inheritdoc />
        public async Task<IEnumerable<OffNetworkReason>> GetOffNetworkReasonsAsync()
        {
            return await _httpService.GetAsync<IEnumerable<OffNetworkReason>>($"{_apiUrl}/offnetworkreasons/");
        }
    }
}
