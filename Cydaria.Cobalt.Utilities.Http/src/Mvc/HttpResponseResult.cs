/*
 * Copies an HttpResponseMessage into the ASP.NET Core response when MVC executes it. Headers are
 * copied first, then CreateResultAsync picks a result that writes either the body or only the
 * status code.
 */
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.Utilities.Http.Mvc
{
    public class HttpResponseResult : IActionResult
    {
        private readonly HttpResponseMessage _response;

        public HttpResponseResult(HttpResponseMessage response)
        {
            _response = response;
        }

        public async Task ExecuteResultAsync(ActionContext context)
        {
            // A lone "chunked" transfer encoding is removed so it is not copied into the outgoing
            // headers.
            if (_response.Headers.TransferEncodingChunked == true && _response.Headers.TransferEncoding.Count == 1)
            {
                _response.Headers.TransferEncoding.Clear();
            }

            // Both message and content headers are copied, for example Content-Type.
            foreach (var header in _response.Headers.Concat(_response.Content.Headers))
            {
                // Headers already set on the outgoing response are kept and never overwritten.
                if (!context.HttpContext.Response.Headers.ContainsKey(header.Key))
                {
                    context.HttpContext.Response.Headers.Add(header.Key, header.Value.ToArray());
                }
            }

            // Headers are added before the body result runs, which writes the status and content.
            IActionResult result = await CreateResultAsync(_response);
            await result.ExecuteResultAsync(context);
        }

        public static async Task<IActionResult> CreateResultAsync(HttpResponseMessage response)
        {
            var statusCode = (int) response.StatusCode;
            // A missing ContentLength (chunked or streamed) still has its body copied.
            if (response.Content.Headers.ContentLength != 0)
            {
                // The upstream content stream becomes the result value, keeping the upstream
                // status code.
                var objectResult = new ObjectResult(await response.Content.ReadAsStreamAsync())
                {
                    StatusCode = statusCode
                };
                // The upstream ContentType is carried over when one is present.
                var contentType = response.Content.Headers.ContentType?.MediaType;
                if (contentType != null)
                {
                    objectResult.ContentTypes.Add(contentType);
                }
                return objectResult;
            }
            // With a zero-length body only the status code is returned.
            return new StatusCodeResult(statusCode);
        }
    }
}
