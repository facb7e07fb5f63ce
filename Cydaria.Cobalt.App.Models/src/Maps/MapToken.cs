/*
 * Holds a map access token string, an SSL flag and a decimal expiry value.
 */
namespace Cydaria.Cobalt.App.Models.Maps
{
    public class MapToken
    {
        public string Token { get; set; }
        public bool Ssl { get; set; }
        public decimal Expires { get; set; }
    }
}
