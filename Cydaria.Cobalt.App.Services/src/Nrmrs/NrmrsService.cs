/*
 * Downloads non-routine maintenance requirements (NRMRs) for geotechnical assets from a remote
 * data service and stores them in a package's local database. It also answers queries, builds
 * display summaries and applies edits over the stored records. For each asset, the download
 * methods collect the ids of its inventory items and condition sets from the local store and of
 * its condition items from the condition item service. They then start one remote request per
 * parent id and hand each combined result list to the add or update methods. Reads filter the
 * local Nrmrs set by whichever parent foreign key matches the requested entity type.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Nrmrs
{
    public class NrmrsService : INrmrsService, IDisposable
    {
        private readonly INonRoutineMaintenanceRequirementsDataService _nrmrsDataService;
        private readonly IConditionItemsService _conditionItemsService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only to tag log messages, so failures from different packages can be told apart.
        /// </summary>
        private readonly Guid _packageId;

        public NrmrsService(INonRoutineMaintenanceRequirementsDataService nrmrsDataService, IConditionItemsService conditionItemsService, PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _nrmrsDataService = nrmrsDataService;
            _conditionItemsService = conditionItemsService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        /// <summary>
        /// Inserts every NRMR found for the given assets as new rows. Local lookups are awaited one
        /// asset at a time, but the remote downloads are only started inside the loop and all
        /// awaited together afterwards. Each asset adds three tasks, so two assets give six result
        /// lists, each saved with its own SaveChanges call. Errors are logged and rethrown.
        /// </summary>
        public async Task DownloadAndPersistNrmrsAsync(IEnumerable<Guid> assetIds)
        {
            try
            {
                var nrmrRequests = new List<Task<IEnumerable<NonRoutineMaintenanceRequirement>>>();
                foreach (var id in assetIds)
                {
                    var inventoryItems = await _persistenceService.InventoryItems.Where(i => i.GeotechnicalAsset == id).ToListAsync();
                    var inventoryItemIds = inventoryItems.Select(i => i.Id);

                    var conditionItems = await _conditionItemsService.GetConditionItemsAsync(EntityType.GeotechnicalAsset, id);
                    var conditionItemIds = conditionItems.Select(c => c.Id);

                    var conditionSets = await _persistenceService.ConditionSets.Where(cs => cs.GeotechnicalAsset == id).ToListAsync();
                    var conditionSetIds = conditionSets.Select(cs => cs.Id);

                    nrmrRequests.Add(DownloadNrmrsAsync(EntityType.InventoryItem, inventoryItemIds));
                    nrmrRequests.Add(DownloadNrmrsAsync(EntityType.ConditionItem, conditionItemIds));
                    nrmrRequests.Add(DownloadNrmrsAsync(EntityType.ConditionSet, conditionSetIds));
                }

                // Saving starts only after every download has finished, so if any download faults,
                // the await throws and nothing from this call is stored.
                var downloadedNrmrs = await Task.WhenAll(nrmrRequests);
                foreach (var nrmrs in downloadedNrmrs)
                {
                    // AddNrmrsAsync logs and rethrows, so a save failure is logged there and again
                    // by the catch below.
                    await AddNrmrsAsync(nrmrs.ToList());
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to download non routine maintenance requirements: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Same gathering and download steps as DownloadAndPersistNrmrsAsync, but each list goes
        /// through UpdateNrmrsAsync, which inserts unknown ids and updates known ones. Here
        /// exceptions are logged and not rethrown, so the returned task completes normally even
        /// when a download fails.
        /// </summary>
        public async Task DownloadAndUpdateNrmrsAsync(IEnumerable<Guid> assetIds)
        {
            try
            {
                var nrmrRequests = new List<Task<IEnumerable<NonRoutineMaintenanceRequirement>>>();
                foreach (var id in assetIds)
                {
                    var inventoryItems = await _persistenceService.InventoryItems.Where(i => i.GeotechnicalAsset == id).ToListAsync();
                    var inventoryItemIds = inventoryItems.Select(i => i.Id);

                    var conditionItems = await _conditionItemsService.GetConditionItemsAsync(EntityType.GeotechnicalAsset, id);
                    var conditionItemIds = conditionItems.Select(c => c.Id);

                    var conditionSets = await _persistenceService.ConditionSets.Where(cs => cs.GeotechnicalAsset == id).ToListAsync();
                    var conditionSetIds = conditionSets.Select(cs => cs.Id);

                    nrmrRequests.Add(DownloadNrmrsAsync(EntityType.InventoryItem, inventoryItemIds));
                    nrmrRequests.Add(DownloadNrmrsAsync(EntityType.ConditionItem, conditionItemIds));
                    nrmrRequests.Add(DownloadNrmrsAsync(EntityType.ConditionSet, conditionSetIds));
                }

                var downloadedNrmrs = await Task.WhenAll(nrmrRequests);
                foreach (var nrmrs in downloadedNrmrs)
                {
                    await UpdateNrmrsAsync(nrmrs.ToList());
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to download non routine maintenance requirements: {ex.Message}");
            }
        }

        /// <summary>
        /// Starts one request per parent id at once and flattens the per-parent lists into one
        /// sequence. For example, three inventory items with two NRMRs each give six results. An
        /// empty id list gives an empty result, because WhenAll over no tasks completes with an
        /// empty array.
        /// </summary>
        public async Task<IEnumerable<NonRoutineMaintenanceRequirement>> DownloadNrmrsAsync(EntityType parentEntityType, IEnumerable<Guid> ids)
        {
            var nrmrTasks = new List<Task<IEnumerable<NonRoutineMaintenanceRequirement>>>();
            foreach (var id in ids)
            {
                nrmrTasks.Add(DownloadNrmrsAsync(parentEntityType, id));
            }
            var nrmrsResult = await Task.WhenAll(nrmrTasks);
            return nrmrsResult.SelectMany(x => x);
        }

        /// <summary>
        /// Sets exactly one filter property, chosen by the parent type. For any other entity type
        /// no filter id is set. Returns null when the data service returns no response object.
        /// </summary>
        public async Task<IEnumerable<NonRoutineMaintenanceRequirement>> DownloadNrmrsAsync(EntityType parentEntityType, Guid parentId)
        {
            var parameters = new GetNRMRsParameters();

            switch (parentEntityType)
            {
                case EntityType.InventoryItem: parameters.InventoryItemId = parentId; break;
                case EntityType.ConditionItem: parameters.ConditionItemId = parentId; break;
                case EntityType.ConditionSet: parameters.ConditionSetId = parentId; break;
            }

            return (await _nrmrsDataService.GetNonRoutineMaintenanceRequirementsAsync(parameters))?.Results;
        }

        /// <summary>
        /// The parent keys are nullable, hence .Value in each filter. Any entity type other than
        /// the three handled returns null rather than an empty list.
        /// </summary>
        public async Task<IEnumerable<NrmrExtended>> GetNrmrsAsync(EntityType parentEntityType, Guid parentId)
        {
            switch (parentEntityType)
            {
                case EntityType.InventoryItem: return await _persistenceService.Nrmrs.Where(x => x.InventoryItem.Value == parentId).ToListAsync();
                case EntityType.ConditionItem: return await _persistenceService.Nrmrs.Where(x => x.ConditionItem.Value == parentId).ToListAsync();
                case EntityType.ConditionSet: return await _persistenceService.Nrmrs.Where(x => x.ConditionSet.Value == parentId).ToListAsync();
            }
            return null;
        }

        /// <summary>
        /// The count runs in the database, so no rows are loaded. Unhandled entity types give 0.
        /// </summary>
        public async Task<int> GetNrmrsCountAsync(EntityType parentEntityType, Guid parentId)
        {
            switch (parentEntityType)
            {
                case EntityType.InventoryItem: return await _persistenceService.Nrmrs.Where(x => x.InventoryItem.Value == parentId).CountAsync();
                case EntityType.ConditionItem: return await _persistenceService.Nrmrs.Where(x => x.ConditionItem.Value == parentId).CountAsync();
                case EntityType.ConditionSet: return await _persistenceService.Nrmrs.Where(x => x.ConditionSet.Value == parentId).CountAsync();
            }
            return 0;
        }

        /// <summary>
        /// Returns null when no stored record has this id.
        /// </summary>
        public async Task<NrmrExtended> GetNrmrAsync(Guid nrmrId)
        {
            return await _persistenceService.Nrmrs.FirstOrDefaultAsync(x => x.Id == nrmrId);
        }

        /// <summary>
        /// Looks up by the numeric visible id rather than the Guid. Returns null when none matches.
        /// </summary>
        public async Task<NrmrExtended> GetNrmrAsync(int visibleId)
        {
            return await _persistenceService.Nrmrs.FirstOrDefaultAsync(x => x.VisibleId == visibleId);
        }

        /// <summary>
        /// Maps a display summary to each stored NRMR of the parent. The three picklist groups are
        /// found by matching their Name to the enum member names. Each group's entries are then
        /// loaded into a dictionary keyed by picklist id, so each NRMR's Frequency, FrequencyUnit
        /// and Type ids can be turned into display values without further queries.
        /// </summary>
        public async Task<IDictionary<NrmrSummary, NrmrExtended>> GetNrmrsDictionaryAsync(EntityType parentEntityType, Guid parentId)
        {
            var nrmrs = await GetNrmrsAsync(parentEntityType, parentId);

            var frequenciesGroup = await _persistenceService.PicklistGroups.FirstOrDefaultAsync(p => p.Name == GeotechnicalPicklistGroup.NrmrFrequency.ToString());
            var frequencyUnitsGroup = await _persistenceService.PicklistGroups.FirstOrDefaultAsync(p => p.Name == GeotechnicalPicklistGroup.NrmrFrequencyUnit.ToString());
            var typesGroup = await _persistenceService.PicklistGroups.FirstOrDefaultAsync(p => p.Name == GeotechnicalPicklistGroup.NrmrType.ToString());

            var frequencies = await _persistenceService.Picklists.Where(picklist => picklist.PicklistGroup == frequenciesGroup.Id).ToDictionaryAsync(frequency => frequency.Id);
            var frequencyUnits = await _persistenceService.Picklists.Where(picklist => picklist.PicklistGroup == frequencyUnitsGroup.Id).ToDictionaryAsync(frequencyUnit => frequencyUnit.Id);
            var types = await _persistenceService.Picklists.Where(picklist => picklist.PicklistGroup == typesGroup.Id).ToDictionaryAsync(type => type.Id);

            var summaryDictionary = new Dictionary<NrmrSummary, NrmrExtended>();
            foreach (var nrmr in nrmrs)
            {
                var summary = new NrmrSummary
                {
                    ID = nrmr.VisibleId,
                    IsToBeConfirmed = nrmr.IsToBeConfirmed,
                };

                if (nrmr.Frequency.HasValue)
                {
                    // The dictionary indexer throws KeyNotFoundException if the stored id is not
                    // an entry of the frequency group. The same holds for units and types below.
                    var frequency = frequencies[nrmr.Frequency.Value];
                    summary.Frequency = frequency.Value;
                }

                if (nrmr.FrequencyUnit.HasValue)
                {
                    var frequencyUnit = frequencyUnits[nrmr.FrequencyUnit.Value];
                    summary.FrequencyUnit = frequencyUnit.Value;
                }

                if (nrmr.Type.HasValue)
                {
                    var type = types[nrmr.Type.Value];
                    summary.Type = type.Value;
                }

                // Add throws ArgumentException if an equal key is already present. What counts as
                // equal depends on NrmrSummary's own equality.
                summaryDictionary.Add(summary, nrmr);
            }

            return summaryDictionary;
        }

        /// <summary>
        /// A null argument is ignored. Errors are logged and not rethrown.
        /// </summary>
        public async Task AddNrmrAsync(NrmrExtended nrmr)
        {
            try
            {
                if (nrmr != null)
                {
                    _persistenceService.Add(nrmr);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to add non routine maintenance requirement: {ex.Message}");
            }
        }

        /// <summary>
        /// Each SDK record is wrapped in a new NrmrExtended. The Select is deferred, so the
        /// wrapping happens as AddRange enumerates it. Null or empty input saves nothing. Unlike
        /// the single-item add, this rethrows after logging, which lets
        /// DownloadAndPersistNrmrsAsync see the failure.
        /// </summary>
        public async Task AddNrmrsAsync(IEnumerable<NonRoutineMaintenanceRequirement> nrmrs)
        {
            try
            {
                if (nrmrs != null && nrmrs.Any())
                {
                    var addRequests = nrmrs.Select(a => new NrmrExtended(a));

                    _persistenceService.AddRange(addRequests);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to add non routine maintenance requirements: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Sets HasBeenEdited before saving so the flag is stored with the change. The bulk
        /// UpdateNrmrsAsync does not set this flag.
        /// </summary>
        public async Task UpdateNrmrAsync(NrmrExtended nrmr)
        {
            try
            {
                nrmr.HasBeenEdited = true;
                _persistenceService.Update(nrmr);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to update non routine maintenance requirement: {ex.Message}");
            }
        }

        /// <summary>
        /// Upserts downloaded records. The loop checks each id with a count query. Ids not yet
        /// stored go through AddNrmrAsync, which saves at once. Ids already stored are marked for
        /// update and saved together by the single SaveChanges after the loop. Errors are logged
        /// and not rethrown.
        /// </summary>
        public async Task UpdateNrmrsAsync(IEnumerable<NonRoutineMaintenanceRequirement> nrmrs)
        {
            try
            {
                if (nrmrs == null || !nrmrs.Any())
                {
                    return;
                }
                var updateRequests = nrmrs.Select(a => new NrmrExtended(a));

                foreach (var nrmr in updateRequests)
                {
                    if (await _persistenceService.Nrmrs.Where(x => x.Id == nrmr.Id).CountAsync() == 0)
                    {
                        // AddNrmrAsync catches its own errors, so a failed insert is logged there
                        // and the loop carries on with the remaining records.
                        await AddNrmrAsync(nrmr);
                    }
                    else
                    {
                        // Update marks the new wrapper, which carries the stored row's id, as
                        // modified. The change is written only by the SaveChanges after the loop.
                        _persistenceService.Update(nrmr);
                    }
                }

                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to update non routine maintenance requirements: {ex.Message}");
            }
        }

        /// <summary>
        /// Removes the given record and saves at once. Errors are logged and not rethrown.
        /// </summary>
        public async Task DeleteNrmrAsync(NrmrExtended nrmr)
        {
            try
            {
                _persistenceService.Remove(nrmr);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to delete non routine maintenance requirement: {ex.Message}");
            }
        }

        /// <summary>
        /// Disposes the persistence service that was passed into the constructor. That service then
        /// cannot be used through this instance or through any other holder after this call.
        /// </summary>
        public void Dispose()
        {
            _persistenceService.Dispose();
        }
    }
}
