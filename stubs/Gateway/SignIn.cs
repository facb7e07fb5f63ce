// Stand-in for the sign-in service (ApiUrls.AuthUrl = gateway address + /auth): /login approves at once
// and redirects to redirect_uri with a one-time code, /token exchanges that code for an access and a
// refresh token, /token/refresh swaps a known refresh token for new ones. Tokens live in memory.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Gateway
{
    public class SignIn
    {
        public const string PATH = "/auth";
        private const int EXPIRES_IN = 3600;

        private readonly Dictionary<string, (string ClientId, string RedirectUri)> _codes = new();
        private readonly Dictionary<string, DateTime> _accessTokens = new();
        private readonly HashSet<string> _refreshTokens = new();

        public bool IsIssued(string accessToken)
        {
            lock (this)
            {
                return _accessTokens.TryGetValue(accessToken, out var expires) && expires > DateTime.UtcNow;
            }
        }

        public void Map(WebApplication app)
        {
            app.MapGet(PATH + "/login", (HttpRequest request) =>
            {
                string clientId = request.Query["client_id"], redirectUri = request.Query["redirect_uri"];
                if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(redirectUri))
                {
                    return Program.Error(StatusCodes.Status400BadRequest, "client_id and redirect_uri are required");
                }
                var code = NewSecret();
                lock (this)
                {
                    // A code stays valid until it is exchanged and has no expiry, unlike an OAuth
                    // 2.0 server, whose authorisation codes expire shortly after they are issued.
                    _codes[code] = (clientId, redirectUri);
                }
                return Results.Redirect(redirectUri + (redirectUri.Contains('?') ? "&" : "?") + "code=" + code);
            });

            app.MapPost(PATH + "/token", async (HttpRequest request) =>
            {
                var form = await Form(request);
                lock (this)
                {
                    if (form["grant_type"] != "authorization_code")
                    {
                        return Program.Error(StatusCodes.Status400BadRequest, "grant_type must be authorization_code");
                    }
                    if (!_codes.Remove(form["code"].ToString(), out var issued) || issued.ClientId != form["client_id"] || issued.RedirectUri != form["redirect_uri"])
                    {
                        return Program.Error(StatusCodes.Status401Unauthorized, "Unknown or used authorisation code");
                    }
                    return Program.Json(Issue());
                }
            });

            app.MapPost(PATH + "/token/refresh", async (HttpRequest request) =>
            {
                var form = await Form(request);
                lock (this)
                {
                    return _refreshTokens.Remove(form["refresh_token"].ToString())
                        ? Program.Json(Issue())
                        : Program.Error(StatusCodes.Status401Unauthorized, "Unknown refresh token");
                }
            });
        }

        private static async Task<IFormCollection> Form(HttpRequest request)
            => request.HasFormContentType
                ? await request.ReadFormAsync()
                : throw new ApiException(StatusCodes.Status400BadRequest, "Expected a form-encoded body");

        private object Issue()
        {
            string accessToken = NewSecret(), refreshToken = NewSecret();
            _accessTokens[accessToken] = DateTime.UtcNow.AddSeconds(EXPIRES_IN);
            _refreshTokens.Add(refreshToken);
            return new { access_token = accessToken, token_type = "Bearer", expires_in = EXPIRES_IN, refresh_token = refreshToken };
        }

        private static string NewSecret() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();
    }
}
