/*
 * These tests run HttpService and AuthenticatedHttpService against a RecordingHandler standing in
 * for the server. Each handler function decides the answer from the request's path, body or
 * Authorization header, and the recorded requests show what the client sent and in what order. The
 * tests cover JSON request and response bodies, query encoding, how error answers become
 * exceptions, the login with an authorisation code, and the token refresh on a 401.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Cydaria.Cobalt.Utilities.Errors;
using Cydaria.Cobalt.Utilities.Http;
using Cydaria.Cobalt.Utilities.Http.Models;
using Xunit;

namespace Cydaria.Cobalt.Tests.Utilities
{
    public class HttpServiceTests
    {
        /// <summary>
        /// A small body type whose Count makes the server's change to the answer visible.
        /// </summary>
        private class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Raises AuthorisationCodeReturnedEvent when a code is returned; AuthenticatedHttpService
        /// is given it to receive the login's code.
        /// </summary>
        private class CodeCallback : IAuthorisationCodeCallback
        {
            public event EventHandler<string> AuthorisationCodeReturnedEvent;

            public void OnAuthorisationCodeReturned(string authorisationCode) => AuthorisationCodeReturnedEvent?.Invoke(this, authorisationCode);
        }

        /// <summary>
        /// Builds a response with a UTF-8 application/json body and the given status.
        /// </summary>
        private static HttpResponseMessage Json(HttpStatusCode status, string json) =>
            new HttpResponseMessage(status) { Content = new StringContent(json, Encoding.UTF8, "application/json") };

        [Fact]
        public async Task PostSendsTheBodyAsJsonAndReadsTheTypedAnswer()
        {
            // The handler echoes the posted body back with Count changed from 1 to 2. An answer of
            // 2 therefore proves the response was read, not the request object returned.
            var handler = new RecordingHandler((request, body) => Json(HttpStatusCode.OK, body.Replace("\"Count\":1", "\"Count\":2")));
            IHttpService service = new HttpService(new HttpClient(handler));

            var answer = await service.PostAsync<Item>("http://127.0.0.1/items", new Item { Name = "Drain", Count = 1 });

            Assert.Equal("POST", handler.Requests.Single().Request.Method.Method);
            Assert.Contains("\"Name\":\"Drain\"", handler.Requests.Single().Body);
            Assert.Equal("application/json", handler.Requests.Single().Request.Content.Headers.ContentType.MediaType);
            // Name and Count are compared as one tuple.
            Assert.Equal(("Drain", 2), (answer.Name, answer.Count));
        }

        [Fact]
        public async Task AQueryParameterValueReachesTheServerWhole()
        {
            var handler = new RecordingHandler((request, body) => Json(HttpStatusCode.OK, "{}"));
            IHttpService service = new HttpService(new HttpClient(handler));
            var options = new Cydaria.Cobalt.Utilities.Http.Models.HttpRequestOptions();
            // The ampersand and hash would split the query or cut it short if they were sent
            // unencoded; ParseQueryString below decodes the value back.
            options.Parameters.Add("title", "Drains & culverts #2");

            await service.GetAsync<Item>("http://127.0.0.1/items", options);

            Assert.Equal("Drains & culverts #2", System.Web.HttpUtility.ParseQueryString(handler.Requests.Single().Request.RequestUri.Query)["title"]);
        }

        /// <summary>
        /// A JSON error body supplies both the message and the status code. An empty body falls
        /// back to the status name, NotFound, with code 404.
        /// </summary>
        [Theory]
        [InlineData("{\"Message\":\"Asset not found\",\"StatusCode\":404}", "Asset not found", 404)]
        [InlineData("", "NotFound", 404)]
        public async Task AnErrorAnswerBecomesAnExpectedException(string errorBody, string message, int statusCode)
        {
            IHttpService service = new HttpService(new HttpClient(new RecordingHandler((request, body) => Json(HttpStatusCode.NotFound, errorBody))));

            var exception = await Assert.ThrowsAsync<ExpectedException>(() => service.GetAsync<Item>("http://127.0.0.1/items/1"));

            Assert.Equal((message, statusCode), (exception.Message, exception.StatusCode));
        }

        [Fact]
        public async Task AnErrorAnswerThatIsNotJsonBecomesAnInternalServerError()
        {
            // A 502 answer with an HTML body cannot be read as an error object.
            IHttpService service = new HttpService(new HttpClient(new RecordingHandler((request, body) =>
                new HttpResponseMessage(HttpStatusCode.BadGateway) { Content = new StringContent("<html>bad gateway</html>", Encoding.UTF8, "text/html") })));

            // ThrowsAsync demands exactly Exception, so a derived type such as ExpectedException
            // would fail this test.
            var exception = await Assert.ThrowsAsync<Exception>(() => service.GetAsync("http://127.0.0.1/items"));

            Assert.Equal(HttpExceptions.InternalServerError, exception.Message);
        }

        [Fact]
        public async Task WithNoTokenTheLoginRunsAndTheCodeIsExchangedForABearerToken()
        {
            var callback = new CodeCallback();
            string loginUri = null;
            // The token path returns access-1. Any other request succeeds only when it carries the
            // bearer access-1, and otherwise gets 401.
            var handler = new RecordingHandler((request, body) =>
                request.RequestUri.AbsolutePath == "/auth/token"
                    ? Json(HttpStatusCode.OK, "{\"access_token\":\"access-1\",\"refresh_token\":\"refresh-1\",\"token_type\":\"Bearer\",\"expires_in\":3600}")
                    : request.Headers.Authorization?.Parameter == "access-1" ? Json(HttpStatusCode.OK, "{\"Name\":\"Slope\"}") : Json(HttpStatusCode.Unauthorized, ""));
            // The login delegate records the URI and returns code-1 through the callback at once,
            // standing in for the browser redirect.
            IHttpService service = new AuthenticatedHttpService(new HttpClient(handler), uri => { loginUri = uri; callback.OnAuthorisationCodeReturned("code-1"); },
                callback, "http://127.0.0.1/auth", "cobalt://auth", "tablet");

            var answer = await service.GetAsync<Item>("http://127.0.0.1/items/1");

            // The login URI is the auth base with /login, the client ID and the redirect URI in
            // its query.
            Assert.Equal("http://127.0.0.1/auth/login?client_id=tablet&redirect_uri=cobalt://auth", loginUri);
            var tokenRequest = handler.Requests.Single(r => r.Request.RequestUri.AbsolutePath == "/auth/token");
            Assert.Contains("code=code-1", tokenRequest.Body);
            Assert.Contains("grant_type=authorization_code", tokenRequest.Body);
            // The last request is the one that finally succeeded, so it must carry the new bearer
            // token.
            Assert.Equal("Bearer access-1", handler.Requests.Last().Request.Headers.Authorization.ToString());
            Assert.Equal("Slope", answer.Name);
        }

        [Fact]
        public async Task AnUnauthorisedAnswerRefreshesTheTokenAndRetries()
        {
            // Only the bearer access-2 is accepted, so the initial token must be refreshed before
            // any data comes back.
            var handler = new RecordingHandler((request, body) =>
                request.RequestUri.AbsolutePath == "/auth/token/refresh"
                    ? Json(HttpStatusCode.OK, "{\"access_token\":\"access-2\",\"refresh_token\":\"refresh-2\"}")
                    : request.Headers.Authorization?.Parameter == "access-2" ? Json(HttpStatusCode.OK, "{\"Name\":\"Gabion\"}") : Json(HttpStatusCode.Unauthorized, ""));
            // The client starts with the access token "expired" and refresh-1 as its refresh
            // token.
            IHttpService service = new AuthenticatedHttpService(new HttpClient(handler), "http://127.0.0.1/auth", "expired", "refresh-1");

            var answer = await service.GetAsync<Item>("http://127.0.0.1/items/1");

            // The exact order is one failed call, one refresh, then one retry, with no extra
            // attempts.
            Assert.Equal(new[] { "/items/1", "/auth/token/refresh", "/items/1" }, handler.Requests.Select(r => r.Request.RequestUri.AbsolutePath));
            // The second recorded request is the refresh, which must send the old refresh token.
            Assert.Contains("refresh_token=refresh-1", handler.Requests[1].Body);
            Assert.Equal("Gabion", answer.Name);
        }
    }
}
