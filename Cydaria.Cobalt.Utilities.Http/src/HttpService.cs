/*
 * Sends HTTP requests and reads their responses as typed content through an injected HttpClient.
 * Each verb method passes its method name to SendAsync. SendAsync calls GetResponseAsync, which
 * builds the request from the URI, body, headers and query parameters. SendAsync and
 * GetResponseAsync are virtual, so a subclass can change how responses are obtained while the verb
 * methods stay the same. The untyped sends run ValidateContentAsync on the response, and the typed
 * sends read it with GetContentAsync<T>.
 */
using Cydaria.Cobalt.Utilities.Http.Extensions;
using Cydaria.Cobalt.Utilities.Http.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.Utilities.Http
{
    public class HttpService : IHttpService
    {
        /// <summary>
        /// Protected so subclasses can send requests that bypass GetResponseAsync.
        /// </summary>
        protected readonly HttpClient _httpClient;

        public HttpService(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task GetAsync(string uri, IHttpRequestOptions options)
        {
            // GET sends no body, so GetResponseAsync adds no content.
            await SendAsync("GET", uri, null, options);
        }

        public async Task<T> GetAsync<T>(string uri, IHttpRequestOptions options)
        {
            return await SendAsync<T>("GET", uri, null, options);
        }

        public async Task PutAsync(string uri, object body, IHttpRequestOptions options)
        {
            await SendAsync("PUT", uri, body, options);
        }

        public async Task<T> PutAsync<T>(string uri, object body, IHttpRequestOptions options)
        {
            return await SendAsync<T>("PUT", uri, body, options);
        }

        public async Task PatchAsync(string uri, object body, IHttpRequestOptions options)
        {
            await SendAsync("PATCH", uri, body, options);
        }

        public async Task<T> PatchAsync<T>(string uri, object body, IHttpRequestOptions options)
        {
            return await SendAsync<T>("PATCH", uri, body, options);
        }

        public async Task PostAsync(string uri, object body, IHttpRequestOptions options)
        {
            await SendAsync("POST", uri, body, options);
        }

        public async Task<T> PostAsync<T>(string uri, object body, IHttpRequestOptions options)
        {
            return await SendAsync<T>("POST", uri, body, options);
        }

        public async Task DeleteAsync(string uri, object body, IHttpRequestOptions options)
        {
            await SendAsync("DELETE", uri, body, options);
        }

        public async Task<T> DeleteAsync<T>(string uri, object body, IHttpRequestOptions options)
        {
            return await SendAsync<T>("DELETE", uri, body, options);
        }

        /// <summary>
        /// Discards the content after passing the response to ValidateContentAsync.
        /// </summary>
        public virtual async Task SendAsync(string httpMethod, string uri, object body,
            IHttpRequestOptions options)
        {
            HttpResponseMessage response = await GetResponseAsync(httpMethod, uri, body, options);
            await response.ValidateContentAsync();
        }

        public virtual async Task<T> SendAsync<T>(string httpMethod, string uri, object body,
            IHttpRequestOptions options)
        {
            HttpResponseMessage response = await GetResponseAsync(httpMethod, uri, body, options);
            return await response.GetContentAsync<T>();
        }

        protected virtual async Task<HttpResponseMessage> GetResponseAsync(string httpMethod, string uri, object body,
            IHttpRequestOptions options)
        {
            // The order of steps is URI and method, then the optional body, then the optional
            // headers and query parameters.
            HttpRequestMessage request = new HttpRequestMessage()
                .UseUri(uri)
                .UseHttpMethod(httpMethod);

            // Null bodies add no content to the request.
            if (body != null)
            {
                request = request.AddContent(body);
            }

            // Null options add no headers and no query parameters.
            if (options != null)
            {
                request = request
                    .AddHeaders(options.Headers)
                    .AddQueryParameters(options.Parameters);
            }

            return await _httpClient.SendAsync(request);
        }
    }
}
