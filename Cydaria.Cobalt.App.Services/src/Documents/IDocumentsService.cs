/*
 * Contract for package-scoped documents attached to entities. Documents are downloaded by entity
 * ids, read per entity Guid and EntityType as lists, dictionaries or counts, and changed through
 * single add, update and delete plus a bulk add.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Documents;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Documents
{
    public interface IDocumentsService
    {
        Task DownloadAndPersistDocumentsAsync(IEnumerable<Guid> entityIds);
        Task DownloadAndUpdateDocumentsAsync(IEnumerable<Guid> entityIds);
        Task<IEnumerable<DocumentExtended>> GetDocumentsAsync(Guid entityId, EntityType entityType);
        /// <summary>
        /// Unlike the list and count lookups, the dictionary form also takes the entity's visible
        /// int id.
        /// </summary>
        Task<IDictionary<DocumentSummary, DocumentExtended>> GetDocumentsDictionaryAsync(Guid entityId, int visibileId, EntityType entityType);
        Task<int> GetDocumentsCountAsync(Guid entityId, EntityType entityType);
        Task<DocumentExtended> GetDocumentAsync(Guid documentId);
        Task AddDocumentAsync(DocumentExtended document);
        Task AddDocumentsAsync(IEnumerable<DocumentExtended> documents);
        Task UpdateDocumentAsync(DocumentExtended document);
        Task DeleteDocumentAsync(DocumentExtended document);
    }
}
