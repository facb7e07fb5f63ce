/*
 * Fetches an authentication token through an injected data service and shields callers from its
 * exceptions, logging each failure with its message to a logger created for this class.
 */
using Cydaria.Cobalt.SDK.Maps.Authentication;
using MvvmCross.Logging;
using System;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Maps.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IAuthenticationDataService _authenticationDataService;
        private readonly IMvxLog _log;

		public AuthenticationService(IAuthenticationDataService authenticationDataService, IMvxLogProvider logProvider)
        {
            _authenticationDataService = authenticationDataService;
            _log = logProvider.GetLogFor<AuthenticationService>();
        }

        /// <summary>
        /// Any failure is logged and turned into null, so callers must check for null rather than
        /// catch an exception.
        /// </summary>
        public async Task<string> GetTokenAsync()
        {
            try
            {
                // Awaiting here, inside the try, is what routes asynchronous faults from the data
                // service into the catch; returning its task directly would let them reach the
                // caller.
                return await _authenticationDataService.GetTokenAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Failed get autentication token: {ex.Message}");
                return null;
            }
        }
    }
}
