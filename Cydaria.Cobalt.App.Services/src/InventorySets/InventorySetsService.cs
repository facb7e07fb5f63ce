/*
 * Keeps a package's local store of inventory sets in step with a remote data service, and answers
 * queries over that store. The download methods fetch sets for each geotechnical asset from the
 * data service. The add and update methods wrap those sets as extended entities and write them
 * through one persistence context, which every method shares and Dispose releases. Reads filter
 * that context by asset, activity link, id or visible id. The dictionary variants pair each set
 * with a summary whose status text comes from the inventory-set status picklists. Errors are
 * logged with the package id; the asset-list download and the list add rethrow them, and the other
 * logging methods only log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Geotechnical.InventorySets;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using MvvmCross.Logging;
using Microsoft.EntityFrameworkCore;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Files;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.App.Services.InventorySets
{
    public class InventorySetsService : IInventorySetsService, IDisposable
    {
        private readonly IInventorySetsDataService _inventorySetsDataService;
        private readonly IFilesService _filesService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only to tag log messages, so failures can be traced to a package.
        /// </summary>
        private readonly Guid _packageId;

        public InventorySetsService(IInventorySetsDataService inventorySetsDataService, IFilesService filesService,
            PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _inventorySetsDataService = inventorySetsDataService;
            _filesService = filesService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        /// <summary>
        /// Starts one download per asset id before awaiting any, so the requests run concurrently.
        /// An empty id list gives an empty result, and a duplicated id is downloaded twice, so its
        /// sets appear twice.
        /// </summary>
        public async Task<IEnumerable<InventorySet>> DownloadInventorySetsAsync(IEnumerable<Guid> geotechnicalAssetIds)
        {
            try
            {
                var downloadTasks = new List<Task<IEnumerable<InventorySet>>>();
                foreach (Guid geotechnicalAssetId in geotechnicalAssetIds)
                {
                    downloadTasks.Add(DownloadInventorySetsAsync(geotechnicalAssetId));
                }
                // Task.WhenAll waits for every download; if any fails, the first failure is
                // rethrown here, logged below and rethrown again, so no partial list comes back. A
                // null Results from one asset is treated as an empty list.
                return (await Task.WhenAll(downloadTasks)).SelectMany(x => x ?? Enumerable.Empty<InventorySet>());
            }
            catch (Exception ex)
            {
                _log.Error(ex,
                    "Package ID: "
                    + _packageId
                    + ". Failed to download inventory sets: "
                    + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Downloads inventory sets for a geotechnical asset
        /// </summary>
        public async Task<IEnumerable<InventorySet>> DownloadInventorySetsAsync(Guid geotechnicalAssetId)
        {
            // Filters only by asset; no other query parameter is set.
            var getInventorySetsParameters = new GetInventorySetsParameters
            {
                GeotechnicalAssetId = geotechnicalAssetId
            };
            var inventorySets = await _inventorySetsDataService.GetInventorySetsAsync(getInventorySetsParameters);
            // Returns null when the data service gives no response, which the overload above
            // treats as an empty list.
            return inventorySets?.Results;
        }

        /// <summary>
        /// Gets the entire list of inventory sets for a geotechnical asset
        /// </summary>
        public async Task<IEnumerable<InventorySetExtended>> GetInventorySetsAsync(Guid geotechnicalAssetId)
        {
            // Reads the local store, not the remote service, so it sees only sets already added or
            // updated here.
            return await _persistenceService.InventorySets
                .Where(x => x.GeotechnicalAsset.Value == geotechnicalAssetId)
                .ToListAsync();
        }

        public async Task<IDictionary<InventorySetSummary, InventorySetExtended>>
            GetInventorySetsDictionaryAsync(Guid geotechnicalAssetId)
        {
            // Uses the same asset filter as GetInventorySetsAsync, then turns the sets into
            // summary/entity pairs.
            List<InventorySetExtended> inventorySets = await _persistenceService.InventorySets
                .Where(x => x.GeotechnicalAsset.Value == geotechnicalAssetId)
                .ToListAsync();
            return await GetDictionaryAsync(inventorySets);
        }

        public async Task<IDictionary<InventorySetSummary, InventorySetExtended>>
            GetActivityInventorySetsDictionaryAsync(Guid activityId)
        {
            // The inner join keeps only sets that have a link row for this activity. A set with
            // several link rows for the activity would come back once per row.
            IQueryable<InventorySetExtended> inventorySetsQuery = _persistenceService.InventorySets
                .Join(_persistenceService.ActivityInventorySets.Where(a => a.Activity == activityId),
                    i => i.Id, a => a.Entity, (i, a) => i);
            var list = new List<InventorySetExtended>();
            // AddRange enumerates the query synchronously, so the database is read here, before
            // the status lookup.
            list.AddRange(inventorySetsQuery);
            return await GetDictionaryAsync(list);
        }

        /// <summary>
        /// Gets the count of inventory sets for a geotechnical asset
        /// </summary>
        public async Task<int> GetInventorySetsCountAsync(Guid geotechnicalAssetId)
        {
            // The count is computed by the database, so no entities are loaded.
            return await _persistenceService.InventorySets
                .Where(x => x.GeotechnicalAsset.Value == geotechnicalAssetId)
                .CountAsync();
        }

        /// <summary>
        /// Gets the specified inventory set
        /// </summary>
        public async Task<InventorySetExtended> GetInventorySetAsync(Guid inventorySetId)
        {
            // Returns null when no set has this id.
            return await _persistenceService.InventorySets
                .FirstOrDefaultAsync(x => x.Id == inventorySetId);
        }

        public async Task<InventorySetExtended> GetInventorySetAsync(int visibleId)
        {
            // Looks up by VisibleId, the number that summaries show as ID. If several sets share
            // it, whichever the database returns first is used.
            return await _persistenceService.InventorySets
                .FirstOrDefaultAsync(x => x.VisibleId == visibleId);
        }

        /// <summary>
        /// Adds an inventory set
        /// </summary>
        public async Task AddInventorySetAsync(InventorySetExtended inventorySet)
        {
            try
            {
                // A null set is ignored and nothing is saved.
                if (inventorySet != null)
                {
                    _persistenceService.Add(inventorySet);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and not passed on, so the caller's task completes normally
                // either way.
                _log.Error(ex,
                    "Package ID: "
                    + _packageId
                    + ". Failed to add inventory set: "
                    + ex.Message);
            }
        }

        /// <summary>
        /// Adds an entire list of inventory sets
        /// </summary>
        public async Task AddInventorySetsAsync(IEnumerable<InventorySet> inventorySets)
        {
            try
            {
                // A null or empty list returns without touching the store.
                if (inventorySets != null && inventorySets.Any())
                {
                    // The Select is lazy; AddRange enumerates it once, creating a new entity for
                    // each downloaded set.
                    IEnumerable<InventorySetExtended> inventorySetsExtended = inventorySets
                        .Select(a => new InventorySetExtended(a));
                    _persistenceService.AddRange(inventorySetsExtended);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex,
                    "Package ID: "
                    + _packageId
                    + ". Failed to add inventory sets: "
                    + ex.Message);
                // Unlike the single-set add, this rethrows after logging, so callers see the
                // failure.
                throw;
            }
        }

        /// <summary>
        /// Updates an inventory set
        /// </summary>
        public async Task UpdateInventorySetAsync(InventorySetExtended inventorySet)
        {
            try
            {
                // Looks up the Open and Saved status picklists by their Value text. An edited set
                // that is still Open is moved to Saved before it is written, and any other status
                // is kept. For example, a set whose Status equals Open's Id is stored with Saved's
                // Id.
                Picklist status = await _persistenceService.Picklists
                    .FirstOrDefaultAsync(p => p.Value == Statuses.Open.ToString());
                if (inventorySet.Status == status.Id)
                {
                    status = await _persistenceService.Picklists
                        .FirstOrDefaultAsync(p => p.Value == Statuses.Saved.ToString());
                    inventorySet.Status = status.Id;
                }

                // Marks the whole entity as modified, so all its properties are written on save.
                _persistenceService.Update(inventorySet);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex,
                    "Package ID: "
                    + _packageId
                    + ". Failed to update inventory set: "
                    + ex.Message);
            }
        }

        /// <summary>
        /// Updates the list of inventory sets
        /// </summary>
        public async Task UpdateInventorySetsAsync(IEnumerable<InventorySet> inventorySets)
        {
            try
            {
                // Null or empty input is a no-op.
                if (inventorySets == null || !inventorySets.Any())
                {
                    return;
                }
                // Lazy projection; the foreach below enumerates it once and wraps each incoming
                // set in a fresh entity.
                var inventorySetsExtended = inventorySets.Select(a => new InventorySetExtended(a));
                foreach (InventorySetExtended inventorySet in inventorySetsExtended)
                {
                    // Runs one existence query per set. New sets go through AddInventorySetAsync,
                    // which saves at once; existing ones are marked for update and lose their
                    // activity link.
                    if (await _persistenceService.InventorySets.Where(x => x.Id == inventorySet.Id).CountAsync() == 0)
                    {
                        await AddInventorySetAsync(inventorySet);
                    }
                    else
                    {
                        _persistenceService.Update(inventorySet);
                        // DeleteInventorySetLinksAsync saves the shared context, so the update
                        // marked just above is written at this point too.
                        await DeleteInventorySetLinksAsync(inventorySet);
                    }
                }

                // Writes anything still pending after the loop.
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex,
                    "Package ID: "
                    + _packageId
                    + ". Failed to update inventory sets: "
                    + ex.Message);
            }
        }

        private async Task<Dictionary<InventorySetSummary, InventorySetExtended>>
            GetDictionaryAsync(IEnumerable<InventorySetExtended> inventorySets)
        {
            // Finds the inventory-set status group by name, then loads only that group's
            // picklists, keyed by Id, for quick lookup per set.
            PicklistGroup statusesGroup = _persistenceService.PicklistGroups
                .FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.InventorySetStatus.ToString());
            Dictionary<Guid, Picklist> statusesDictionary = await _persistenceService.Picklists
                .Where(picklist => picklist.PicklistGroup == statusesGroup.Id)
                .ToDictionaryAsync(status => status.Id);
            var dictionary = new Dictionary<InventorySetSummary, InventorySetExtended>();
            foreach (InventorySetExtended inventorySet in inventorySets)
            {
                // Each set's Status must hold an Id from that group; a null status or one from
                // another group throws here.
                Picklist status = statusesDictionary[inventorySet.Status.Value];
                // The summary is the dictionary key and the full entity its value, so a caller
                // that shows summaries can get back to the entity.
                var inventorySetSummary = new InventorySetSummary
                {
                    ID = inventorySet.VisibleId,
                    Status = status.Value,
                    Description = inventorySet.Description
                };
                if (inventorySet.StartChainage.HasValue)
                {
                    // Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5
                    // becomes 14. A missing chainage leaves the summary field unset.
                    inventorySetSummary.StartChainage = (int)Math.Round(inventorySet.StartChainage.Value);
                }
                if (inventorySet.EndChainage.HasValue)
                {
                    inventorySetSummary.EndChainage = (int)Math.Round(inventorySet.EndChainage.Value);
                }
                dictionary.Add(inventorySetSummary, inventorySet);
            }
            return dictionary;
        }

        /// <summary>
        /// Removes only the first link found for this set, if there is one.
        /// </summary>
        private async Task DeleteInventorySetLinksAsync(InventorySetExtended inventorySet)
        {
            ActivityInventorySet inventorySetActivityLink = _persistenceService.ActivityInventorySets
                .FirstOrDefault(a => a.Entity == inventorySet.Id);
            // activity-inventory set relationship
            if (inventorySetActivityLink != null)
            {
                _persistenceService.Remove(inventorySetActivityLink);
            }
            // Saves even when nothing was removed, which also writes any other change pending on
            // the shared context.
            await _persistenceService.SaveChangesAsync();
        }

        /// <summary>
        /// Deletes an inventory set
        /// </summary>
        public async Task DeleteInventorySetAsync(InventorySetExtended inventorySet)
        {
            try
            {
                // Delete inventory set itself
                _persistenceService.Remove(inventorySet);
                // Delete link between activity and inventory set
                ActivityInventorySet activityInventorySet = await _persistenceService.ActivityInventorySets
                    .FirstOrDefaultAsync(a => a.Entity == inventorySet.Id);
                // An unlinked set has no activity link to remove.
                if (activityInventorySet != null)
                {
                    _persistenceService.Remove(activityInventorySet);
                }
                // Items that belong to the set are kept but detached by clearing their
                // InventorySet reference.
                List<InventoryItem> inventoryItems = await _persistenceService.InventoryItems
                    .Where(i => i.InventorySet == inventorySet.Id).ToListAsync();
                foreach (InventoryItem inventoryItem in inventoryItems)
                {
                    inventoryItem.InventorySet = null;
                    _persistenceService.Update(inventoryItem);
                }
                // Every document whose Entity is this set is handled as a photo. Its file record
                // and the document are removed, and the stored file is deleted through the files
                // service, named by the file Id.
                List<DocumentExtended> photos = await _persistenceService.Documents
                    .Where(x => x.Entity.Value == inventorySet.Id).ToListAsync();
                foreach (DocumentExtended document in photos)
                {
                    var file = await _persistenceService.Files
                        .FirstOrDefaultAsync(f => f.Id == document.File.Value);
                    _persistenceService.Remove(file);
                    // The stored file is deleted at once, while the database removals wait for the
                    // save below.
                    await _filesService.DeleteFileAsync(file.Id.ToString());
                    _persistenceService.Remove(document);
                }
                // One save commits the set, link, item and document changes together.
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex,
                    "Package ID: "
                    + _packageId
                    + ". Failed to delete inventory set: "
                    + ex.Message);
            }
        }

        /// <summary>
        /// Disposes the persistence context passed to the constructor; no method can use the
        /// service after this.
        /// </summary>
        public void Dispose()
        {
            _persistenceService.Dispose();
        }
    }
}
