/*
 * Declares the document operations that callers depend on instead of the concrete HTTP-backed
 * implementation.
 */
using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Documents;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Files
{
    public interface IDocumentsDataService
    {
        /// <summary>
        /// Passing no parameters lists everything; parameters select a filtered query instead.
        /// </summary>
        Task<PagedResult<Document>> GetDocumentsAsync(QueryDocumentsParameters parameters = null);
        Task<Document> GetDocumentAsync(Guid id);
        Task<Document> CreateDocumentAsync(Document document);
        Task<Document> UpdateDocumentAsync(Guid id, JsonPatchDocument<Document> patchDoc);
        Task DeleteDocumentAsync(Guid id);
        Task<DocumentsFilterResult> GetDocumentsFiltersAsync(GetDocumentsFiltersParameters parameters);
    }
}
