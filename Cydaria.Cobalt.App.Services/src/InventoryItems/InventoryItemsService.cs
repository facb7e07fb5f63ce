/*
 * Downloads the five inventory item subtypes for a set of geotechnical assets, then saves them, or
 * adds-or-updates them, in a package-local Entity Framework Core store, and answers queries
 * against that store. The download runs from the batching method to the per-asset method. Each
 * asset's items have their locations handed to the locations service before the items are written
 * by AddInventoryItemsAsync or UpdateInventoryItemsAsync. Updating an item can move its set,
 * condition sets and condition items from in-progress to to-be-verified, and copies the item's
 * activity link onto each entity it moves. Deleting an item removes its related rows in one save.
 * Every method shares the single persistence context, which is disposed together with the service.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.SDK.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.App.Services.Persistence;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.InventoryItems
{
    /// <summary>
    /// Holds one persistence context for one package, so an instance serves a single package and
    /// must not be used after Dispose.
    /// </summary>
    public class InventoryItemsService : IInventoryItemsService, IDisposable
    {
        private readonly IInventoryItemsDataService _inventoryItemsDataService;
        private readonly ILocationsService _locationsService;
        private readonly IFilesService _filesService;
        /// <summary>
        /// Shared by every query and write in the class. Several methods call SaveChangesAsync
        /// partway through their work, and that save also commits any changes already pending on
        /// this context.
        /// </summary>
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only to tag log messages.
        /// </summary>
        private readonly Guid _packageId;

        /// <summary>
        /// Largest number of per-asset download tasks started before they are awaited together.
        /// With 100 assets, the downloads run in groups of 40, 40 and 20.
        /// </summary>
        private const int BATCH_SIZE = 40;

        public InventoryItemsService(IInventoryItemsDataService inventoryItemsDataService, ILocationsService locationsService, IFilesService filesService, PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _inventoryItemsDataService = inventoryItemsDataService;
            _locationsService = locationsService;
            _filesService = filesService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        /// <summary>
        /// Downloads and saves the subtypes in a fixed order, saving each one before the next is
        /// fetched, and returns the ids of every item downloaded. Each type is saved separately and
        /// errors are logged and rethrown, so a failure partway leaves the types already handled
        /// saved.
        /// </summary>
        public async Task<IEnumerable<Guid>> DownloadAndPersistInventoryItemsAsync(IEnumerable<Guid> geotechnicalAssetIds)
        {
            try
            {
                // One list collects the ids from all five batch calls, which append to it
                // directly.
                var inventoryItemIds = new List<Guid>();
                var accessConstraints = await DownloadInventoryItemTypeAsync<AccessConstraint>(geotechnicalAssetIds, inventoryItemIds);
                await AddInventoryItemsAsync(accessConstraints);
                var drainage = await DownloadInventoryItemTypeAsync<Drainage>(geotechnicalAssetIds, inventoryItemIds);
                await AddInventoryItemsAsync(drainage);
                var geologyMaterial = await DownloadInventoryItemTypeAsync<GeologyMaterial>(geotechnicalAssetIds, inventoryItemIds);
                await AddInventoryItemsAsync(geologyMaterial);
                var sgm = await DownloadInventoryItemTypeAsync<SGM>(geotechnicalAssetIds, inventoryItemIds);
                await AddInventoryItemsAsync(sgm);
                var vegetation = await DownloadInventoryItemTypeAsync<Vegetation>(geotechnicalAssetIds, inventoryItemIds);
                await AddInventoryItemsAsync(vegetation);

                return inventoryItemIds;
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to download inventory items: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Variant used for re-synchronisation. Passing true sends locations through the locations
        /// service's update path, and UpdateInventoryItemsAsync adds or updates each item. Unlike
        /// the persist variant, an exception is logged but not rethrown, and the ids gathered
        /// before the failure are still returned.
        /// </summary>
        public async Task<IEnumerable<Guid>> DownloadAndUpdateInventoryItemsAsync(IEnumerable<Guid> geotechnicalAssetIds)
        {
            var inventoryItemIds = new List<Guid>();
            try
            {
                var accessConstraints = await DownloadInventoryItemTypeAsync<AccessConstraint>(geotechnicalAssetIds, inventoryItemIds, true);
                await UpdateInventoryItemsAsync(accessConstraints);
                var drainage = await DownloadInventoryItemTypeAsync<Drainage>(geotechnicalAssetIds, inventoryItemIds, true);
                await UpdateInventoryItemsAsync(drainage);
                var geologyMaterial = await DownloadInventoryItemTypeAsync<GeologyMaterial>(geotechnicalAssetIds, inventoryItemIds, true);
                await UpdateInventoryItemsAsync(geologyMaterial);
                var sgm = await DownloadInventoryItemTypeAsync<SGM>(geotechnicalAssetIds, inventoryItemIds, true);
                await UpdateInventoryItemsAsync(sgm);
                var vegetation = await DownloadInventoryItemTypeAsync<Vegetation>(geotechnicalAssetIds, inventoryItemIds, true);
                await UpdateInventoryItemsAsync(vegetation);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to download inventory items: {e.Message}");
            }
            return inventoryItemIds;
        }



        /// <summary>
        /// Starts one per-asset download task per asset id and awaits them in groups of BATCH_SIZE.
        /// Each group's items are appended to the caller's id list and to the returned list. With
        /// 85 assets, the groups are awaited after the 40th, 80th and 85th task. An empty input
        /// returns an empty list.
        /// </summary>
        public async Task<IEnumerable<T>> DownloadInventoryItemTypeAsync<T>(IEnumerable<Guid> geotechnicalAssetIds, List<Guid> inventoryItemIds, bool updateInventoryItem = false) where T : InventoryItem
        {
            var tasks = new List<Task<IEnumerable<T>>>();

            int currentBatchCounter = 0;
            int totalCounter = 0;
            List<T> resultList = new List<T>();
            foreach (var assetId in geotechnicalAssetIds)
            {
                tasks.Add(DownloadInventoryItemTypeAsync<T>(assetId, updateInventoryItem));
                currentBatchCounter++;
                totalCounter++;

                // The second test flushes the last, partial group. Without it, the tasks after the
                // final full batch would never be awaited or collected. Count() is evaluated again
                // on each pass.
                if (currentBatchCounter == BATCH_SIZE || totalCounter == geotechnicalAssetIds.Count())
                {
                    var inventoryItemResults = await Task.WhenAll(tasks);
                    // Flattens the results of one group. The ids and the item list are both taken
                    // from this same set of completed results.
                    var inventoryItems = inventoryItemResults.SelectMany(x => x);
                    inventoryItemIds.AddRange(inventoryItems.Select(i => i.Id));
                    resultList.AddRange(inventoryItems.ToList());
                    // Resetting both the counter and the task list keeps each group separate.
                    // Otherwise tasks would be awaited again and their items added twice.
                    currentBatchCounter = 0;
                    tasks = new List<Task<IEnumerable<T>>>();
                }

            }
            return resultList;
        }

        /// <summary>
        /// Requests the items of one asset using only the asset id as a filter. The single
        /// PagedResult returned is used as is, and no further pages are requested here. The items'
        /// locations are downloaded and then saved or updated before the items are returned. A null
        /// result gives null to the locations service and null to the caller.
        /// </summary>
        public async Task<IEnumerable<T>> DownloadInventoryItemTypeAsync<T>(Guid geotechnicalAssetId, bool updateInventoryItem) where T : InventoryItem
        {
            var parameters = new GetInventoryItemsParameters<T>
            {
                GeotechnicalAssetId = geotechnicalAssetId
            };

            PagedResult<T> result = await _inventoryItemsDataService.GetInventoryItemsAsync(parameters);

            if (updateInventoryItem)
            {
                await _locationsService.DownloadAndUpdateLocationsAsync(result?.Results);
            }

            else
            {
                await _locationsService.DownloadAndPersistLocationsAsync(result?.Results);
            }


            return result?.Results;

        }

        /// <summary>
        /// Reads stored items for a parent. For PACKAGE, parentId is matched against each item's
        /// GeotechnicalAsset, and for INVENTORY_SET against its InventorySet. Any other entity type
        /// returns null, not an empty list.
        /// </summary>
        public async Task<IEnumerable<InventoryItem>> GetInventoryItemsAsync(EntityType parentEntityType, Guid parentId)
        {
            switch (parentEntityType)
            {
                case EntityType.PACKAGE:
                    return await _persistenceService.InventoryItems
                        .Where(x => x.GeotechnicalAsset == parentId)
                        .ToListAsync();
                case EntityType.INVENTORY_SET:
                    return await _persistenceService.InventoryItems
                        .Where(x => x.InventorySet == parentId)
                        .ToListAsync();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same filtering as GetInventoryItemsAsync, plus INVENTORY_ITEM, where parentId is treated
        /// as an activity id. Items are joined to the activity links whose Activity equals it.
        /// Unhandled types produce an empty dictionary.
        /// </summary>
        public async Task<IDictionary<InventoryItemSummary, InventoryItem>> GetInventoryItemsDictionaryAsync(EntityType parentEntityType, Guid parentId)
        {
            List<InventoryItem> inventoryItems = new List<InventoryItem>();
            switch (parentEntityType)
            {
                case EntityType.PACKAGE:
                    inventoryItems = await _persistenceService.InventoryItems.Where(x => x.GeotechnicalAsset == parentId).ToListAsync();
                    break;
                case EntityType.INVENTORY_SET:
                    inventoryItems = await _persistenceService.InventoryItems.Where(x => x.InventorySet == parentId).ToListAsync();
                    break;
                case EntityType.INVENTORY_ITEM:
                    var links = from i in _persistenceService.InventoryItems
                                join a in _persistenceService.ActivityInventoryItems.Where(a => a.Activity == parentId) on i.Id equals a.Entity
                                select i;
                    // AddRange runs the join query synchronously at this point.
                    inventoryItems.AddRange(links);
                    break;
            }

            return await GetDictionaryAsync(inventoryItems);
        }

        /// <summary>
        /// Counts in the database with the same filters as GetInventoryItemsAsync. Unhandled types
        /// give 0.
        /// </summary>
        public async Task<int> GetInventoryItemsCountAsync(EntityType parentEntityType, Guid parentId)
        {
            switch (parentEntityType)
            {
                case EntityType.PACKAGE:
                    return await _persistenceService.InventoryItems
                        .Where(x => x.GeotechnicalAsset == parentId)
                        .CountAsync();
                case EntityType.INVENTORY_SET:
                    return await _persistenceService.InventoryItems
                        .Where(x => x.InventorySet == parentId)
                        .CountAsync();
                default:
                    return 0;
            };
        }


        /// <summary>
        /// Builds display summaries keyed to their items. The two picklist groups are found by
        /// name, and their picklists are loaded into id-keyed dictionaries, so type and status text
        /// can be found without a query per item. The condition-item check and the set lookup each
        /// still cost one query per item. Both groups must exist, and every item needs a Type and a
        /// Status present in those groups, or this throws.
        /// </summary>
        private async Task<Dictionary<InventoryItemSummary, InventoryItem>> GetDictionaryAsync(IEnumerable<InventoryItem> inventoryItems)
        {
            var dictionary = new Dictionary<InventoryItemSummary, InventoryItem>();
            var inventoryItemsTypesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.INVENTORY_ITEMS_TYPES.ToString());
            var statusesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.Statuses.ToString());
            var typesPicklists = await _persistenceService.Picklists.Where(picklist => picklist.PicklistGroup == inventoryItemsTypesGroup.Id).ToDictionaryAsync(type => type.Id);
            var statusesPicklists = await _persistenceService.Picklists.Where(picklist => picklist.PicklistGroup == statusesGroup.Id).ToDictionaryAsync(status => status.Id);


            foreach (var inventoryItem in inventoryItems)
            {
                // Type.Value throws if Type is null, and the indexer throws KeyNotFoundException
                // if the id is not in the types group. The same holds for Status on the next line.
                var type = typesPicklists[inventoryItem.Type.Value];
                var status = statusesPicklists[inventoryItem.Status.Value];
                // Only whether any condition item references this item matters here, so the count
                // is reduced to a flag.
                var hasConditionItems = await _persistenceService.ConditionItems.CountAsync(x => x.InventoryItem == inventoryItem.Id) > 0;
                // Chainages are rounded to whole numbers with Math.Round's default to-even rule.
                // For example, 12.5 becomes 12, 13.5 becomes 14 and 12.6 becomes 13. Null
                // chainages stay null.
                var inventoryItemSummary = new InventoryItemSummary
                {
                    ID = inventoryItem.VisibleId,
                    Type = type.Value,
                    Status = status.Value,
                    HasConditionItems = hasConditionItems,
                    Description = inventoryItem.Description,
                    StartChainage = inventoryItem.StartChainage.HasValue ? (int?)Math.Round(inventoryItem.StartChainage.Value) : null,
                    EndChainage = inventoryItem.EndChainage.HasValue ? (int?)Math.Round(inventoryItem.EndChainage.Value) : null
                };

                // Set is filled only when the item's set row exists locally. Items without a set,
                // or whose set is not stored, keep the default Set value.
                var set = await _persistenceService.InventorySets.FirstOrDefaultAsync(x => x.Id == inventoryItem.InventorySet);
                if (set != null)
                {
                    inventoryItemSummary.Set = set.VisibleId;
                }


                // Add throws if an equal summary key is already present, as judged by
                // InventoryItemSummary's own equality.
                dictionary.Add(inventoryItemSummary, inventoryItem);
            }
            return dictionary;
        }



        /// <summary>
        /// Returns null when no stored item has this id.
        /// </summary>
        public async Task<InventoryItem> GetInventoryItemAsync(Guid inventoryItemId)
        {
            return await _persistenceService.InventoryItems
                .FirstOrDefaultAsync(x => x.Id == inventoryItemId);
        }

        /// <summary>
        /// Each typed lookup searches only its own subtype's set and returns null when no row there
        /// has the id.
        /// </summary>
        public async Task<AccessConstraint> GetAccessConstraintAsync(Guid inventoryItemId)
        {
            return await _persistenceService.AccessConstraint
                .FirstOrDefaultAsync(x => x.Id == inventoryItemId);
        }

        public async Task<Drainage> GetDrainageAsync(Guid inventoryItemId)
        {
            return await _persistenceService.Drainage
                .FirstOrDefaultAsync(x => x.Id == inventoryItemId);
        }

        public async Task<GeologyMaterial> GetGeologyMaterialAsync(Guid inventoryItemId)
        {
            return await _persistenceService.GeologyMaterial
                .FirstOrDefaultAsync(x => x.Id == inventoryItemId);
        }

        public async Task<SGM> GetSgmAsync(Guid inventoryItemId)
        {
            return await _persistenceService.SGM
                .FirstOrDefaultAsync(x => x.Id == inventoryItemId);
        }

        public async Task<Vegetation> GetVegetationAsync(Guid inventoryItemId)
        {
            return await _persistenceService.Vegetation
                .FirstOrDefaultAsync(x => x.Id == inventoryItemId);
        }
        /// <summary>
        /// Finds an item by its integer VisibleId, returning the first match or null.
        /// </summary>
        public async Task<InventoryItem> GetInventoryItemAsync(int visibleId)
        {
            return await _persistenceService.InventoryItems.FirstOrDefaultAsync(x => x.VisibleId == visibleId);
        }

        /// <summary>
        /// Null is ignored. The item is saved at once, and any error is logged and swallowed, so
        /// callers cannot tell that the add failed.
        /// </summary>
        public async Task AddInventoryItemAsync<T>(T inventoryItem) where T : InventoryItem
        {
            try
            {
                if (inventoryItem != null)
                {
                    _persistenceService.Add(inventoryItem);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to add inventory item: {e.Message}");
            }
        }

        /// <summary>
        /// Null or empty input does nothing. The whole batch is committed in one save. Errors are
        /// logged and rethrown, which DownloadAndPersistInventoryItemsAsync relies on to stop.
        /// </summary>
        public async Task AddInventoryItemsAsync<T>(IEnumerable<T> inventoryItems) where T : InventoryItem
        {
            try
            {
                if (inventoryItems != null && inventoryItems.Any())
                {
                    _persistenceService.AddRange(inventoryItems);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to add inventory items: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Saves an item and, when updateStatus is true, moves related entities from IN_PROGRESS to
        /// TO_BE_VERIFIED. That covers the item's set (only if createNewParentSnapshot is true),
        /// the set of each of its condition items, each condition item, and the item itself.
        /// AddLinkActivityAsync saves the context on every call, so earlier status changes are
        /// committed during the cascade, before the final save. Errors are logged and swallowed.
        /// </summary>
        public async Task UpdateInventoryItemAsync<T>(T inventoryItem, bool updateStatus = true, bool createNewParentSnapshot = true) where T : InventoryItem
        {
            try
            {
                if (updateStatus)
                {
                    // Statuses are matched by Value alone, across all picklist groups, taking the
                    // first match. If either is missing, reading its Id throws, and the update is
                    // abandoned through the catch below.
                    var inProgressStatus = await _persistenceService.Picklists.FirstOrDefaultAsync(p => p.Value == Statuses.IN_PROGRESS.ToString());
                    var toBeVerifiedStatus = await _persistenceService.Picklists.FirstOrDefaultAsync(p => p.Value == Statuses.TO_BE_VERIFIED.ToString());

                    if (createNewParentSnapshot && inventoryItem.InventorySet.HasValue)
                    {
                        var inventoryItemSet = await _persistenceService.InventorySets.FirstOrDefaultAsync(x => x.Id == inventoryItem.InventorySet);
                        // A set whose Status equals the in-progress id is switched to the
                        // to-be-verified id. A set in any other status, or one not found locally,
                        // is left alone.
                        if (inventoryItemSet?.Status == inProgressStatus.Id) //Set status -> To Be Verified if already InProgress
                        {

                            inventoryItemSet.Status = toBeVerifiedStatus.Id;
                            _persistenceService.Update(inventoryItemSet);
                            // Copies the item's activity link onto the set, replacing any link the
                            // set had, and saves the context.
                            await AddLinkActivityAsync(inventoryItem, inventoryItemSet.Id, EntityType.INVENTORY_SET);
                        }
                    }
                    var conditionItems = await _persistenceService.ConditionItems.Where(x => x.InventoryItem == inventoryItem.Id).ToListAsync();
                    foreach (var conditionItem in conditionItems)
                    {
                        // Only condition items that belong to a condition set can change that set.
                        // The set check runs before the item's own status check.
                        if (conditionItem.ConditionSet.HasValue)
                        {
                            var conditionSet = await _persistenceService.ConditionSets.FirstOrDefaultAsync(x => x.Id == conditionItem.ConditionSet);
                            if (conditionSet?.Status == inProgressStatus.Id) //Set status -> To Be Verified if already InProgress
                            {

                                conditionSet.Status = toBeVerifiedStatus.Id;
                                _persistenceService.Update(conditionSet);
                                await AddLinkActivityAsync(inventoryItem, conditionSet.Id, EntityType.CONDITION_SET);
                            }
                        }
                        if (conditionItem.Status == inProgressStatus.Id)
                        {
                            conditionItem.Status = toBeVerifiedStatus.Id;
                            _persistenceService.Update(conditionItem);
                            await AddLinkActivityAsync(inventoryItem, conditionItem.Id, EntityType.CONDITION_ITEM);
                        }
                    }
                    // The item's own status change stays in memory and is written by the Update
                    // and save below. Unlike the related entities, the item gets no new activity
                    // link here.
                    if (inventoryItem.Status == inProgressStatus.Id)
                    {
                        inventoryItem.Status = toBeVerifiedStatus.Id;
                    }
                }

                // Runs whether or not updateStatus is set, so this method also serves as a plain
                // save.
                _persistenceService.Update(inventoryItem);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to update inventory item: {e.Message}");
            }
        }

        /// <summary>
        /// Adds or updates each item. An id not yet stored is added through AddInventoryItemAsync,
        /// which saves at once and swallows its own errors. An existing id is marked for update,
        /// and its activity link is removed with a save. A final save flushes whatever remains. For
        /// three items with one new one, the context is saved four times. Errors are logged and not
        /// rethrown.
        /// </summary>
        public async Task UpdateInventoryItemsAsync<T>(IEnumerable<T> inventoryItems) where T : InventoryItem
        {
            try
            {
                if (inventoryItems != null && inventoryItems.Any())
                {
                    foreach (var inventoryItem in inventoryItems)
                    {
                        if (await _persistenceService.InventoryItems.Where(x => x.Id == inventoryItem.Id).CountAsync() == 0)
                            await AddInventoryItemAsync(inventoryItem);
                        else
                        {
                            _persistenceService.Update(inventoryItem);
                            // Only the first activity link found for the item is removed. Its save
                            // also commits the Update just marked.
                            await DeleteInventoryItemLinksAsync(inventoryItem);
                        }
                    }
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to update inventory items: {e.Message}");
            }
        }
        /// <summary>
        /// Deletes an item and what hangs off it: its first activity link, its NRMRs, documents and
        /// locations, and each of its condition items with that condition item's first activity
        /// link, NRMRs, documents and locations. All database removals are committed by the single
        /// save at the end. Stored files are deleted through the files service inside the document
        /// loop, before that save. Errors are logged and swallowed.
        /// </summary>
        public async Task DeleteInventoryItemAsync<T>(T inventoryItem) where T : InventoryItem
        {
            try
            {
                var activityLink = await _persistenceService.ActivityInventoryItems.FirstOrDefaultAsync(a => a.Entity == inventoryItem.Id);
                if (activityLink != null)
                    _persistenceService.Remove(activityLink);
                // Remove NRMRReqs
                var nrmrs = await _persistenceService.Nrmrs.Where(n => n.InventoryItem == inventoryItem.Id).ToListAsync();
                var documents = await _persistenceService.Documents.Where(x => x.Entity == inventoryItem.Id).ToListAsync();
                // StartLocation must have a value, or .Value throws and the whole delete is
                // abandoned. Mid and end locations are optional.
                var locationIds = new List<Guid> { inventoryItem.StartLocation.Value };
                if (inventoryItem.MidLocation.HasValue)
                    locationIds.Add(inventoryItem.MidLocation.Value);
                if (inventoryItem.EndLocation.HasValue)
                    locationIds.Add(inventoryItem.EndLocation.Value);
                var conditionItems = await _persistenceService.ConditionItems.Where(c => c.InventoryItem == inventoryItem.Id).ToListAsync();
                foreach (var conditionItem in conditionItems)
                {
                    var activityConditionLink = await _persistenceService.ActivityConditionItems.FirstOrDefaultAsync(a => a.Entity == conditionItem.Id);
                    if (activityConditionLink != null)
                        _persistenceService.Remove(activityConditionLink);
                    // Remove NRMRReqs
                    var nrmrCondition = await _persistenceService.Nrmrs.Where(n => n.ConditionItem == conditionItem.Id).ToListAsync();
                    nrmrs.AddRange(nrmrCondition);
                    documents.AddRange(await _persistenceService.Documents.Where(x => x.Entity == conditionItem.Id).ToListAsync());
                    // Update Locations list
                    if (conditionItem.StartLocation.HasValue)
                        locationIds.Add(conditionItem.StartLocation.Value);
                    if (conditionItem.MidLocation.HasValue)
                        locationIds.Add(conditionItem.MidLocation.Value);
                    if (conditionItem.EndLocation.HasValue)
                        locationIds.Add(conditionItem.EndLocation.Value);
                    _persistenceService.Remove(conditionItem);
                }
                _persistenceService.RemoveRange(nrmrs);
                // One query fetches every collected location. Ids repeated in locationIds match
                // the same row only once.
                var locations = await _persistenceService.Locations.Where(l => locationIds.Contains(l.Id)).ToListAsync();
                _persistenceService.RemoveRange(locations);
                foreach (var document in documents)
                {
                    // Each document's File row must exist, because the file's id is used both to
                    // remove the row and to delete the stored file by its string form.
                    var file = await _persistenceService.Files.FirstOrDefaultAsync(f => f.Id == document.File);
                    _persistenceService.Remove(file);
                    await _filesService.DeleteFileAsync(file.Id.ToString());
                    _persistenceService.Remove(document);
                }

                // The item is removed last, after its dependants, and everything staged above is
                // committed together.
                _persistenceService.Remove(inventoryItem);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to delete inventory item: {e.Message}");
            }
        }

        /// <summary>
        /// Removes the item's first activity link and saves immediately. The save also commits any
        /// change already pending on the context.
        /// </summary>
        private async Task DeleteInventoryItemLinksAsync(InventoryItem inventoryItem)
        {
            var activityLink = _persistenceService.ActivityInventoryItems.FirstOrDefault(a => a.Entity == inventoryItem.Id);
            if (activityLink != null)
            {
                _persistenceService.Remove(activityLink);
            }
            await _persistenceService.SaveChangesAsync();
        }

        /// <summary>
        /// Copies the item's activity link (its Activity and Date) onto another entity as a new
        /// link with IsConfirmation false, after removing that entity's existing link of the same
        /// kind. For the three handled types, the item must already have an activity link, or
        /// reading its Activity throws. For any other entity type, no link is added, but the
        /// context is still saved.
        /// </summary>
        public async Task AddLinkActivityAsync(InventoryItem inventoryItem, Guid entityId, EntityType entityType)
        {
            var activityInventoryItem = await _persistenceService
                .ActivityInventoryItems
                .FirstOrDefaultAsync(ac => ac.Entity == inventoryItem.Id);

            switch (entityType)
            {
                case EntityType.INVENTORY_SET:
                    var linkSetActivity = await _persistenceService.ActivityInventorySets.FirstOrDefaultAsync(x => x.Entity == entityId);
                    if (linkSetActivity != null)
                    {
                        _persistenceService.Remove(linkSetActivity);
                    }
                    var activitySet = new ActivityInventorySet
                    {
                        Activity = activityInventoryItem.Activity,
                        Entity = entityId,
                        IsConfirmation = false,
                        Date = activityInventoryItem.Date
                    };
                    _persistenceService.Add(activitySet);
                    break;
                case EntityType.CONDITION_ITEM:
                    var activityConditionLink = await _persistenceService.ActivityConditionItems.FirstOrDefaultAsync(a => a.Entity == entityId);
                    if (activityConditionLink != null)
                        _persistenceService.Remove(activityConditionLink);

                    var conditionLink = new ActivityConditionItem
                    {
                        Activity = activityInventoryItem.Activity,
                        Entity = entityId,
                        IsConfirmation = false,
                        Date = activityInventoryItem.Date
                    };

                    _persistenceService.Add(conditionLink);
                    break;
                case EntityType.CONDITION_SET:
                    var activityLinkSetActivity = await _persistenceService.ActivityConditionSets.FirstOrDefaultAsync(x => x.Entity == entityId);
                    if (activityLinkSetActivity != null)
                    {
                        _persistenceService.Remove(activityLinkSetActivity);
                    }
                    var activityConditionSet = new ActivityConditionSet
                    {
                        Activity = activityInventoryItem.Activity,
                        Entity = entityId,
                        IsConfirmation = false,
                        Date = activityInventoryItem.Date
                    };
                    _persistenceService.Add(activityConditionSet);
                    break;
            }
            // Saving here also commits status changes the caller has staged, as
            // UpdateInventoryItemAsync does before each call.
            await _persistenceService.SaveChangesAsync();
        }

        /// <summary>
        /// Disposes the shared persistence context, so no other method of this instance may be
        /// called afterwards.
        /// </summary>
        public void Dispose()
        {
            _persistenceService.Dispose();
        }
    }
}
