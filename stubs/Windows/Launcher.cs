// Stand-in for the UWP Windows.System.Launcher, acting as the browser: it requests the URI without
// following redirects on its own, follows http(s) redirects as a browser does, and hands a URI of
// another scheme (the app's own protocol) to Application.Current as a protocol activation.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.UI.Xaml;

namespace Windows.System
{
    public static class Launcher
    {
        private static readonly HttpClient Browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        public static async Task<bool> LaunchUriAsync(Uri uri)
        {
            try
            {
                for (var hops = 0; hops < 20 && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps); hops++)
                {
                    using var response = await Browser.GetAsync(uri);
                    var location = response.Headers.Location;
                    if ((int)response.StatusCode < 300 || (int)response.StatusCode >= 400 || location == null)
                    {
                        Console.WriteLine($"Browser: {uri} answered {(int)response.StatusCode} {response.ReasonPhrase}");
                        return true;
                    }
                    uri = location.IsAbsoluteUri ? location : new Uri(uri, location);
                }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                    Application.Current.ActivateProtocol(uri);
            }
            catch (HttpRequestException e)
            {
                // The browser shows the error page; the launch itself succeeded.
                Console.WriteLine($"Browser: {uri} failed: {e.Message}");
            }
            return true;
        }
    }
}
