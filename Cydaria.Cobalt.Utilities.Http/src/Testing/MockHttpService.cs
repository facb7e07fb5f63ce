/*
 * Test double for the HTTP service that sends nothing. Every verb method maps to one of the two
 * SendAsync overloads with its method name. Those overloads call settable delegates, so tests can
 * record the method, URI, body and options, or supply a response. Untyped calls go to
 * SendAsyncFunc, and typed calls go to SendAsyncFuncT.
 */
using Cydaria.Cobalt.Utilities.Http.Models;
using System;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.Utilities.Http.Testing
{
    public class MockHttpService : IHttpService
    {
        /// <summary>
        /// Defaults to doing nothing, so untyped calls succeed unless a test replaces it.
        /// </summary>
        public Action<string, string, object, IHttpRequestOptions> SendAsyncFunc { get; set; }
            = (string method, string uri, object body, IHttpRequestOptions options) => {};

        /// <summary>
        /// Defaults to returning null for every typed call.
        /// </summary>
        public Func<string, string, object, IHttpRequestOptions, object> SendAsyncFuncT { get; set; } 
            = (string method, string uri, object body, IHttpRequestOptions options) => null;

        public Task GetAsync(string uri, IHttpRequestOptions options)
        {
            // Passes null as the body, matching HttpService.GetAsync.
            return SendAsync("GET", uri, null, options);
        }

        public Task<T> GetAsync<T>(string uri, IHttpRequestOptions options)
        {
            return SendAsync<T>("GET", uri, null, options);
        }

        public Task PutAsync(string uri, object body, IHttpRequestOptions options)
        {
            return SendAsync("PUT", uri, body, options);
        }

        public Task<T> PutAsync<T>(string uri, object body, IHttpRequestOptions options)
        {
            return SendAsync<T>("PUT", uri, body, options);
        }

        public Task PatchAsync(string uri, object body, IHttpRequestOptions options)
        {
            return SendAsync("PATCH", uri, body, options);
        }

        public Task<T> PatchAsync<T>(string uri, object body, IHttpRequestOptions options)
        {
            return SendAsync<T>("PATCH", uri, body, options);
        }

        public Task PostAsync(string uri, object body, IHttpRequestOptions options)
        {
            return SendAsync("POST", uri, body, options);
        }

        public Task<T> PostAsync<T>(string uri, object body, IHttpRequestOptions options)
        {
            return SendAsync<T>("POST", uri, body, options);
        }

        public Task DeleteAsync(string uri, object body, IHttpRequestOptions options)
        {
            return SendAsync("DELETE", uri, body, options);
        }

        public Task<T> DeleteAsync<T>(string uri, object body, IHttpRequestOptions options)
        {
            return SendAsync<T>("DELETE", uri, body, options);
        }

        public Task SendAsync(string httpMethod, string uri, object body = null, IHttpRequestOptions options = null)
        {
            // The delegate runs before a task exists, so an exception it throws reaches the caller
            // directly instead of faulting the returned task.
            SendAsyncFunc(httpMethod, uri, body, options);
            return Task.CompletedTask;
        }

        public Task<T> SendAsync<T>(string httpMethod, string uri, object body = null, IHttpRequestOptions options = null)
        {
            // The object is cast to T. With the default null, a value-type T makes the cast throw,
            // so tests needing one must set SendAsyncFuncT.
            return Task.FromResult((T) SendAsyncFuncT(httpMethod, uri, body, options));
        }
    }
}
