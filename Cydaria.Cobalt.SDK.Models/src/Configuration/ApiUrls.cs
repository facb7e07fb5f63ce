/*
 * Plain settable holder for three URL strings, with no defaults or validation, so any unset value
 * stays null.
 */
namespace Cydaria.Cobalt.SDK.Models.Configuration
{
    public class ApiUrls
    {
        public string GatewayUrl { get; set; }

        public string AuthUrl { get; set; }

        public string RedirectUrl { get; set; }
    }
}
