/*
 * Connects a remote asset data service to a local package database for geotechnical assets. The
 * download overloads fetch assets remotely. The add and update methods wrap them in the extended
 * stored form and save them. The read methods query the stored tables or build dictionaries keyed
 * by summaries for display. All database work goes through one persistence context that this
 * service holds and disposes with itself, so anything staged by one call stays tracked until a
 * save or until the failed-delete rollback resets it. Remote and write errors are logged with the
 * package id, and only AddAssetsAsync rethrows.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using MvvmCross.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Microsoft.EntityFrameworkCore;
using Cydaria.Cobalt.SDK.Models.Files;

namespace Cydaria.Cobalt.App.Services.GeotechnicalAssets
{
    /// <summary>
    /// One instance serves one package, and the package id is used only to tag log messages.
    /// </summary>
    public class GeotechnicalAssetsService : IGeotechnicalAssetsService, IDisposable
    {
        private readonly IAssetsDataService _assetsDataService;
        private readonly IFilesService _filesService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        private readonly Guid _packageId;

        public GeotechnicalAssetsService(IAssetsDataService assetsDataService, IFilesService filesService, PackagePersistenceService packagePersistenceService, IMvxLog log, Guid packageId)
        {
            _assetsDataService = assetsDataService;
            _filesService = filesService;
            _persistenceService = packagePersistenceService;
            _log = log;
            _packageId = packageId;
        }

        #region Assets

        /// <summary>
        /// Passes null parameters, unlike the overload below that sets asset ids, and returns only
        /// the Results of the page. On failure the error is logged and null is returned instead of
        /// an empty sequence, so callers must check for null.
        /// </summary>
        public async Task<IEnumerable<GeotechnicalAsset>> DownloadAssetsAsync()
        {
            PagedResult<GeotechnicalAsset> response = null;

            try
            {                 
                response = await _assetsDataService.GetAssetsAsync(null);
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to download assets: {ex.Message}");
            }

            return response?.Results;   
        }

        /// <summary>
        /// Limits the request to the given ids, and on failure it also logs and returns null.
        /// </summary>
        public async Task<IEnumerable<GeotechnicalAsset>> DownloadAssetsAsync(IEnumerable<Guid> assetIds)
        {
            PagedResult<GeotechnicalAsset> response = null;

            try
            {
                response = await _assetsDataService.GetAssetsAsync(
                    new GetAssetsParameters()
                    {
                        GeotechnicalAssetsIds = assetIds
                    }
                );
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to download assets: {ex.Message}");
            }

            return response?.Results;
        }

        /// <summary>
        /// Unlike the other two overloads, it returns the service result directly rather than a
        /// page's Results, and on failure it returns an empty list instead of null.
        /// </summary>
        public async Task<IEnumerable<GeotechnicalAsset>> DownloadAssetsAsync(String extents)
        {
            try
            {
                GetAssetsWithinExtentsParameters parameters = new GetAssetsWithinExtentsParameters { Extents = extents };

                return await _assetsDataService.GetAssetsWithinExtentsAsync(parameters);
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to download assets: {ex.Message}");

                return new List<GeotechnicalAsset>();
            }
        }

        /// <summary>
        /// Loads every stored asset, and unlike the download methods it does not catch errors.
        /// </summary>
        public async Task<IEnumerable<GeotechnicalAssetExtended>> GetAssetsAsync()
        {
            return await _persistenceService.GeotechnicalAssets.ToListAsync();
        }

        public async Task<IDictionary<GeotechnicalAssetSummary, GeotechnicalAssetExtended>> GetAssetsDictionaryAsync()
        {
            var assets = await _persistenceService.GeotechnicalAssets.ToListAsync();

            return await GetDictionaryAsync(assets);
        }

        public async Task<IDictionary<GeotechnicalAssetSummary, GeotechnicalAssetExtended>> GetActivityAssetsDictionaryAsync(Guid activityId)
        {
            // Inner join of stored assets with activity-asset links on the asset id, filtered to
            // the activity, so only assets linked to it are returned. An asset with two links to
            // the same activity appears twice.
            var assets = _persistenceService.GeotechnicalAssets.Join(_persistenceService.ActivityAssets, a => a.Id, aa => aa.Entity, (a, aa) => new { a, aa })
                .Where(h => h.aa.Activity == activityId)
                .Select(h => h.a); ;

            var assetsList = new List<GeotechnicalAssetExtended>();
            // AddRange enumerates the query synchronously, so the database is queried here rather
            // than through ToListAsync.
            assetsList.AddRange(assets);

            return await GetDictionaryAsync(assetsList);
        }

        /// <summary>
        /// Builds a display summary for each stored asset, keyed by that summary. Each asset must
        /// have a type and a status present in the TYPE and Statuses picklist groups. Otherwise the
        /// indexer or Value throws, and nothing is caught here.
        /// </summary>
        private async Task<Dictionary<GeotechnicalAssetSummary, GeotechnicalAssetExtended>> GetDictionaryAsync(IEnumerable<GeotechnicalAssetExtended> assets)
        {
            // Both picklist groups must exist by name. If one is missing, this yields null and the
            // Id lookups below throw.
            var assetTypesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.TYPE.ToString());

            var statusesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.Statuses.ToString());

            // Keying picklists by id lets each asset's Type and Status guid be resolved by a
            // direct lookup.
            var assetTypesPicklists = await _persistenceService.Picklists.Where(picklist => picklist.PicklistGroup == assetTypesGroup.Id)
                .ToDictionaryAsync(type => type.Id);

            var assetStatusesPicklists = await _persistenceService.Picklists.Where(picklist => picklist.PicklistGroup == statusesGroup.Id)
                .ToDictionaryAsync(status => status.Id);

            // Areas are loaded once for the whole set. An asset whose Area matches none of them
            // gets a null area name in its summary.
            var areas = _persistenceService.Areas.ToListAsync().Result;

            var assetsDictionary = new Dictionary<GeotechnicalAssetSummary, GeotechnicalAssetExtended>();

            foreach (var asset in assets)
            {
                var area = areas.FirstOrDefault(x => x.Id == asset.Area);

                var assetType = assetTypesPicklists[asset.Type.Value];

                var assetStatus = assetStatusesPicklists[asset.Status.Value];

                // Loads the asset's EndLocation with one query per asset, and its chainage becomes
                // the summary length.
                var startLocation = await _persistenceService.Locations.FirstOrDefaultAsync(x => x.Id == asset.EndLocation);

                var assetSummary = new GeotechnicalAssetSummary
                {
                    ID = asset.VisibleId,
                    InspectionStatus = asset.InspectionStatus.ToString(),
                    LastSynced = asset.LastSynced,
                    Area = area?.Name,
                    Road = asset.Road,
                    Type = assetType.Value,
                    Status = assetStatus.Value,
                    LastPartialInspectionDate = asset.LastPartialInspectionDate,
                    LastCompleteInspectionDate = asset.LastCompleteInspectionDate
                };

                // Chainage is nullable, and when it is null Length keeps its default. Example: a
                // chainage of 152.6 gives a length of 153, and because Math.Round uses banker's
                // rounding, 152.5 gives 152.
                if (startLocation.Chainage != null)
                {
                    assetSummary.Length = Math.Round((double) startLocation.Chainage);
                }

                // Dictionary.Add throws on a key equal to one already added, and that fails the
                // whole call.
                assetsDictionary.Add(assetSummary, asset);
            }

            return assetsDictionary;
        }

        /// <summary>
        /// Works on collections the caller has already loaded and touches no database. One picklist
        /// dictionary serves both types and statuses, so the list must hold entries from both
        /// groups. ToDictionary throws if the same id appears twice in either input.
        /// </summary>
        public IDictionary<GeotechnicalAssetSummaryTrimmed, GeotechnicalAsset> GetAssetsDictionaryAsync(IEnumerable<GeotechnicalAsset> assets, IEnumerable<Area> areas, IEnumerable<Picklist> picklists)
        {
            var areasDictionary = areas.ToDictionary(a => a.Id);

            var picklistDictionary = picklists.ToDictionary(p => p.Id);

            var assetsDictionary = new Dictionary<GeotechnicalAssetSummaryTrimmed, GeotechnicalAsset>();

            foreach (var asset in assets)
            {
                // The indexer throws if the asset has no area or its area id is not in the given
                // areas, and the same holds for type and status below.
                var area = areasDictionary[asset.Area.Value];

                var assetType = picklistDictionary[asset.Type.Value];

                var assetStatus = picklistDictionary[asset.Status.Value];

                var assetSummary = new GeotechnicalAssetSummaryTrimmed
                {
                    ID = asset.VisibleId,
                    Area = area?.Name,
                    Road = asset.Road,
                    Type = assetType.Value,
                    Status = assetStatus.Value,
                    LastCompleteInspectionDate = asset.LastCompleteInspectionDate
                };

                assetsDictionary.Add(assetSummary, asset);
            }

            return assetsDictionary;
        }

        /// <summary>
        /// Counts the stored assets in the database without loading them.
        /// </summary>
        public async Task<int> GetAssetCountAsync()
        {
            return await _persistenceService.GeotechnicalAssets.CountAsync();
        }

        /// <summary>
        /// Returns null when no stored asset has this id, and the int overload below does the same
        /// for VisibleId.
        /// </summary>
        public async Task<GeotechnicalAssetExtended> GetAssetAsync(Guid assetId)
        {
            return await _persistenceService.GeotechnicalAssets.FirstOrDefaultAsync(x => x.Id == assetId);
        }

        public async Task<GeotechnicalAssetExtended> GetAssetAsync(int visibleId)
        {
            return await _persistenceService.GeotechnicalAssets.FirstOrDefaultAsync(x => x.VisibleId == visibleId);
        }

        /// <summary>
        /// A null asset is ignored. A save failure is logged and not rethrown, and the added entity
        /// stays staged in the shared context.
        /// </summary>
        public async Task AddAssetAsync(GeotechnicalAssetExtended asset)
        {
            try
            {
                if (asset != null)
                {
                    _persistenceService.Add(asset);

                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add asset: {ex.Message}");
            }
        }

        public async Task AddAssetsAsync(IEnumerable<GeotechnicalAsset> assets)
        {
            try
            {
                if (assets != null && assets.Any())
                {
                    // Wraps each asset with false as the second argument, while UpdateAssetsAsync
                    // passes true. A null or empty input saves nothing.
                    var assetExtended = assets.Select(a => new GeotechnicalAssetExtended(a, false));

                    _persistenceService.AddRange(assetExtended);

                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add assets: {ex.Message}");
                // Unlike the single-asset add, this rethrows after logging, so callers see the
                // failure.
                throw;
            }
        }

        public async Task UpdateAssetAsync(GeotechnicalAssetExtended asset)
        {
            try
            {
                // Assets that were NOT_DOWNLOADED or SYNCED become AVAILABLE before saving, and
                // any other status is kept. A null asset throws here, and the error is logged, not
                // rethrown.
                if (asset.InspectionStatus == InspectionStatus.NOT_DOWNLOADED || asset.InspectionStatus == InspectionStatus.SYNCED)
                {
                    asset.InspectionStatus = InspectionStatus.AVAILABLE;
                }

                _persistenceService.Update(asset);

                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to update asset: {ex.Message}");
            }
        }

        public async Task UpdateAssetsAsync(IEnumerable<GeotechnicalAsset> assets)
        {
            try
            {
                // Select is lazy, so UpdateRange and DeleteAssetsLinksAsync each enumerate it and
                // build their own wrappers. The link removal reads only each wrapper's Id.
                var assetsExtended = assets.Select(a => new GeotechnicalAssetExtended(a, true));

                _persistenceService.UpdateRange(assetsExtended);

                // That method saves on its own, so the updates staged above are written by its
                // saves before the final save here.
                await DeleteAssetsLinksAsync(assetsExtended);
                
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to update assets: {ex.Message}");
            }
        }

        /// <summary>
        /// Removes the asset and every record hanging off it, then saves once at the end, so
        /// nothing is deleted from the database unless the whole graph was staged. A failure is
        /// only logged, and the removals staged so far are undone in the context.
        /// </summary>
        public async Task DeleteAssetAsync(GeotechnicalAssetExtended asset)
        {
            try
            {
                // Remove only stages the deletion, and nothing reaches the database until the save
                // at the end.
                _persistenceService.Remove(asset);

                var assetLink = await _persistenceService.ActivityAssets.FirstOrDefaultAsync(a => a.Entity == asset.Id);

                if (assetLink != null)
                {
                    _persistenceService.Remove(assetLink);
                }

                // Documents for the asset and for every child found below are collected here and
                // handled together at the end with their files.
                var documents = await _persistenceService.Documents.Where(x => x.Entity.Value == asset.Id).ToListAsync();

                // StartLocation and EndLocation must both be set, because Value throws otherwise
                // and the catch rolls back. Child locations are added to this list and removed in
                // one batch.
                List<Guid> locationIds = new List<Guid> { asset.StartLocation.Value, asset.EndLocation.Value };

                var slopeGeometries = await _persistenceService.SlopeGeometries.Where((i) => i.GeotechnicalAsset.Value == asset.Id).ToListAsync();

                foreach (var slopeGeometry in slopeGeometries)
                {
                    var slopeGeometryLink = await _persistenceService.ActivitySlopeGeometries.FirstOrDefaultAsync(a => a.Entity == slopeGeometry.Id);

                    if (slopeGeometryLink != null)
                    {
                        _persistenceService.Remove(slopeGeometryLink);
                    }
                    
                    locationIds.Add(slopeGeometry.Location.Value);

                    documents.AddRange(await _persistenceService.Documents.Where(x => x.Entity.Value == slopeGeometry.Id).ToListAsync());

                    _persistenceService.Remove(slopeGeometry);
                }

                // NRMRs are collected from inventory items, condition items and condition sets,
                // then removed in one batch after the condition sets loop.
                var nrmrs = new List<NonRoutineMaintenanceRequirement>();

                // Starts with condition items tied directly to the asset. The inventory loop adds
                // those tied to each inventory item, so the condition loop covers both.
                var conditionItems = await _persistenceService.ConditionItems.Where(c => c.GeotechnicalAsset == asset.Id).ToListAsync();

                var inventoryItems = await _persistenceService.InventoryItems.Where(i => i.GeotechnicalAsset.Value == asset.Id).ToListAsync();

                foreach (var inventoryItem in inventoryItems)
                {
                    var inventoryItemLink = await _persistenceService.ActivityInventoryItems.FirstOrDefaultAsync(a => a.Entity == inventoryItem.Id);

                    if (inventoryItemLink != null)
                    {
                        _persistenceService.Remove(inventoryItemLink);
                    }

                    conditionItems.AddRange(await _persistenceService.ConditionItems.Where(c => c.InventoryItem == inventoryItem.Id).ToListAsync());

                    nrmrs.AddRange(await _persistenceService.Nrmrs.Where(n => n.InventoryItem == inventoryItem.Id).ToListAsync());

                    locationIds.Add(inventoryItem.StartLocation.Value);

                    documents.AddRange(await _persistenceService.Documents.Where(x => x.Entity.Value == inventoryItem.Id).ToListAsync());

                    // Mid and end locations are optional, so only ids that are set are added.
                    if (inventoryItem.MidLocation != null)
                    {
                        locationIds.Add((Guid) inventoryItem.MidLocation);
                    }

                    if (inventoryItem.EndLocation != null)
                    {
                        locationIds.Add((Guid) inventoryItem.EndLocation);
                    }

                    _persistenceService.Remove(inventoryItem);
                }

                // Must run after the inventory loop, which adds more entries to conditionItems.
                foreach (var conditionItem in conditionItems)
                {
                    var conditionItemLink = await _persistenceService.ActivityConditionItems.FirstOrDefaultAsync(a => a.Entity == conditionItem.Id);

                    if (conditionItemLink != null)
                    {
                        _persistenceService.Remove(conditionItemLink);
                    }

                    nrmrs.AddRange(await _persistenceService.Nrmrs.Where(n => n.ConditionItem == conditionItem.Id).ToListAsync());

                    locationIds.Add(conditionItem.StartLocation.Value);

                    documents.AddRange(await _persistenceService.Documents.Where(x => x.Entity.Value == conditionItem.Id).ToListAsync());

                    if (conditionItem.MidLocation != null)
                    {
                        locationIds.Add((Guid) conditionItem.MidLocation);
                    }

                    if (conditionItem.EndLocation != null)
                    {
                        locationIds.Add((Guid) conditionItem.EndLocation);
                    }

                    _persistenceService.Remove(conditionItem);
                }

                // Fetches all gathered locations in one query, and ids with no stored location are
                // simply not returned.
                var locations = await _persistenceService.Locations.Where(l => locationIds.Contains(l.Id)).ToListAsync();

                _persistenceService.RemoveRange(locations);

                var conditionSets = await _persistenceService.ConditionSets.Where(c => c.GeotechnicalAsset == asset.Id).ToListAsync();

                foreach (var conditionSet in conditionSets)
                {
                    var conditionSetLink = await _persistenceService.ActivityConditionSets.FirstOrDefaultAsync(a => a.Entity == conditionSet.Id);

                    if (conditionSetLink != null)
                    {
                        _persistenceService.Remove(conditionSetLink);
                    }

                    nrmrs.AddRange(await _persistenceService.Nrmrs.Where(n => n.ConditionSet == conditionSet.Id).ToListAsync());

                    documents.AddRange(await _persistenceService.Documents.Where(x => x.Entity.Value == conditionSet.Id).ToListAsync());

                    _persistenceService.Remove(conditionSet);
                }
                
                // Placed after the condition sets loop so NRMRs from all three sources are
                // included.
                _persistenceService.RemoveRange(nrmrs);

                var inventorySets = await _persistenceService.InventorySets.Where(i => i.GeotechnicalAsset == asset.Id).ToListAsync();

                foreach (var inventorySet in inventorySets)
                {
                    var inventorySetLink = await _persistenceService.ActivityInventorySets.FirstOrDefaultAsync(a => a.Entity == inventorySet.Id);

                    if (inventorySetLink != null)
                    {
                        _persistenceService.Remove(inventorySetLink);
                    }
                    
                    documents.AddRange(await _persistenceService.Documents.Where(x => x.Entity.Value == inventorySet.Id).ToListAsync());
                    
                    _persistenceService.Remove(inventorySet);
                }

                // Each document's File must be set and match a stored file, or Value or file.Id
                // throws and the catch rolls back. The files service call runs at once rather than
                // at the save.
                foreach (var document in documents)
                {
                    var file = await _persistenceService.Files.FirstOrDefaultAsync((f) => f.Id == document.File.Value);

                    _persistenceService.Remove(file);
                    
                    await _filesService.DeleteFileAsync(file.Id.ToString());

                    _persistenceService.Remove(document);
                }

                // One save writes every staged removal together.
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // Resets every entity the context tracks as Deleted back to Unchanged, so the
                // failed delete is not written by a later save. This also resets deletions staged
                // by earlier calls on the same context.
                foreach (var entry in _persistenceService.ChangeTracker.Entries().Where(e => e.State == EntityState.Deleted).ToList())
                {
                    entry.State = EntityState.Unchanged;
                }

                _log.Error(ex, $"Package ID: {_packageId}. Failed to delete asset: {ex.Message}");
            }
        }

        //Delete links to assets created at mobile, if the asset has been updated with corporate data
        private async Task DeleteAssetsLinksAsync(IEnumerable<GeotechnicalAssetExtended> assets)
        {
            // Saves after each asset and once more after the loop, so even with no assets it
            // writes whatever the context has staged.
            foreach (var asset in assets)
            {
                var assetLink = _persistenceService.ActivityAssets.FirstOrDefault(a => a.Entity == asset.Id);

                if (assetLink != null)
                {
                    _persistenceService.Remove(assetLink);
                }

                await _persistenceService.SaveChangesAsync();
            }
            await _persistenceService.SaveChangesAsync();
        }
        
        public void Dispose()
        {
           // Disposes the shared persistence context, so this service must not be used afterwards.
           _persistenceService.Dispose();
        }
        
        #endregion
    }
}
