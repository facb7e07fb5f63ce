/*
 * Sends HTTP requests with a bearer token and recovers when there is no token or the server
 * answers 401 Unauthorized. It first tries a token refresh, then falls back to an
 * authorisation-code login. For the login, a caller-supplied action receives a login URI, and a
 * callback object raises an event with the returned code. That code is exchanged for tokens at the
 * authority's token endpoint. The two token fields are shared mutable state read by every request,
 * and one pending login task is shared by all callers. After a refresh or login succeeds, the
 * request is retried through a recursive call.
 */
using Cydaria.Cobalt.Utilities.Http.Extensions;
using Cydaria.Cobalt.Utilities.Http.Models;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.Utilities.Http
{
    public class AuthenticatedHttpService : HttpService
    {
        private const string AUTHORIZATION_HEADER = "Authorization";
        /// <summary>
        /// Sent as grant_type both when exchanging a code and when refreshing.
        /// </summary>
        private const string GRANT_TYPE = "authorization_code";
        private const string TOKEN_TYPE = "Bearer";

        /// <summary>
        /// Login polling checks for a token every 500 ms for up to 60000 ms, so there are at most
        /// 120 waits.
        /// </summary>
        private const int TOKEN_CHECK_DELAY = 500;
        private const int TOKEN_CHECK_TIMEOUT = 60000;

        /// <summary>
        /// Requests carry a token only when this and _refreshToken are both non-null.
        /// </summary>
        private string _authenticationToken;
        private string _refreshToken;

        /// <summary>
        /// Holds the login in progress, so several requests failing at once all await one login
        /// instead of each starting its own.
        /// </summary>
        private Task<bool> TryGetAuthenticationTokenTask;

        private readonly string _authenticationAuthority;
        private readonly string _redirectUri;
        private readonly string _clientId;
        /// <summary>
        /// Invoked with the login URI built in TryGetAuthenticationTokenAsync.
        /// </summary>
        private readonly Action<string> _getAuthorisationCode;
        /// <summary>
        /// Its AuthorisationCodeReturnedEvent delivers the code to GetAuthenticationToken.
        /// </summary>
        private readonly IAuthorisationCodeCallback _authorisationCodeCallback;

        /// <summary>
        /// Tokens start null, so the first request finds refresh impossible and goes straight to
        /// the login flow.
        /// </summary>
        public AuthenticatedHttpService(HttpClient httpClient, Action<string> getAuthorisationCode, IAuthorisationCodeCallback authorisationCodeCallback,
            string authorisationAuthority, string redirectUri, string clientId) : base(httpClient)
        {
            _getAuthorisationCode = getAuthorisationCode;
            _authorisationCodeCallback = authorisationCodeCallback;
            _authenticationAuthority = authorisationAuthority;
            _redirectUri = redirectUri;
            _clientId = clientId;
        }

        /// <summary>
        /// Starts from tokens already held, so requests are authenticated from the first call.
        /// </summary>
        public AuthenticatedHttpService(HttpClient httpClient, string authorisationAuthority,
            string authenticationToken, string refreshToken) : base(httpClient)
        {
            _authenticationAuthority = authorisationAuthority;
            _authenticationToken = authenticationToken;
            _refreshToken = refreshToken;
        }

        public override async Task SendAsync(string httpMethod, string uri, object body,
            IHttpRequestOptions options)
        {
            var response = await GetResponseAsync(httpMethod, uri, body, options);
            // A null response means no token could be obtained; the call then ends without
            // validating anything.
            if (response != null) await response.ValidateContentAsync();
        }

        public override async Task<T> SendAsync<T>(string httpMethod, string uri, object body, 
            IHttpRequestOptions options)
        {
            var response = await GetResponseAsync(httpMethod, uri, body, options);
            // A null response yields default(T), for example null for a reference type.
            if (response != null) return await response.GetContentAsync<T>();
            return default(T);
        }

        protected override async Task<HttpResponseMessage> GetResponseAsync(string httpMethod, 
            string uri, object body, IHttpRequestOptions options)
        {
            HttpResponseMessage response = null;
            // Options must exist so the Authorization header can be set on them.
            if (options == null) options = new Models.HttpRequestOptions();

            // Without both tokens no request is sent here, and response stays null so the recovery
            // branch below runs.
            if (_authenticationToken != null && _refreshToken != null)
            {
                options.SetHeader(AUTHORIZATION_HEADER, TOKEN_TYPE + " " + _authenticationToken);

                response = await base.GetResponseAsync(httpMethod, uri, body, options);
            }

            if (response == null || response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // After a successful refresh, the recursive call re-enters with the new tokens and
                // adds the header again.
                if (await TryRefreshTokenAsync())
                {
                    response = await GetResponseAsync(httpMethod, uri, body, options);
                }
                else
                {
                    // A new login starts only when none is pending; otherwise this caller joins
                    // the running one.
                    if (TryGetAuthenticationTokenTask == null || TryGetAuthenticationTokenTask.IsCompleted)
                    {
                        TryGetAuthenticationTokenTask = TryGetAuthenticationTokenAsync();
                    }

                    // Every waiting caller retries only if the shared login produced a token.
                    if (await TryGetAuthenticationTokenTask)
                    {
                        response = await GetResponseAsync(httpMethod, uri, body, options);
                    }
                }
            }

            return response;
        }

        private async Task<bool> TryGetAuthenticationTokenAsync()
        {
            // Clearing both tokens makes the loop below wait for a fresh token, and makes
            // TryRefreshTokenAsync return false while the login runs.
            _authenticationToken = null;
            _refreshToken = null;
            // Subscribing before invoking the action means a code raised during that call is still
            // handled.
            _authorisationCodeCallback.AuthorisationCodeReturnedEvent += GetAuthenticationToken;
            // For an authority A, the URI is "A/login?client_id=<id>&redirect_uri=<redirect>".
            _getAuthorisationCode($"{_authenticationAuthority}/login?client_id={_clientId}&redirect_uri={_redirectUri}");
            var timeout = TOKEN_CHECK_TIMEOUT;
            // The token is set asynchronously by the exchange started in GetAuthenticationToken;
            // this loop only observes the field.
            while (_authenticationToken == null && timeout > 0)
            {
                await Task.Delay(TOKEN_CHECK_DELAY);
                timeout -= TOKEN_CHECK_DELAY;
            }
            // Success only when a token arrived before the timeout ran out.
            return _authenticationToken != null;
        }

        public void GetAuthenticationToken(object sender, string authorisationCode)
        {
            // Unsubscribing first means each login handles only one code.
            _authorisationCodeCallback.AuthorisationCodeReturnedEvent -= GetAuthenticationToken;
            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("code", authorisationCode),
                new KeyValuePair<string, string>("client_id", _clientId),
                new KeyValuePair<string, string>("grant_type", GRANT_TYPE),
                new KeyValuePair<string, string>("redirect_uri", _redirectUri),
            });
            // The result is not awaited here; the polling loop notices success when
            // _authenticationToken becomes non-null.
            TryGetTokenAsync(content);
        }

        public async Task<bool> TryRefreshTokenAsync()
        {
            // Returns false only when both tokens are null; if either is present, a refresh is
            // attempted.
            if (_authenticationToken == null && _refreshToken == null)
            {
                return false;
            }

            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("access_token", _authenticationToken),
                new KeyValuePair<string, string>("refresh_token", _refreshToken),
                new KeyValuePair<string, string>("grant_type", GRANT_TYPE)
            });
            // Posts to the authority's "/token/refresh".
            return await TryGetTokenAsync(content, "/refresh");
        }

        private async Task<bool> TryGetTokenAsync(FormUrlEncodedContent content, string route = null)
        {
            // A null route concatenates as empty, giving "/token" for the code exchange.
            var request = new HttpRequestMessage()
                .UseUri(_authenticationAuthority + "/token" + route)
                .UseHttpMethod("POST");
            request.Content = content;
            // Sent through the raw client rather than GetResponseAsync, so token calls never
            // trigger the authentication logic themselves.
            HttpResponseMessage response = await _httpClient.SendAsync(request);

            // Any non-success status counts as failure; only a success body is read as a token.
            if (!response.IsSuccessStatusCode)
            {
                return false;
            }

            var token = await response.GetContentAsync<TokenResponse>();
            _authenticationToken = token.AuthenticationToken;
            _refreshToken = token.RefreshToken;
            return true;
        }
    }
}
