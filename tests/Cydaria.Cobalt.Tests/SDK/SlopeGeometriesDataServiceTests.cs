/*
 * These tests check what SlopeGeometriesDataService sends over HTTP. A RecordingHandler answers
 * each request with 200 OK and keeps the request and its body for the assertions.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.Tests.Utilities;
using Cydaria.Cobalt.Utilities.Http;
using Xunit;

namespace Cydaria.Cobalt.Tests.SDK
{
    public class SlopeGeometriesDataServiceTests
    {
        [Fact]
        public async Task ArchivingASlopeGeometrySendsItsReasonAndNotes()
        {
            // The handler answers every request with an empty 200, so only the outgoing request is
            // under test.
            var handler = new RecordingHandler((request, body) => new HttpResponseMessage(HttpStatusCode.OK));
            var service = new SlopeGeometriesDataService("http://127.0.0.1/api", new HttpService(new HttpClient(handler)));
            var slopeGeometryId = Guid.NewGuid();
            var reason = Guid.NewGuid();

            // The reason is a fresh Guid, so finding its text in the body shows it was sent.
            await service.ArchiveSlopeGeometryAsync(slopeGeometryId, reason, "Regraded in 2024");

            var (request, body) = handler.Requests.Single();
            // Only the path is compared, so the host and port of the base address do not matter;
            // the base's /api prefix must be kept in front of the route.
            Assert.Equal($"/api/geotechnical/slopegeometries/{slopeGeometryId}/archive", request.RequestUri.AbsolutePath);
            Assert.Contains(reason.ToString(), body);
            Assert.Contains("Regraded in 2024", body);
        }
    }
}
