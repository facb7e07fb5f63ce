namespace Cydaria.Cobalt.Utilities.Http
{
    using Cydaria.Cobalt.Utilities.Http.Models;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Service for performing a http request
    /// </summary>
    public interface IHttpService
    {
        /// <summary>
        /// Perform an HTTP GET request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the <see cref="HttpResponseMessage"/> response.</returns>
        Task GetAsync(string uri, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an HTTP GET request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the response object <typeparamref name="T"/>.</returns>
        Task<T> GetAsync<T>(string uri, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an HTTP PUT request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the <see cref="HttpResponseMessage"/> response.</returns>
        Task PutAsync(string uri, object body = null, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an HTTP PUT request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the response object <typeparamref name="T"/>.</returns>
        Task<T> PutAsync<T>(string uri, object body = null, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an HTTP PATCH request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the <see cref="HttpResponseMessage"/> response.</returns>
        Task PatchAsync(string uri, object body = null, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an HTTP PATCH request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the response object <typeparamref name="T"/>.</returns>
        Task<T> PatchAsync<T>(string uri, object body = null, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an HTTP POST request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the <see cref="HttpResponseMessage"/> response.</returns>
        Task PostAsync(string uri, object body = null, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an HTTP POST request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the response object <typeparamref name="T"/>.</returns>
        Task<T> PostAsync<T>(string uri, object body = null, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an HTTP DELETE request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the <see cref="HttpResponseMessage"/> response.</returns>
        Task DeleteAsync(string uri, object body = null, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an HTTP DELETE request.
        /// </summary>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the response object <typeparamref name="T"/>.</returns>
        Task<T> DeleteAsync<T>(string uri, object body = null, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an custom HTTP request.
        /// </summary>
        /// <param name="httpMethod">The method for performing the HTTP request.</param>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the <see cref="HttpResponseMessage"/> response.</returns>
        Task SendAsync(string httpMethod, string uri, object body = null, IHttpRequestOptions options = null);

        /// <summary>
        /// Perform an custom HTTP request.
        /// </summary>
        /// <param name="httpMethod">The method for performing the HTTP request.</param>
        /// <param name="uri">The address being requested.</param>
        /// <param name="body">The body object that will be serialised and added to the request.</param>
        /// <param name="options">The options that include parameters and headers that will be appended to the request.</param>
        /// <returns>The <see cref="Task"/> which contains the response object <typeparamref name="T"/>.</returns>
        Task<T> SendAsync<T>(string httpMethod, string uri, object body = null, IHttpRequestOptions options = null);
    }
}
