/*
 * Fetches a maps token as a string by sending a GET request to a fixed authentication path under
 * the base URL given at construction.
 */
using System.Threading.Tasks;
using Cydaria.Cobalt.Utilities.Http;

namespace Cydaria.Cobalt.SDK.Maps.Authentication
{
    public class AuthenticationDataService : IAuthenticationDataService
    {
        private readonly string _authenticationUrl;
        private readonly IHttpService _httpService;

        public AuthenticationDataService(string autheticationUrl, IHttpService httpService)
        {
            // The suffix is joined once here, so every GetTokenAsync call reuses the same full
            // address.
            _authenticationUrl = $"{autheticationUrl}/maps/authentication";
            _httpService = httpService;
        }

        public async Task<string> GetTokenAsync()
        {
            return await _httpService.GetAsync<string>($"{_authenticationUrl}", null);
        }
    }
}
