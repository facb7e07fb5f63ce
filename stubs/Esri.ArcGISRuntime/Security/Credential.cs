// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): the
// credential a map service request carries. It only holds the token the app got itself.
namespace Esri.ArcGISRuntime.Security
{
    public abstract class Credential
    {
    }

    public sealed class OAuthTokenCredential : Credential
    {
        public string Token { get; set; }
    }
}
