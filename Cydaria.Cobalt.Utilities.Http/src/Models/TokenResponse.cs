/*
 * Maps a token endpoint's JSON fields onto properties by their snake_case names.
 */
using Newtonsoft.Json;

namespace Cydaria.Cobalt.Utilities.Http.Models
{
    public class TokenResponse
    {
        /// <summary>
        /// Read into the access token that later fills the bearer header.
        /// </summary>
        [JsonProperty(PropertyName = "access_token")]
        public string AuthenticationToken { get; set; }
        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }
        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }
        /// <summary>
        /// Kept for the next refresh request.
        /// </summary>
        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }
    }
}
