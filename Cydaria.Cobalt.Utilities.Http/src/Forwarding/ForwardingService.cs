/*
 * Relays an incoming ASP.NET Core request to another URI and returns the upstream response as an
 * action result. The method, headers and query string are always copied onto the outgoing request.
 * The body and its content headers are copied only when the request carries a body. The response
 * is wrapped unread, and HttpResponseResult copies it to the client when the result is executed.
 */
using Cydaria.Cobalt.Utilities.Http.Extensions;
using Cydaria.Cobalt.Utilities.Http.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.Utilities.Http.Forwarding
{
    public class ForwardingService : IForwardingService
    {
        private readonly HttpClient _httpClient;

        public ForwardingService(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<IActionResult> ForwardRequestAsync(string uri, HttpRequest httpRequest)
        {
            HttpRequestMessage request = new HttpRequestMessage()
                .UseUri(uri)
                .UseHttpMethod(httpRequest.Method)
                .AddHeaders(httpRequest.Headers);

            // The query string is appended only when the incoming request has one.
            if (httpRequest.QueryString.HasValue) request = request.AddQueryString(httpRequest.QueryString.Value);

            // A null ContentLength with a Transfer-Encoding header (e.g. chunked upload) still
            // carries a body, so it is forwarded too.
            if (httpRequest.ContentLength > 0
                || (httpRequest.ContentLength == null && httpRequest.Headers.ContainsKey("Transfer-Encoding")))
            {
                // The incoming body stream is passed on, together with its declared type and
                // length.
                request = request
                    .AddContent(httpRequest.Body)
                    .UseContentType(httpRequest.ContentType)
                    .UseContentLength(httpRequest.ContentLength);
            }

            HttpResponseMessage response = await _httpClient.SendAsync(request);
            // The response is not read here; it is copied when MVC executes the result.
            return new HttpResponseResult(response);
        }
    }
}
