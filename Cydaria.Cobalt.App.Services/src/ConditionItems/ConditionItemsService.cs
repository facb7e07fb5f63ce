using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

using Microsoft.EntityFrameworkCore;

using MvvmCross.Logging;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using GeotechnicalConditionItems = Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using GeotechnicalConditionSets = Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;

namespace Cydaria.Cobalt.App.Services.ConditionItems
{
    /// <summary>
    /// Abstraction of condition items service that downloads condition items from the COBALT API and stores them locally
    /// </summary>
    public class ConditionItemsService : IConditionItemsService, IDisposable
    {
        private readonly SDK.Geotechnical.ConditionItems.IConditionItemsDataService _conditionItemsDataService;
        private readonly ILocationsService _locationsService;
        private readonly IFilesService _filesService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// The package ID is used only to tag log messages.
        /// </summary>
        private readonly Guid _packageId;

        /// <summary>
        /// This is the largest number of per-asset requests in flight at once for a single
        /// condition item type.
        /// </summary>
        private const int BATCH_SIZE = 40;

        /// <summary>
        /// Constructor for condition items service
        /// </summary>
        /// <param name="conditionItemsDataService">The condition items data service</param>
        /// <param name="locationsService">The locations service</param>
        /// <param name="filesService">The files service</param>
        /// <param name="persistenceService">The persistence service</param>
        /// <param name="log">Log service</param>
        /// <param name="packageId">The geotechnical package ID</param>
        public ConditionItemsService(SDK.Geotechnical.ConditionItems.IConditionItemsDataService conditionItemsDataService, ILocationsService locationsService, IFilesService filesService, PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _conditionItemsDataService = conditionItemsDataService;
            _locationsService = locationsService;
            _filesService = filesService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        /// <summary>
        /// Downloads and persists condition items for the specified asset IDs
        /// </summary>
        /// <param name="geotechnicalAssetIds">The asset IDs to download condition items for</param>
        /// <returns>ID's for all successfully downloaded condition items</returns>
        public async Task<IEnumerable<Guid>> DownloadAndPersistConditionItemsAsync(IEnumerable<Guid> geotechnicalAssetIds)
        {
            try
            {
                // Types are downloaded and saved one after another, in this fixed order. Each type
                // is fully saved before the next type's requests start, so a failure part-way
                // leaves the earlier types stored.
                var conditionItemIds = new List<Guid>();

                var animalBurrowing = await DownloadConditionItemsTypeAsync<AnimalBurrowing>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(animalBurrowing);

                // Only types whose API route is passed explicitly give a route here; all the
                // others pass null.
                var cableTrench = await DownloadConditionItemsTypeAsync<CableTrench>(geotechnicalAssetIds, conditionItemIds, "cabletrenches");
                await AddConditionItemsAsync(cableTrench);

                var crackedPavement = await DownloadConditionItemsTypeAsync<CrackedPavement>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(crackedPavement);

                var desiccation = await DownloadConditionItemsTypeAsync<Desiccation>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(desiccation);

                var dislocatedBarrier = await DownloadConditionItemsTypeAsync<DislocatedBarrier>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(dislocatedBarrier);

                var dislocatedTree = await DownloadConditionItemsTypeAsync<DislocatedTrees>(geotechnicalAssetIds, conditionItemIds, "dislocatedtrees");
                await AddConditionItemsAsync(dislocatedTree);

                var distortedStructure = await DownloadConditionItemsTypeAsync<DistortedStructure>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(distortedStructure);

                var erosion = await DownloadConditionItemsTypeAsync<Erosion>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(erosion);

                var generalDefect = await DownloadConditionItemsTypeAsync<GeneralDefect>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(generalDefect);

                var generalHazard = await DownloadConditionItemsTypeAsync<GeneralHazard>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(generalHazard);

                var highMoistureContent = await DownloadConditionItemsTypeAsync<HighMoistureContent>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(highMoistureContent);

                var hydrophilicVegetation = await DownloadConditionItemsTypeAsync<HydrophilicVegetation>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(hydrophilicVegetation);

                var landfillProximity = await DownloadConditionItemsTypeAsync<LandfillProximity>(geotechnicalAssetIds, conditionItemIds, "landfillproximities");
                await AddConditionItemsAsync(landfillProximity);

                var leachate = await DownloadConditionItemsTypeAsync<Leachate>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(leachate);

                var marshy = await DownloadConditionItemsTypeAsync<Marshy>(geotechnicalAssetIds, conditionItemIds, "marshies");
                await AddConditionItemsAsync(marshy);

                var planarFailure = await DownloadConditionItemsTypeAsync<PlanarFailure>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(planarFailure);

                var ponding = await DownloadConditionItemsTypeAsync<Ponding>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(ponding);

                var poorBackfilledExcavation = await DownloadConditionItemsTypeAsync<PoorBackfilledExcavation>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(poorBackfilledExcavation);

                var ravelling = await DownloadConditionItemsTypeAsync<Ravelling>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(ravelling);

                var repair = await DownloadConditionItemsTypeAsync<Repair>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(repair);

                var seepage = await DownloadConditionItemsTypeAsync<Seepage>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(seepage);

                var slip = await DownloadConditionItemsTypeAsync<Slip>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(slip);

                var slopeBulge = await DownloadConditionItemsTypeAsync<SlopeBulge>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(slopeBulge);

                var subsidence = await DownloadConditionItemsTypeAsync<Subsidence>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(subsidence);

                var tensionCracks = await DownloadConditionItemsTypeAsync<TensionCracks>(geotechnicalAssetIds, conditionItemIds, "tensioncracks");
                await AddConditionItemsAsync(tensionCracks);

                var terracing = await DownloadConditionItemsTypeAsync<Terracing>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(terracing);

                var toeDebris = await DownloadConditionItemsTypeAsync<ToeDebris>(geotechnicalAssetIds, conditionItemIds, "toedebris");
                await AddConditionItemsAsync(toeDebris);

                var unbackfilledExcavation = await DownloadConditionItemsTypeAsync<UnbackfilledExcavation>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(unbackfilledExcavation);

                var wedgeBlockFailure = await DownloadConditionItemsTypeAsync<WedgeBlockFailure>(geotechnicalAssetIds, conditionItemIds);
                await AddConditionItemsAsync(wedgeBlockFailure);

                return conditionItemIds;
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to download condition items: {ex.Message}");
                // The error is logged with the package ID and then rethrown. A failed download
                // therefore reaches the caller, unlike the update path, which swallows it.
                throw;
            }
        }

        /// <summary>
        /// Downloads and updates condition items for the specified asset IDs
        /// </summary>
        /// <param name="geotechnicalAssetIds">The asset IDs to download condition items for</param>
        /// <returns>ID's for all successfully downloaded condition items</returns>
        public async Task<IEnumerable<Guid>> DownloadAndUpdateConditionItemsAsync(IEnumerable<Guid> geotechnicalAssetIds)
        {
            // The list is created outside the try block so it can still be returned after a
            // failure. In that case it holds only the IDs gathered before the error.
            var conditionItemIds = new List<Guid>();
            try
            {
                var animalBurrowing = await DownloadConditionItemsTypeAsync<AnimalBurrowing>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(animalBurrowing);

                var cableTrench = await DownloadConditionItemsTypeAsync<CableTrench>(geotechnicalAssetIds, conditionItemIds, "cabletrenches", updateConditionItem: true);
                await UpdateConditionItemsAsync(cableTrench);

                var crackedPavement = await DownloadConditionItemsTypeAsync<CrackedPavement>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(crackedPavement);

                var desiccation = await DownloadConditionItemsTypeAsync<Desiccation>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(desiccation);

                var dislocatedBarrier = await DownloadConditionItemsTypeAsync<DislocatedBarrier>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(dislocatedBarrier);

                var dislocatedTree = await DownloadConditionItemsTypeAsync<DislocatedTrees>(geotechnicalAssetIds, conditionItemIds, "dislocatedtrees", updateConditionItem: true);
                await UpdateConditionItemsAsync(dislocatedTree);

                var distortedStructure = await DownloadConditionItemsTypeAsync<DistortedStructure>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(distortedStructure);

                var erosion = await DownloadConditionItemsTypeAsync<Erosion>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(erosion);

                var generalDefect = await DownloadConditionItemsTypeAsync<GeneralDefect>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(generalDefect);

                var generalHazard = await DownloadConditionItemsTypeAsync<GeneralHazard>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(generalHazard);

                var highMoistureContent = await DownloadConditionItemsTypeAsync<HighMoistureContent>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(highMoistureContent);

                var hydrophilicVegetation = await DownloadConditionItemsTypeAsync<HydrophilicVegetation>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(hydrophilicVegetation);

                var landfillProximity = await DownloadConditionItemsTypeAsync<LandfillProximity>(geotechnicalAssetIds, conditionItemIds, "landfillproximities", updateConditionItem: true);
                await UpdateConditionItemsAsync(landfillProximity);

                var leachate = await DownloadConditionItemsTypeAsync<Leachate>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(leachate);

                var marshy = await DownloadConditionItemsTypeAsync<Marshy>(geotechnicalAssetIds, conditionItemIds, "marshies", updateConditionItem: true);
                await UpdateConditionItemsAsync(marshy);

                var planarFailure = await DownloadConditionItemsTypeAsync<PlanarFailure>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(planarFailure);

                var ponding = await DownloadConditionItemsTypeAsync<Ponding>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(ponding);

                var poorBackfilledExcavation = await DownloadConditionItemsTypeAsync<PoorBackfilledExcavation>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(poorBackfilledExcavation);

                var ravelling = await DownloadConditionItemsTypeAsync<Ravelling>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(ravelling);

                var repair = await DownloadConditionItemsTypeAsync<Repair>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(repair);

                var seepage = await DownloadConditionItemsTypeAsync<Seepage>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(seepage);

                var slip = await DownloadConditionItemsTypeAsync<Slip>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(slip);

                var slopeBulge = await DownloadConditionItemsTypeAsync<SlopeBulge>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(slopeBulge);

                var subsidence = await DownloadConditionItemsTypeAsync<Subsidence>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(subsidence);

                var tensionCracks = await DownloadConditionItemsTypeAsync<TensionCracks>(geotechnicalAssetIds, conditionItemIds, "tensioncracks", updateConditionItem: true);
                await UpdateConditionItemsAsync(tensionCracks);

                var terracing = await DownloadConditionItemsTypeAsync<Terracing>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(terracing);

                var toeDebris = await DownloadConditionItemsTypeAsync<ToeDebris>(geotechnicalAssetIds, conditionItemIds, "toedebris", updateConditionItem: true);
                await UpdateConditionItemsAsync(toeDebris);

                var unbackfilledExcavation = await DownloadConditionItemsTypeAsync<UnbackfilledExcavation>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(unbackfilledExcavation);

                var wedgeBlockFailure = await DownloadConditionItemsTypeAsync<WedgeBlockFailure>(geotechnicalAssetIds, conditionItemIds, updateConditionItem: true);
                await UpdateConditionItemsAsync(wedgeBlockFailure);
            }
            catch (Exception ex)
            {
                // This is logged and not rethrown. The caller cannot tell a partial refresh from a
                // full one except by the IDs returned.
                _log.Error(ex, $"Package ID: {_packageId}. Failed to download condition items: {ex.Message}");
            }
            return conditionItemIds;
        }

        /// <summary>
        /// Downloads condition items in batches (of 40) for the specified asset IDs
        /// </summary>
        /// <param name="geotechnicalAssetIds">The asset IDs to download condition items for</param>
        /// <param name="conditionItemIds">The list of Ids to add completed condition item Ids to</param>
        /// <param name="route">The API route for the condition item to download</param>
        /// <param name="updateConditionItem">Whether the condition items are being updated or inserted into a new package</param>
        /// <typeparam name="T">The condition item type</typeparam>
        /// <returns>The paged result of the query containing downloaded condition items</returns>
        public async Task<IEnumerable<T>> DownloadConditionItemsTypeAsync<T>(IEnumerable<Guid> geotechnicalAssetIds, List<Guid> conditionItemIds, string route = null, bool updateConditionItem = false) where T : ConditionItem
        {
            // Assets are handled in batches of BATCH_SIZE. Every request in a batch runs at the
            // same time, and the next batch starts only after the whole batch has finished. For
            // 100 asset IDs the batches are 40, 40 and 20. An empty asset list sends no requests
            // and returns an empty list.
            var conditionItemTasks = new List<Task<IEnumerable<T>>>();
            var counter = 0;
            var totalCounter = 0;
            var resultList = new List<T>();

            foreach (var geotechnicalAssetId in geotechnicalAssetIds)
            {
                conditionItemTasks.Add(DownloadConditionItemTypeAsync<T>(geotechnicalAssetId, route, updateConditionItem));
                counter++;
                totalCounter++;

                // The totalCounter check flushes the last, partial batch. Without it, any assets
                // left over after the last full 40 would be queued but never awaited.
                // geotechnicalAssetIds is counted again on every pass, so the sequence must give
                // the same items each time it is enumerated.
                if (counter == BATCH_SIZE || totalCounter == geotechnicalAssetIds.Count())
                {
                    // Task.WhenAll returns results in the order the tasks were queued, so IDs and
                    // items stay grouped by asset within a batch. If any request fails, the
                    // exception comes out here and this batch's items are not collected.
                    var batchResult = (await Task.WhenAll(conditionItemTasks))
                        .SelectMany(x => x);
                    // IDs go into the caller's shared list batch by batch. After a failure, the
                    // list still holds every ID gathered before it.
                    conditionItemIds.AddRange(batchResult.Select(i => i.Id));
                    resultList.AddRange(batchResult.ToList());
                    counter = 0;
                    conditionItemTasks = new List<Task<IEnumerable<T>>>();
                }
            }

            return resultList;
        }

        /// <summary>
        /// Downloads condition items for the specified asset IDs
        /// </summary>
        /// <param name="geotechnicalAssetId">The asset ID to download condition items for</param>
        /// <param name="route">The API route for the condition item to download</param>
        /// <param name="updateConditionItem">Whether the condition items are being updated or inserted into a new package</param>
        /// <typeparam name="T">The condition item type</typeparam>
        /// <returns>The paged result of the query containing downloaded condition items</returns>
        public async Task<IEnumerable<T>> DownloadConditionItemTypeAsync<T>(Guid geotechnicalAssetId, string route = null, bool updateConditionItem = false) where T : ConditionItem
        {
            var getConditionItemsParameters = new GetConditionItemsParameters<T>
            {
                GeotechnicalAssetId = geotechnicalAssetId,
                NestedConditionItems = true
            };

            // The same parameters are used for every type. A null route leaves the route to the
            // data service; only types given an explicit route string above override it.
            var result = await _conditionItemsDataService.GetConditionItemsAsync(getConditionItemsParameters, route);

            // Locations referenced by the items are stored before the items are handed back. Each
            // item's locations are therefore present locally by the time the item itself is saved.
            if (updateConditionItem)
            {
                await _locationsService.DownloadAndUpdateLocationsAsync(result?.Results);
            }
            else
            {
                await _locationsService.DownloadAndPersistLocationsAsync(result?.Results);
            }

            // A null result gives back null rather than an empty list.
            return result?.Results;
        }


        /// <summary>
        /// Gets the Condition item list for a given geotechnical ConditionItem Id
        /// </summary>
        /// <param name="parentEntityType">The parent type of the condition item</param>
        /// <param name="parentId">The geotechnical Id for the assert, set, or inventory item</param>
        /// <returns>A list of condition items associated with given geotechnical Id</returns>
        public async Task<IEnumerable<ConditionItem>> GetConditionItemsAsync(EntityType parentEntityType, Guid parentId)
        {
            switch (parentEntityType)
            {
                case EntityType.GeotechnicalAsset:
                    // For an asset, items attached directly to it are returned first. Items
                    // attached to the asset's inventory items follow, once each.
                    var conditionItemsList = await _persistenceService.ConditionItems.Where(x => x.GeotechnicalAsset.Value == parentId).ToListAsync();

                    // Also include the inventory items associated with the asset
                    var inventoryItemConditionItems = _persistenceService.ConditionItems.Join(
                        _persistenceService.InventoryItems.Where(i => i.GeotechnicalAsset == parentId),
                        c => c.InventoryItem, i => i.Id, (c, i) => c);

                    // AddRange runs the join query at this point, synchronously.
                    conditionItemsList.AddRange(inventoryItemConditionItems.AsEnumerable().Where(c => c.GeotechnicalAsset != parentId));

                    return conditionItemsList;

                case EntityType.Set:
                    return await _persistenceService.ConditionItems.Where(x => x.ConditionSet.Value == parentId).ToListAsync();

                case EntityType.InventoryItem:
                    return await _persistenceService.ConditionItems.Where(x => x.InventoryItem.Value == parentId).ToListAsync();

                default:
                    // An entity type other than these three gives null, not an empty list.
                    return null;
            }
        }

        /// <summary>
        /// Gets the Condition item list for a given geotechnical ConditionItem Id
        /// </summary>
        /// <param name="parentEntityType">The type of entity for the parentId</param>
        /// <param name="parentId">The geotechnical Id for the assert, set, activity, or inventory item</param>
        /// <returns>A list of condition items associated with given geotechnical Id</returns>
        public async Task<IDictionary<ConditionItemSummary, ConditionItem>> GetConditionItemsDictionaryAsync(EntityType parentEntityType, Guid parentId)
        {
            List<ConditionItem> conditionItemsList = new List<ConditionItem>();
            // For any type not handled below, the list stays empty and an empty dictionary is
            // returned.
            switch (parentEntityType)
            {
                case EntityType.Activity:
                    // For an activity, items are found through the ActivityConditionItems link
                    // table, where Entity holds the item ID.
                    var linkedConditionItems = _persistenceService.ConditionItems.Join(
                            _persistenceService.ActivityConditionItems.Where(a => a.Activity == parentId),
                            c => c.Id, a => a.Entity, (c, a) => c);

                    conditionItemsList.AddRange(linkedConditionItems);
                    break;

                case EntityType.GeotechnicalAsset:
                    conditionItemsList = await _persistenceService.ConditionItems.Where(x => x.GeotechnicalAsset.Value == parentId).ToListAsync();

                    // Also include the inventory items associated with the asset
                    var inventoryItemConditionItems = _persistenceService.ConditionItems.Join(
                        _persistenceService.InventoryItems.Where(i => i.GeotechnicalAsset == parentId),
                        c => c.InventoryItem, i => i.Id, (c, i) => c);

                    conditionItemsList.AddRange(inventoryItemConditionItems.AsEnumerable().Where(c => c.GeotechnicalAsset != parentId));
                    break;

                case EntityType.Set:
                    conditionItemsList = await _persistenceService.ConditionItems.Where(x => x.ConditionSet.Value == parentId).ToListAsync();
                    break;

                case EntityType.InventoryItem:
                    conditionItemsList = await _persistenceService.ConditionItems.Where(x => x.InventoryItem.Value == parentId).ToListAsync();
                    break;
            }
            return await GetDictionaryAsync(conditionItemsList);
        }

        /// <summary>
        /// Gets the count of condition items for a given geotechnical ConditionItem Id
        /// </summary>
        /// <param name="parentEntityType">The type of entity for the parentId</param>
        /// <param name="parentId">The geotechnical Id for the assert, set, or inventory item</param>
        /// <returns>the count of condition items associated with given geotechnical Id</returns>
        public async Task<int> GetConditionItemsCountAsync(EntityType parentEntityType, Guid parentId)
        {
            switch (parentEntityType)
            {
                case EntityType.GeotechnicalAsset:
                    var conditionItemsCount = await _persistenceService.ConditionItems.Where(x => x.GeotechnicalAsset.Value == parentId).CountAsync();

                    // Also include the inventory items associated with the asset
                    var inventoryItemCount = _persistenceService.ConditionItems.Join(
                        _persistenceService.InventoryItems.Where(i => i.GeotechnicalAsset == parentId),
                        c => c.InventoryItem, i => i.Id, (c, i) => c).Count(c => c.GeotechnicalAsset != parentId);

                    // The total is the asset's own items plus the items on its inventory items that
                    // are not also linked to the asset. An unhandled entity type counts as 0.
                    return conditionItemsCount + inventoryItemCount;

                case EntityType.Set:
                    return await _persistenceService.ConditionItems.Where(x => x.ConditionSet.Value == parentId).CountAsync();

                case EntityType.InventoryItem:
                    return await _persistenceService.ConditionItems.Where(x => x.InventoryItem.Value == parentId).CountAsync();

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the default condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<GeotechnicalConditionItems.ConditionItem> GetConditionItemAsync(Guid conditionItemId)
        {
            return await _persistenceService.ConditionItems
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the animal burrowing condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<AnimalBurrowing> GetAnimalBurrowingAsync(Guid conditionItemId)
        {
            return await _persistenceService.AnimalBurrowing
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the cable trench condition item from the list of condition items Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">The entity id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<CableTrench> GetCableTrenchAsync(Guid conditionItemId)
        {
            return await _persistenceService.CableTrench
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the cracked pavement condition item from the list of condition items Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<CrackedPavement> GetCrackedPavementAsync(Guid conditionItemId)
        {
            return await _persistenceService.CrackedPavement
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the Desiccation condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Desiccation> GetDesiccationAsync(Guid conditionItemId)
        {
            return await _persistenceService.Desiccation
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the dislocated barrier condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<DislocatedBarrier> GetDislocatedBarrierAsync(Guid conditionItemId)
        {
            return await _persistenceService.DislocatedBarrier
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the dislocated trees condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<DislocatedTrees> GetDislocatedTreesAsync(Guid conditionItemId)
        {
            return await _persistenceService.DislocatedTrees
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the distorted structure condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<DistortedStructure> GetDistortedStructureAsync(Guid conditionItemId)
        {
            return await _persistenceService.DistortedStructure
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the erosion condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Erosion> GetErosionAsync(Guid conditionItemId)
        {
            return await _persistenceService.Erosion
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the General Defect condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<GeneralDefect> GetGeneralDefectAsync(Guid conditionItemId)
        {
            return await _persistenceService.GeneralDefect
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the General Hazard condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<GeneralHazard> GetGeneralHazardAsync(Guid conditionItemId)
        {
            return await _persistenceService.GeneralHazard
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the high moisture content condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<HighMoistureContent> GetHighMoistureContentAsync(Guid conditionItemId)
        {
            return await _persistenceService.HighMoistureContent
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the hydrophilic vegetation condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<HydrophilicVegetation> GetHydrophilicVegetationAsync(Guid conditionItemId)
        {
            return await _persistenceService.HydrophilicVegetation
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the landfill emissions condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<LandfillProximity> GetLandfillProximityAsync(Guid conditionItemId)
        {
            return await _persistenceService.LandfillProximity
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the leachate condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Leachate> GetLeachateAsync(Guid conditionItemId)
        {
            return await _persistenceService.Leachate
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the marshy condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Marshy> GetMarshyAsync(Guid conditionItemId)
        {
            return await _persistenceService.Marshy
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the planar failures condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<PlanarFailure> GetPlanarFailureAsync(Guid conditionItemId)
        {
            return await _persistenceService.PlanarFailure
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the ponding condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Ponding> GetPondingAsync(Guid conditionItemId)
        {
            return await _persistenceService.Ponding
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the poor backfilled excavation condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<PoorBackfilledExcavation> GetPoorBackfilledExcavationAsync(Guid conditionItemId)
        {
            return await _persistenceService.PoorBackfilledExcavation
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the ravelling condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Ravelling> GetRavellingAsync(Guid conditionItemId)
        {
            return await _persistenceService.Ravelling
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the repair condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Repair> GetRepairAsync(Guid conditionItemId)
        {
            return await _persistenceService.Repair
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the seepage condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Seepage> GetSeepageAsync(Guid conditionItemId)
        {
            return await _persistenceService.Seepage
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the slip condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Slip> GetSlipAsync(Guid conditionItemId)
        {
            return await _persistenceService.Slip
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the slope bulge condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<SlopeBulge> GetSlopeBulgeAsync(Guid conditionItemId)
        {
            return await _persistenceService.SlopeBulge
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the subsidence condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Subsidence> GetSubsidenceAsync(Guid conditionItemId)
        {
            return await _persistenceService.Subsidence
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the tension cracks condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<TensionCracks> GetTensionCracksAsync(Guid conditionItemId)
        {
            return await _persistenceService.TensionCracks
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the terracing condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<Terracing> GetTerracingAsync(Guid conditionItemId)
        {
            return await _persistenceService.Terracing
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the toe debris condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<ToeDebris> GetToeDebrisAsync(Guid conditionItemId)
        {
            return await _persistenceService.ToeDebris
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the unbackfilled excavation condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<UnbackfilledExcavation> GetUnbackfilledExcavationAsync(Guid conditionItemId)
        {
            return await _persistenceService.UnbackfilledExcavation
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the wedge block failuue condition item from the list of conditionitems Ids by entity Id
        /// </summary>
        /// <param name="conditionItemId">Id of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<WedgeBlockFailure> GetWedgeBlockFailureAsync(Guid conditionItemId)
        {
            return await _persistenceService.WedgeBlockFailure
                .FirstOrDefaultAsync(x => x.Id == conditionItemId);
        }

        /// <summary>
        /// Gets the condition item belonging to a visibleId
        /// </summary>
        /// <param name="visibleId">The VisibleId of the condition item</param>
        /// <returns>The condition item</returns>
        public async Task<ConditionItem> GetConditionItemAsync(int visibleId)
        {
            return await _persistenceService.ConditionItems
                    .FirstOrDefaultAsync(x => x.VisibleId == visibleId);
        }

        /// <summary>
        /// Add Condition item
        /// </summary>
        /// <param name="conditionItem">The conditionItem to add</param>
        /// <typeparam name="T">The condition item type</typeparam>
        /// <returns>A task</returns>
        public async Task AddConditionItemAsync<T>(T conditionItem) where T : ConditionItem
        {
            try
            {
                // A null item is ignored without any error being raised.
                if (!(conditionItem is null))
                {
                    _persistenceService.Add(conditionItem);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add condition item: {ex.Message}");
            }
        }

        /// <summary>
        /// Adds a collection of Condition items
        /// </summary>
        /// <param name="conditionItems">The conditionItems to add</param>
        /// <typeparam name="T">The condition item type</typeparam>
        /// <returns>A task</returns>
        public async Task AddConditionItemsAsync<T>(IEnumerable<T> conditionItems) where T : ConditionItem
        {
            try
            {
                if (conditionItems != null && conditionItems.Any())
                {
                    // If AddRange or the save throws, the error is logged, the items are no longer
                    // tracked and the error is passed on to the caller.
                    _persistenceService.AddRange(conditionItems);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add condition items: {ex.Message}");
                foreach (var conditionItem in conditionItems)
                {
                    _persistenceService.Entry(conditionItem).State = EntityState.Detached;
                }
                throw;
            }
        }

        /// <summary>
        /// Updates the condition item model after the user edits it in the app
        /// </summary>
        /// <param name="conditionItem">The condition item to update</param>
        /// <param name="updateStatus">Whether to update the condition item status</param>
        /// <returns>A task</returns>
        public async Task UpdateConditionItemAsync(ConditionItem conditionItem, bool updateStatus = true)
        {
            try
            {
                // With updateStatus false, the item is saved exactly as given. No status change is
                // made and the condition set and activity links are not touched.
                if (!updateStatus)
                {
                    _persistenceService.Update(conditionItem);
                    await _persistenceService.SaveChangesAsync();
                    return;
                }

                // Statuses are matched by their picklist Value, which is the enum member name.
                // Both Proposed and Draft entries must exist in Picklists, because their Id is
                // read below without a null check.
                const string statusDraft = nameof(Statuses.Draft);
                const string statusProposed = nameof(Statuses.Proposed);

                var proposedStatus = await _persistenceService.Picklists
                    .FirstOrDefaultAsync(p => p.Value == statusProposed);

                var draftStatus = await _persistenceService.Picklists
                    .FirstOrDefaultAsync(p => p.Value == statusDraft);

                if (conditionItem.ConditionSet != null)
                {
                    //update condition set where necessary
                    var conditionSet = await _persistenceService.ConditionSets.FirstOrDefaultAsync(s => s.Id == conditionItem.ConditionSet.Value);
                    // Only a set that is currently Proposed is moved back to Draft. A set in any
                    // other status is left as it is.
                    if (conditionSet != null && conditionSet.Status == proposedStatus.Id)
                    {
                        conditionSet.Status = draftStatus.Id;
                        _persistenceService.Update(conditionSet);
                        //update the link to the geotechnical set
                        await AddConditionSetLinkAsync(conditionItem, conditionSet.Id);
                    }
                }

                // Editing a Proposed item sends it back to Draft. An item in any other status
                // keeps that status.
                if (conditionItem.Status == proposedStatus.Id)
                {
                    //update the condition item
                    conditionItem.Status = draftStatus.Id;
                }

                _persistenceService.Update(conditionItem);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to update condition item: {ex.Message}");
            }
        }

        /// <summary>
        /// Updates the collection of condition item models after the user edits them in the app
        /// </summary>
        /// <param name="conditionItems">The condition items to update</param>
        /// <typeparam name="T">The condition item type</typeparam>
        /// <returns>A task</returns>
        public async Task UpdateConditionItemsAsync<T>(IEnumerable<T> conditionItems) where T : ConditionItem
        {
            try
            {
                if (conditionItems != null && conditionItems.Any())
                {
                    foreach (T conditionItem in conditionItems)
                    {
                        // Existence is checked against every stored condition item, not just items
                        // of type T.
                        var existingConditionItem = await _persistenceService.ConditionItems.CountAsync(x => x.Id == conditionItem.Id);
                        if (existingConditionItem == 0)
                        {
                            // AddConditionItemAsync saves on its own, so new items are committed
                            // one at a time. Updated items wait for the final save below.
                            await AddConditionItemAsync(conditionItem);
                        }
                        else
                        {
                            _persistenceService.Update(conditionItem);
                            //remove event links to conditionItems so the can be refretched/updated
                            await DeleteConditionItemLinksAsync(conditionItem);
                        }
                    }
                    // This save commits whatever tracked changes are still pending after the loop.
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to update condition items: {ex.Message}");
            }
        }

        /// <summary>
        /// Deletes the selected condition item model and its associated location and documents data
        /// </summary>
        /// <param name="conditionItem">The condition item to delete</param>
        /// <returns>A task</returns>
        public async Task DeleteConditionItemAsync(ConditionItem conditionItem)
        {
            try
            {
                // Nothing is written until the single SaveChangesAsync at the end. The item, its
                // activity link, its Nrmrs, its locations and its document rows are removed
                // together in that one save.
                _persistenceService.Remove(conditionItem);
                // Only the first activity link found for the item is removed here.
                var activityLink = await _persistenceService.ActivityConditionItems.FirstOrDefaultAsync(a => a.Entity == conditionItem.Id);
                if (activityLink != null)
                {
                    _persistenceService.Remove(activityLink);
                }

                var nrmrList = await _persistenceService.Nrmrs.Where(n => n.ConditionItem == conditionItem.Id).ToListAsync();
                _persistenceService.RemoveRange(nrmrList);

                //Collect location Ids
                List<Guid> locationIds = new List<Guid>();
                // Only the start, mid and end locations the item actually references are
                // collected. A null one is skipped.
                if (conditionItem.StartLocation != null) locationIds.Add((Guid)conditionItem.StartLocation);
                if (conditionItem.MidLocation != null) locationIds.Add((Guid)conditionItem.MidLocation);
                if (conditionItem.EndLocation != null) locationIds.Add((Guid)conditionItem.EndLocation);

                var locationsList = await _persistenceService.Locations.Where(l => locationIds.Contains(l.Id)).ToListAsync();
                _persistenceService.RemoveRange(locationsList);

                //Remove associated files
                var documentsFileList = await _persistenceService.Documents.Where(x => x.Entity.Value == conditionItem.Id).ToListAsync();
                foreach (var document in documentsFileList)
                {
                    var file = await _persistenceService.Files.FirstOrDefaultAsync(f => f.Id == document.File.Value);
                    _persistenceService.Remove(file);
                    // The stored file is deleted as the loop reaches it. This happens before the
                    // database rows are removed at the final save.
                    await _filesService.DeleteFileAsync(file.Id.ToString());
                    _persistenceService.Remove(document);
                }

                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to delete condition item: {ex.Message}");
            }
        }

        /// <summary>
        /// Disposes of the inner persistent service
        /// </summary>
        public void Dispose()
        {
            // The persistence service passed into the constructor is disposed here, so it must not
            // be shared with anything that outlives this service.
            _persistenceService.Dispose();
        }

        /// <summary>
        /// Converts a list of condition items to a dictionary of condition item summaries and associated condition items
        /// </summary>
        /// <param name="conditionItems">List of condition items</param>
        /// <returns>Dictionary of condition item summaries and associated condition items</returns>
        private async Task<Dictionary<ConditionItemSummary, ConditionItem>> GetDictionaryAsync(IEnumerable<ConditionItem> conditionItems)
        {
            // Both picklist groups must exist. Their Id is read without a null check, so a missing
            // group throws.
            var conditionItemsTypesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == nameof(GeotechnicalPicklistGroup.ConditionItemsTypes));
            var statusesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == nameof(GeotechnicalPicklistGroup.Statuses));

            var conditionItemTypesList = await _persistenceService.Picklists
                .Where(picklist => picklist.PicklistGroup == conditionItemsTypesGroup.Id)
                .ToDictionaryAsync(type => type.Id);
            var statusList = await _persistenceService.Picklists
                .Where(picklist => picklist.PicklistGroup == statusesGroup.Id)
                .ToDictionaryAsync(status => status.Id);

            var conditionItemDictionary = new Dictionary<ConditionItemSummary, ConditionItem>();

            foreach (var conditionItem in conditionItems)
            {
                ConditionItemSummary conditionSummary = new ConditionItemSummary();
                conditionSummary.ID = conditionItem.VisibleId;

                // Type and Status must point at entries in the ConditionItemsTypes and Statuses
                // groups. The dictionary indexer throws KeyNotFoundException for any other value,
                // and the cast throws when the value is null.
                var conType = conditionItemTypesList[(Guid)conditionItem.Type];
                conditionSummary.Type = conType.Value;

                var status = statusList[(Guid)conditionItem.Status];
                conditionSummary.Status = status.Value;

                conditionSummary.Description = conditionItem.Description;

                if (conditionItem.StartChainage != null)
                {
                    // Math.Round on a decimal uses banker's rounding, so a midpoint goes to the
                    // even integer: 12.5 becomes 12 and 13.5 becomes 14. 12.6 becomes 13.
                    conditionSummary.StartChainage = (int)Math.Round((decimal)conditionItem.StartChainage);
                }

                if (conditionItem.EndChainage != null)
                {
                    conditionSummary.EndChainage = (int)Math.Round((decimal)conditionItem.EndChainage);
                }

                // A set and an inventory item are looked up for every item. Summary fields stay at
                // their defaults when the item has neither.
                var conditionSet = await _persistenceService.ConditionSets.FirstOrDefaultAsync(x => x.Id == conditionItem.ConditionSet);
                if (conditionSet != null)
                {
                    conditionSummary.Set = conditionSet.VisibleId;
                    conditionSummary.CS641FeatureGrade = conditionSet.CS641FeatureGrade;
                }

                var inventoryItem = await _persistenceService.InventoryItems.FirstOrDefaultAsync(x => x.Id == conditionItem.InventoryItem);
                if (inventoryItem != null)
                {
                    conditionSummary.InventoryItem = inventoryItem.VisibleId;
                }

                // Dictionary.Add throws if an equal summary key is already present.
                conditionItemDictionary.Add(conditionSummary, conditionItem);
            }
            return conditionItemDictionary;
        }

        /// <summary>
        /// Deletes the links from the Condition items to the activity
        /// </summary>
        /// <param name="conditionItem">The condition item .</param>
        /// <returns>A task</returns>
        private async Task DeleteConditionItemLinksAsync(ConditionItem conditionItem)
        {
            // Only the first matching link is removed. The save here commits everything tracked so
            // far, not only this removal.
            var activityConditionItem = _persistenceService.ActivityConditionItems.FirstOrDefault(a => a.Entity == conditionItem.Id);
            if (activityConditionItem != null)
            {
                _persistenceService.Remove(activityConditionItem);
            }
            await _persistenceService.SaveChangesAsync();
        }

        /// <summary>
        /// Adds the condition set link.
        /// </summary>
        /// <param name="conditionItem">The condition item.</param>
        /// <param name="conditionSetId">The condition set identifier.</param>
        private async Task AddConditionSetLinkAsync(ConditionItem conditionItem, Guid conditionSetId)
        {
            // The new set link copies its activity and date from the item's activity link, so the
            // item must already have one.
            var activityConditionItem = await _persistenceService.ActivityConditionItems.FirstOrDefaultAsync(ac => ac.Entity == conditionItem.Id);

            // Any existing link for the set is replaced rather than a second one being added.
            var exists = await _persistenceService.ActivityConditionSets.FirstOrDefaultAsync(x => x.Entity == conditionSetId);
            if (exists != null)
            {
                _persistenceService.Remove(exists);
            }
            var activityCS = new ActivityConditionSet
            {
                Activity = activityConditionItem.Activity,
                Entity = conditionSetId,
                IsConfirmation = false,
                Date = activityConditionItem.Date
            };
            _persistenceService.Add(activityCS);

            await _persistenceService.SaveChangesAsync();
        }
    }
}
