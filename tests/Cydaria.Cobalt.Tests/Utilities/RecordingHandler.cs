using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.Tests.Utilities
{
    /// <summary>
    /// The server side of a test: answers each request with the function the test gives and keeps
    /// what was sent.
    /// </summary>
    public class RecordingHandler : HttpMessageHandler
    {
        private readonly Func<HttpRequestMessage, string, HttpResponseMessage> _answer;

        public List<(HttpRequestMessage Request, string Body)> Requests { get; } = new List<(HttpRequestMessage, string)>();

        public RecordingHandler(Func<HttpRequestMessage, string, HttpResponseMessage> answer)
        {
            _answer = answer;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content == null ? null : await request.Content.ReadAsStringAsync();
            Requests.Add((request, body));
            return _answer(request, body);
        }
    }
}
