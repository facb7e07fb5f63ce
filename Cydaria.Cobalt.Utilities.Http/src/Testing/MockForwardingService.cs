/*
 * Test double for forwarding that returns whatever the replaceable delegate produces instead of
 * sending anything.
 */
using Cydaria.Cobalt.Utilities.Http.Forwarding;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.Utilities.Http.Testing
{
    public class MockForwardingService : IForwardingService
    {
        /// <summary>
        /// Defaults to 200 OK; tests assign their own delegate to inspect the URI and request or
        /// vary the result.
        /// </summary>
        public Func<string, HttpRequest, IActionResult> ForwardRequestAsyncFunc { get; set; }
            = (string uri, HttpRequest request) => new OkResult();

        public Task<IActionResult> ForwardRequestAsync(string uri, HttpRequest httpRequest)
        {
            // The delegate runs synchronously and its result is wrapped in a completed task.
            return Task.FromResult(ForwardRequestAsyncFunc(uri, httpRequest));
        }
    }
}
