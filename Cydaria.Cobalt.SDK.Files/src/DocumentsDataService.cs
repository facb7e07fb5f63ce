/*
 * Wraps the Files microservice's documents endpoints behind the API gateway. Each method builds a
 * URL from one base path fixed at construction and passes the call to the injected HTTP service,
 * returning whatever that service deserializes. The only state is that path and the service, so
 * calls need no particular order.
 */
using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Configuration;
using Cydaria.Cobalt.SDK.Models.Documents;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.Extensions.Options;

namespace Cydaria.Cobalt.SDK.Files
{
    public class DocumentsDataService : IDocumentsDataService
    {
        private readonly string _documents;
        private readonly IHttpService _httpService;

        public DocumentsDataService(IOptions<ApiUrls> apiUrls, IOptions<Microservices> microservices, IHttpService httpService)
        {
            // The base path is the gateway URL, the Files service segment and then documents; for
            // example, GatewayUrl G and Files files give G/files/documents.
            _documents = $"{apiUrls.Value.GatewayUrl}/{microservices.Value.Files}/documents";
            _httpService = httpService;
        }

        public async Task<PagedResult<Document>> GetDocumentsAsync(QueryDocumentsParameters parameters = null)
        {
            // With no parameters the whole listing is fetched by a GET on the base path with a
            // trailing slash; otherwise the parameters go as a POST body to the query sub-path.
            return parameters is null
                ? await _httpService.GetAsync<PagedResult<Document>>($"{_documents}/")
                : await _httpService.PostAsync<PagedResult<Document>>($"{_documents}/query", parameters);
        }

        public async Task<Document> GetDocumentAsync(Guid id)
        {
            return await _httpService.GetAsync<Document>($"{_documents}/{id}");
        }

        public async Task<Document> CreateDocumentAsync(Document document)
        {
            return await _httpService.PostAsync<Document>($"{_documents}", document);
        }

        public async Task<Document> UpdateDocumentAsync(Guid id, JsonPatchDocument<Document> patchDoc)
        {
            // The JSON Patch document is sent as the PATCH body for the document with this id.
            return await _httpService.PatchAsync<Document>($"{_documents}/{id}", patchDoc);
        }

        public async Task DeleteDocumentAsync(Guid id)
        {
            await _httpService.DeleteAsync($"{_documents}/{id}");
        }

        public async Task<DocumentsFilterResult> GetDocumentsFiltersAsync(GetDocumentsFiltersParameters parameters)
        {
            // Filter values are requested with a POST, carrying the parameters as the body.
            return await _httpService.PostAsync<DocumentsFilterResult>($"{_documents}/filters", parameters);
        }
    }
}
