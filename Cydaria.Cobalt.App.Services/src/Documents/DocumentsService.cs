/*
 * Downloads document records for groups of entity ids from a remote data service, stores them
 * through a shared persistence context, and then fetches each document's file through the files
 * service. It also reads stored documents back for an entity, adding those attached to the
 * entities beneath it, and turns them into display summaries keyed to the full records. Every read
 * and write goes through the one persistence service passed in, and disposing this object disposes
 * that service too. The download methods send at most 250 ids per remote query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Files;
using Cydaria.Cobalt.SDK.Models.Documents;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;

namespace Cydaria.Cobalt.App.Services.Documents
{
    /// <summary>
    /// Scoped to one package: the package id passed in is only used to tag log messages.
    /// </summary>
    public class DocumentsService
        : IDocumentsService, IDisposable
    {
        private readonly IDocumentsDataService _documentsDataService;
        private readonly IFilesService _filesService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;

        private readonly Guid _packageId;

        /// <summary>
        /// Upper bound on how many entity ids go into one remote documents query.
        /// </summary>
        private const int BATCH_SIZE = 250;

        public DocumentsService(
            IDocumentsDataService documentsDataService, 
            IFilesService filesService,
            PackagePersistenceService persistenceService,
            IMvxLog log,
            Guid packageId)
        {
            this._documentsDataService = documentsDataService;
            this._filesService = filesService;
            this._persistenceService = persistenceService;
            this._log = log;

            this._packageId = packageId;
        }

        /// <summary>
        /// Collects ids into a batch and sends it when it reaches BATCH_SIZE or when the last id
        /// has been added. For 600 ids the queries carry 250, 250 and 100 ids, and the last one
        /// fires because totalCounter equals the count. An empty sequence sends no query.
        /// </summary>
        public async Task DownloadAndPersistDocumentsAsync(IEnumerable<Guid> entityIds)
        {
            try
            {
                var batchCounter = 0;
                var totalCounter = 0;
                var batchEntityIds = new List<Guid>();

                foreach (var entityId in entityIds)
                {
                    batchEntityIds.Add(entityId);

                    batchCounter += 1;
                    totalCounter += 1;

                    if (batchCounter == BATCH_SIZE || totalCounter == entityIds.Count())
                    {
                        var documentsParameters = new QueryDocumentsParameters { EntityIds = batchEntityIds };
                        var documentsResult = await this._documentsDataService.GetDocumentsAsync(documentsParameters);
                        var documentsEnumerable = documentsResult.Results;

                        if ((documentsEnumerable != null) && (documentsEnumerable.Any()))
                        {
                            // Records are saved before their files are fetched, so if the save
                            // throws, no files are downloaded for that batch.
                            await this.AddDocumentsAsync(documentsEnumerable.Select(d => new DocumentExtended(d)));
                            // File.Value throws if a document has no file id, and that exception
                            // reaches the catch below like any other.
                            await this._filesService.DownloadAndPersistFilesAsync(documentsEnumerable.Select(d => d.File.Value));
                        }

                        batchCounter = 0;
                        batchEntityIds = new List<Guid>();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so callers see the failure. In contrast,
                // the update variant below only logs it.
                this._log.Error(ex, $"Package ID: {this._packageId.ToString()}. Failed to download documents: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Uses the same batching as the persist method, but handles each document on its own: it
        /// inserts or updates the record, then downloads that document's file. AddDocumentAsync and
        /// UpdateDocumentAsync save and log their own errors, so one failed record does not stop
        /// the rest. Errors from the query or the file download are logged here and not rethrown.
        /// </summary>
        public async Task DownloadAndUpdateDocumentsAsync(IEnumerable<Guid> entityIds)
        {
            try
            {
                var batchCounter = 0;
                var totalCounter = 0;
                var batchEntityIds = new List<Guid>();

                foreach (var entityId in entityIds)
                {
                    batchEntityIds.Add(entityId);

                    batchCounter += 1;
                    totalCounter += 1;

                    if (batchCounter == BATCH_SIZE || totalCounter == entityIds.Count())
                    {
                        var documentsParameters = new QueryDocumentsParameters { EntityIds = batchEntityIds };
                        var documentsResult = await this._documentsDataService.GetDocumentsAsync(documentsParameters);
                        var documentsEnumerable = documentsResult.Results;

                        if ((documentsEnumerable != null) && (documentsEnumerable.Any()))
                        {
                            var extendedDocuments = documentsEnumerable.Select(d => new DocumentExtended(d));

                            foreach (var document in extendedDocuments)
                            {
                                // Queries the store for each document by id to choose between
                                // insert and update.
                                if ((await this._persistenceService.Documents.Where(x => x.Id == document.Id).CountAsync()) == 0)
                                {
                                    await this.AddDocumentAsync(document);
                                }
                                else
                                {
                                    await this.UpdateDocumentAsync(document);
                                }

                                // Each file is downloaded right after its own record is written,
                                // one call per document.
                                await this._filesService.DownloadAndPersistFilesAsync(new List<Guid> { document.File.Value });
                            }
                        }

                        batchCounter = 0;
                        batchEntityIds = new List<Guid>();
                    }
                }
            }
            catch (Exception ex)
            {
                this._log.Error(ex, $"Package ID: {this._packageId.ToString()}. Failed to download documents: {ex.Message}");
            }
        }

        /// <summary>
        /// Starts from the documents attached directly to entityId, then adds documents attached to
        /// child entities, depending on entityType. Assets gather from their inventory items,
        /// condition items, inventory sets, condition sets and slope geometries. Inventory items,
        /// inventory sets and condition sets gather from their direct children. Other types return
        /// only the direct documents.
        /// </summary>
        public async Task<IEnumerable<DocumentExtended>> GetDocumentsAsync(Guid entityId, EntityType entityType)
        {
            var documents = await this._persistenceService.Documents
                .Where(x => x.Entity.Value == entityId)
                .ToListAsync();

            switch (entityType)
            {
                case EntityType.Asset:
                    
                    var inventoryItems = await this._persistenceService.InventoryItems
                        .Where(x => x.GeotechnicalAsset == entityId)
                        .ToListAsync();

                    var conditionItems = await this._persistenceService.ConditionItems
                        .Where(x => x.GeotechnicalAsset.Value == entityId)
                        .ToListAsync();

                    // This join is only a query here, with no await, so it runs synchronously when
                    // AsEnumerable is enumerated below. It selects condition items whose
                    // InventoryItem belongs to the asset.
                    var linkedConditionItems = this._persistenceService.ConditionItems
                        .Join(
                            this._persistenceService.InventoryItems.Where(i => i.GeotechnicalAsset == entityId),
                            c => c.InventoryItem,
                            i => i.Id,
                            (c, i) => c);

                    // A condition item linked both directly to the asset and through one of its
                    // inventory items is already in the list, so it is not added again.
                    conditionItems.AddRange(linkedConditionItems.AsEnumerable().Where(c => c.GeotechnicalAsset != entityId));

                    var inventorySets = await this._persistenceService.InventorySets
                        .Where(x => x.GeotechnicalAsset == entityId)
                        .ToListAsync();

                    var conditionSets = await this._persistenceService.ConditionSets
                        .Where(x => x.GeotechnicalAsset == entityId)
                        .ToListAsync();

                    var slopeGeometries = await this._persistenceService.SlopeGeometries
                        .Where(x => x.GeotechnicalAsset == entityId)
                        .ToListAsync(); 

                    // Each child entity costs one documents query, so an asset with many children
                    // makes many round trips.
                    foreach (var inventoryItem in inventoryItems)
                    {
                        documents.AddRange(await this._persistenceService.Documents.Where(x => x.Entity.Value == inventoryItem.Id).ToListAsync());
                    }

                    foreach (var conditionItem in conditionItems)
                    {
                        documents.AddRange(await this._persistenceService.Documents.Where(x => x.Entity.Value == conditionItem.Id).ToListAsync());
                    }

                    foreach (var inventorySet in inventorySets)
                    {
                        documents.AddRange(await this._persistenceService.Documents.Where(x => x.Entity.Value == inventorySet.Id).ToListAsync());
                    }

                    foreach (var conditionSet in conditionSets)
                    {
                        documents.AddRange(await this._persistenceService.Documents.Where(x => x.Entity.Value == conditionSet.Id).ToListAsync());
                    }

                    foreach (var slopeGeometry in slopeGeometries)
                    {
                        documents.AddRange(await this._persistenceService.Documents.Where(x => x.Entity.Value == slopeGeometry.Id).ToListAsync());
                    }

                    return documents;

                // Only condition items that point at this inventory item are searched. Documents
                // of the inventory item itself come from the direct query at the top.
                case EntityType.InventoryItem:

                    var inventoryItemConditionItems = await this._persistenceService.ConditionItems
                        .Where(x => x.InventoryItem == entityId)
                        .ToListAsync();

                    foreach (var item in inventoryItemConditionItems)
                    {
                        documents.AddRange(await this._persistenceService.Documents.Where(x => x.Entity.Value == item.Id).ToListAsync());
                    }

                    return documents;

                // Covers inventory items whose InventorySet is this set. Condition items under
                // those items are not searched.
                case EntityType.InventorySet:

                    var items = await this._persistenceService.InventoryItems
                        .Where(x => x.InventorySet == entityId)
                        .ToListAsync();

                    foreach (var item in items)
                    {
                        documents.AddRange(await this._persistenceService.Documents.Where(x => x.Entity.Value == item.Id).ToListAsync());
                    }

                    return documents;

                case EntityType.ConditionSet:

                    var setConditionItems = await this._persistenceService.ConditionItems
                        .Where(x => x.ConditionSet == entityId)
                        .ToListAsync();

                    foreach (var item in setConditionItems)
                    {
                        documents.AddRange(await this._persistenceService.Documents.Where(x => x.Entity.Value == item.Id).ToListAsync());
                    }

                    return documents;

                // These types have no children searched here, so only the documents attached
                // directly to the entity are returned.
                case EntityType.ConditionItem:
                case EntityType.SlopeGeometry:
                case EntityType.Package:

                    return documents;

                default:

                    return documents;
            }
        }

        /// <summary>
        /// Builds on GetDocumentsAsync. For each document it looks up the VisibleId of the entity
        /// the document is attached to, based on the EntityType string, and puts it into the
        /// summary. entityVisibleId is the value used when no case matches. Values are the full
        /// records, so callers can go from a displayed summary back to its document.
        /// </summary>
        public async Task<IDictionary<DocumentSummary, DocumentExtended>> GetDocumentsDictionaryAsync(Guid entityId, int entityVisibleId, EntityType entityType)
        {
            var documents = await this.GetDocumentsAsync(entityId, entityType);

            var documentsDictionary = new Dictionary<DocumentSummary, DocumentExtended>();

            foreach (var document in documents)
            {
                // Matches exact string names. A document whose EntityType is not one of these five
                // keeps whatever entityVisibleId holds at this point.
                switch (document.EntityType)
                {
                    case "SlopeGeometry":
                        var slopeGeometry = await this._persistenceService.SlopeGeometries
                            .FirstOrDefaultAsync(x => x.Id == document.Entity);
                        entityVisibleId = slopeGeometry.VisibleId;
                        break;

                    case "InventoryItem":
                        var inventoryItem = await this._persistenceService.InventoryItems
                            .FirstOrDefaultAsync(x => x.Id == document.Entity);
                        entityVisibleId = inventoryItem.VisibleId;
                        break;

                    case "ConditionItem":
                        var conditionItem = await this._persistenceService.ConditionItems
                            .FirstOrDefaultAsync(x => x.Id == document.Entity);
                        entityVisibleId = conditionItem.VisibleId;
                        break;

                    case "InventorySet":
                        var inventorySet = await this._persistenceService.InventorySets
                            .FirstOrDefaultAsync(x => x.Id == document.Entity);
                        entityVisibleId = inventorySet.VisibleId;
                        break;

                    case "ConditionSet":
                        var conditionSet = await this._persistenceService.ConditionSets
                            .FirstOrDefaultAsync(x => x.Id == document.Entity);
                        entityVisibleId = conditionSet.VisibleId;
                        break;
                }

                var documentSummary = new DocumentSummary
                {
                    Title = document.Title,
                    Description = document.Description,
                    Date = document.Date,
                    Entity = entityVisibleId,
                    EntityType = document.EntityType,
                    FileType = document.FileType,
                    FileSize = this.FormatFileSize(document.FileSize)
                };

                // Dictionary.Add throws if an equal summary key is already present.
                documentsDictionary.Add(documentSummary, document);
            }

            return documentsDictionary;
        }

        /// <summary>
        /// Runs the full gather in GetDocumentsAsync, including every child query, just to count
        /// the results.
        /// </summary>
        public async Task<int> GetDocumentsCountAsync(Guid entityId, EntityType entityType)
        {
            return (await this.GetDocumentsAsync(entityId, entityType)).Count();
        }

        /// <summary>
        /// Returns null when no stored document has that id.
        /// </summary>
        public async Task<DocumentExtended> GetDocumentAsync(Guid documentId)
        {
            return await this._persistenceService.Documents
                .Where(x => x.Id == documentId)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Ignores null. Saves at once and only logs failures, so callers cannot tell whether the
        /// insert succeeded.
        /// </summary>
        public async Task AddDocumentAsync(DocumentExtended document)
        {
            try
            {
                if (document != null)
                {
                    this._persistenceService.Add(document);
                    await this._persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                this._log.Error(ex, $"Package ID: {this._packageId.ToString()}. Failed to add document: {ex.Message}");
            }
        }

        /// <summary>
        /// Has no try/catch, so save failures reach the caller. In
        /// DownloadAndPersistDocumentsAsync, that caller logs them and rethrows. A null or empty
        /// sequence writes nothing.
        /// </summary>
        public async Task AddDocumentsAsync(IEnumerable<DocumentExtended> documents)
        {
            if (documents != null && documents.Any())
            {
                this._persistenceService.AddRange(documents);
                await this._persistenceService.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Marks the whole entity as modified and saves. Failures are logged and not rethrown.
        /// </summary>
        public async Task UpdateDocumentAsync(DocumentExtended document)
        {
            try
            {
                this._persistenceService.Update(document);
                await this._persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                this._log.Error(ex, $"Package ID: {this._packageId.ToString()}. Failed to update document: {ex.Message}");
            }
        }

        /// <summary>
        /// Wraps each SDK document in a DocumentExtended before updating, so callers can pass
        /// records straight from the data service. A null or empty sequence writes nothing.
        /// </summary>
        public async Task UpdateDocumentsAsync(IEnumerable<Document> documents)
        {
            if (documents != null && documents.Any())
            {
                var extendedDocuments = documents.Select(d => new DocumentExtended(d));

                this._persistenceService.UpdateRange(extendedDocuments);
                await this._persistenceService.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Removes the file row and the document row, and asks the files service to delete the
        /// stored file by its id string. Both row removals are committed by the single
        /// SaveChangesAsync at the end. Errors are logged and not rethrown.
        /// </summary>
        public async Task DeleteDocumentAsync(DocumentExtended document)
        {
            try
            {
                var file = await this._persistenceService.Files.FirstOrDefaultAsync(f => f.Id == document.File.Value);

                this._persistenceService.Remove(file);
                await this._filesService.DeleteFileAsync(file.Id.ToString());

                this._persistenceService.Remove(document);

                await this._persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                this._log.Error(ex, $"Package ID: {this._packageId.ToString()}. Failed to delete document: {ex.Message}");
            }
        }

        /// <summary>
        /// Disposes the shared persistence service, so no method here can be used afterwards.
        /// </summary>
        public void Dispose()
        {
            this._persistenceService.Dispose();
        }

        /// <summary>
        /// Uses decimal units (powers of 1000), rounds to two places, and formats with the current
        /// culture. For example, 1,536,000 falls in the MB branch and gives 1.536, which rounds to
        /// "1.54 MB". 999 gives "999 B" and 1000 gives "1 kB".
        /// </summary>
        private string FormatFileSize(long? fileSize)
        {
            string suffix;
            // A missing size is shown as "0 B".
            fileSize = fileSize ?? 0;
            var newFileSize = (double)fileSize;

            if (fileSize < Math.Pow(10, 3))
            {
                suffix = " B";
            }
            else if (fileSize < Math.Pow(10, 6))
            {
                newFileSize = newFileSize / Math.Pow(10, 3);
                suffix = " kB";
            }
            else if (fileSize < Math.Pow(10, 9))
            {
                newFileSize = newFileSize / Math.Pow(10, 6);
                suffix = " MB";
            }
            else
            {
                newFileSize = newFileSize / Math.Pow(10, 9);
                suffix = " GB";
            }

            return Math.Round(newFileSize, 2).ToString() + suffix;
        }
    }
}
