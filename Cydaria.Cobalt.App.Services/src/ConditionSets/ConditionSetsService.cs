/*
 * Moves condition sets between a remote data service and a local package store, and turns stored
 * sets into display summaries. Downloads send one request per geotechnical asset and flatten the
 * results. The add and update paths wrap each SDK record in a ConditionSetExtended before writing
 * it. Reads filter the store by asset, activity link, id or visible id, and the dictionary reads
 * use GetDictionary to turn picklist ids into their text values. Deleting a set also removes its
 * first activity link, its NRMRs, its documents and their files, and detaches its condition items;
 * every method shares the one persistence context, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.SDK.Models.Files;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.Nrmrs;

namespace Cydaria.Cobalt.App.Services.ConditionSets
{
    /// <summary>
    /// Every query and write goes through the injected persistence context; _packageId is used only
    /// to tag log messages.
    /// </summary>
    public class ConditionSetsService : IConditionSetsService, IDisposable
    {
        private readonly IConditionSetsDataService _conditionSetsDataService;
        private readonly IFilesService _filesService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        private readonly Guid _packageId;

        public ConditionSetsService(IConditionSetsDataService conditionSetsDataService, IFilesService filesService, PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _conditionSetsDataService = conditionSetsDataService;
            _filesService = filesService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        /// <summary>
        /// Every asset's download is started before any is awaited, so the requests run at the same
        /// time. If one fails, WhenAll rethrows it, and the error is logged with the package id and
        /// rethrown. For example, three assets returning 2 sets, null and 1 set give a flat
        /// sequence of 3.
        /// </summary>
        public async Task<IEnumerable<ConditionSet>> DownloadConditionSetsAsync(IEnumerable<Guid> geotechnicalAssetIds)
        {
            try
            {
                var downloadTasks = new List<Task<IEnumerable<ConditionSet>>>();

                foreach (var geotechnicalAssetId in geotechnicalAssetIds)
                {
                    downloadTasks.Add(DownloadConditionSetsAsync(geotechnicalAssetId));
                }

                // Task.WhenAll only completes once every asset's download has finished. A null
                // list for any asset is treated as an empty list.
                return (await Task.WhenAll(downloadTasks)).SelectMany(x => x ?? Enumerable.Empty<ConditionSet>());
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to download condition sets: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Returns the response's Results, or null when the data service returns no response; the
        /// multi-asset overload turns that null into an empty sequence.
        /// </summary>
        public async Task<IEnumerable<ConditionSet>> DownloadConditionSetsAsync(Guid geotechnicalAssetId)
        {
            var parameters = new GetConditionSetsParameters
            {
                GeotechnicalAssetId = geotechnicalAssetId
            };

            return (await _conditionSetsDataService.GetConditionSetsAsync(parameters))?.Results;
        }

        public async Task<IEnumerable<ConditionSetExtended>> GetConditionSetsAsync(Guid geotechnicalAssetId)
        {
            return await _persistenceService.ConditionSets
                .Where(x => x.GeotechnicalAsset.Value == geotechnicalAssetId)
                .ToListAsync();
        }

        /// <summary>
        /// Uses the same asset filter as GetConditionSetsAsync, then keys each stored set by a
        /// display summary built in GetDictionary.
        /// </summary>
        public async Task<IDictionary<ConditionSetSummary, ConditionSetExtended>> GetConditionSetsDictionaryAsync(Guid geotechnicalAssetId)
        {
            var conditionSets = await _persistenceService.ConditionSets
                .Where(x => x.GeotechnicalAsset.Value == geotechnicalAssetId)
                .ToListAsync();

            return await GetDictionary(conditionSets);
        }

        public async Task<IDictionary<ConditionSetSummary, ConditionSetExtended>> GetActivityConditionSetsDictionaryAsync(Guid activityId)
        {
            // The inner join keeps each condition set whose Id is the Entity of a link for this
            // activity, so a set linked twice to the activity appears twice.
            var query = _persistenceService.ConditionSets
                .Join(_persistenceService.ActivityConditionSets
                    .Where(a => a.Activity == activityId),
                c => c.Id,
                a => a.Entity,
                (c, a) => c);

            var conditionSets = new List<ConditionSetExtended>();
            // AddRange enumerates the query synchronously, while the other reads here use
            // ToListAsync.
            conditionSets.AddRange(query);

            return await GetDictionary(conditionSets);
        }

        public async Task<int> GetConditionSetsCountAsync(Guid geotechnicalAssetId)
        {
            return await _persistenceService.ConditionSets
                .Where(x => x.GeotechnicalAsset.Value == geotechnicalAssetId)
                .CountAsync();
        }

        public async Task<ConditionSetExtended> GetConditionSetAsync(Guid conditionSetId)
        {
            return await _persistenceService.ConditionSets
                .FirstOrDefaultAsync(x => x.Id == conditionSetId);
        }

        /// <summary>
        /// Looks up a set by its visible number rather than its Guid, and returns null when nothing
        /// matches.
        /// </summary>
        public async Task<ConditionSetExtended> GetConditionSetAsync(int visibleId)
        {
            return await _persistenceService.ConditionSets
                .FirstOrDefaultAsync(x => x.VisibleId == visibleId);
        }

        /// <summary>
        /// Null input is ignored. A failure is logged and swallowed, not rethrown as in
        /// AddConditionSetsAsync. Each call saves at once, so new sets added through
        /// UpdateConditionSetsAsync are committed one at a time.
        /// </summary>
        public async Task AddConditionSetAsync(ConditionSetExtended conditionSet)
        {
            try
            {
                if (conditionSet != null)
                {
                    _persistenceService.Add(conditionSet);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add condition set: {ex.Message}");
            }
        }

        public async Task AddConditionSetsAsync(IEnumerable<ConditionSet> conditionSets)
        {
            try
            {
                if (conditionSets != null && conditionSets.Any())
                {
                    // Select is lazy, so the wrappers are only created when AddRange enumerates
                    // the sequence.
                    var extendedConditionSets = conditionSets.Select(a => new ConditionSetExtended(a));

                    _persistenceService.AddRange(extendedConditionSets);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add condition sets: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// If the set's status equals the picklist entry whose Value is the Default status name,
        /// the status is switched to the Validated entry before saving; any other status is kept.
        /// Errors are logged and not rethrown.
        /// </summary>
        public async Task UpdateConditionSetAsync(ConditionSetExtended conditionSet)
        {
            try
            {
                var statusDefaultValue = Statuses.Default.ToString();

                var statusDefault = await _persistenceService.Picklists
                    .FirstOrDefaultAsync(p => p.Value == statusDefaultValue);

                // If no picklist entry carries the Default name, statusDefault is null, the
                // dereference throws, and the catch logs it without saving the set.
                if (conditionSet.Status == statusDefault.Id)
                {
                    var status = await _persistenceService.Picklists
                        .FirstOrDefaultAsync(p => p.Value == Statuses.Validated.ToString());

                    conditionSet.Status = status.Id;
                }

                _persistenceService.Update(conditionSet);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to update condition set: {ex.Message}");
            }
        }

        /// <summary>
        /// Works as an upsert. For each incoming record, a stored row with the same Id is looked
        /// for: when none exists the record is added and saved at once, otherwise it is marked for
        /// update and its first activity link is removed. The final save commits the pending
        /// updates.
        /// </summary>
        public async Task UpdateConditionSetsAsync(IEnumerable<ConditionSet> conditionSets)
        {
            try
            {
                if (conditionSets == null || !conditionSets.Any())
                {
                    return;
                }

                var extendedConditionSets = conditionSets.Select(a => new ConditionSetExtended(a));

                foreach (var conditionSet in extendedConditionSets)
                {
                    // Counting is used only as an existence test; any non-zero count takes the
                    // update branch.
                    var existingConditionSet = await _persistenceService.ConditionSets.CountAsync(x => x.Id == conditionSet.Id);
                    if (existingConditionSet == 0)
                    {
                        await AddConditionSetAsync(conditionSet);
                    }
                    else
                    {
                        _persistenceService.Update(conditionSet);
                        // DeleteConditionSetLinksAsync saves when it finds a link, and that save
                        // also commits this set's pending Update and any queued before it.
                        await DeleteConditionSetLinksAsync(conditionSet);
                    }
                }

                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to update condition sets: {ex.Message}");
            }
        }

        /// <summary>
        /// Removals are queued on the context and committed by the single save at the end. The
        /// stored files, however, are deleted through the files service inside the loop, before
        /// that save runs.
        /// </summary>
        public async Task DeleteConditionSetAsync(ConditionSetExtended conditionSet)
        {
            try
            {
                _persistenceService.Remove(conditionSet);

                // Only the first matching activity link is removed.
                var link = await _persistenceService.ActivityConditionSets.FirstOrDefaultAsync(a => a.Entity == conditionSet.Id);
                if (link != null)
                {
                    _persistenceService.Remove(link);
                }

                // Condition items are kept but lose their reference to the set, by setting
                // ConditionSet to null.
                var conditionItems = await _persistenceService.ConditionItems.Where(i => i.ConditionSet == conditionSet.Id).ToListAsync();
                foreach (var conditionItem in conditionItems)
                {
                    conditionItem.ConditionSet = null;
                    _persistenceService.Update(conditionItem);
                }

                var nrmrs = await _persistenceService.Nrmrs.Where(n => n.ConditionSet == conditionSet.Id).ToListAsync();

                _persistenceService.RemoveRange(nrmrs);

                // Documents are matched by their Entity, which is the id of the set they are
                // attached to.
                var documents = await _persistenceService.Documents.Where(x => x.Entity.Value == conditionSet.Id).ToListAsync();

                foreach (var document in documents)
                {
                    // Each document's file record is looked up by the document's File id; both the
                    // record and the stored file are deleted.
                    var file = await _persistenceService.Files.FirstOrDefaultAsync(f => f.Id == document.File.Value);
                    _persistenceService.Remove(file);
                    await _filesService.DeleteFileAsync(file.Id.ToString());
                    _persistenceService.Remove(document);
                }

                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to delete condition set: {ex.Message}");
            }
        }

        /// <summary>
        /// Disposes the shared persistence context, so any later call on this service works against
        /// a disposed context.
        /// </summary>
        public void Dispose()
        {
            _persistenceService.Dispose();
        }

        /// <summary>
        /// Loads the three picklist groups by name, then puts every picklist in each group into a
        /// dictionary keyed by id. Each set's status, initial class and initial location index then
        /// resolve to their Value with a lookup instead of a query per set.
        /// </summary>
        private async Task<IDictionary<ConditionSetSummary, ConditionSetExtended>> GetDictionary(IEnumerable<ConditionSetExtended> conditionSets)
        {
            var statusesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.ConditionSetLocationStatus.ToString());
            var classesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.ConditionSetLocationClass.ToString());
            var indexesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.ConditionSetLocationIndex.ToString());

            var statuses = await _persistenceService.Picklists
                .Where(picklist => picklist.PicklistGroup == statusesGroup.Id)
                .ToDictionaryAsync(status => status.Id);

            var classes = await _persistenceService.Picklists
                .Where(picklist => picklist.PicklistGroup == classesGroup.Id)
                .ToDictionaryAsync(status => status.Id);

            var indexes = await _persistenceService.Picklists
                .Where(picklist => picklist.PicklistGroup == indexesGroup.Id)
                .ToDictionaryAsync(status => status.Id);

            var dictionary = new Dictionary<ConditionSetSummary, ConditionSetExtended>();

            foreach (var conditionSet in conditionSets)
            {
                // Status is always read; a set with a null Status, or an id outside the status
                // group, throws here and fails the whole call.
                var status = statuses[conditionSet.Status.Value];

                var conditionSetSummary = new ConditionSetSummary
                {
                    ID = conditionSet.VisibleId,
                    Status = status.Value,
                    InitialFeatureGrade = conditionSet.InitialFeatureGrade,
                    CS641FeatureGrade = conditionSet.CS641FeatureGrade,
                    Description = conditionSet.Description
                };

                if (conditionSet.StartChainage != null)
                {
                    // The chainage is rounded to an int with Math.Round's default to-even rule:
                    // 12.5 becomes 12, 13.5 becomes 14, and 12.6 becomes 13.
                    conditionSetSummary.StartChainage = (int)Math.Round(conditionSet.StartChainage.Value);
                }
                if (conditionSet.EndChainage != null)
                {
                    conditionSetSummary.EndChainage = (int)Math.Round(conditionSet.EndChainage.Value);
                }

                // Class and location index are optional: they are only looked up when set, and
                // otherwise stay at the summary's default.
                if (conditionSet.InitialClass != null)
                {
                    var @class = classes[conditionSet.InitialClass.Value];
                    conditionSetSummary.InitialClass = @class.Value;
                }

                if (conditionSet.InitialLocationIndex != null)
                {
                    var index = indexes[conditionSet.InitialLocationIndex.Value];
                    conditionSetSummary.InitialLocationIndex = index.Value;
                }

                // Dictionary.Add throws if an equal summary is already a key.
                dictionary.Add(conditionSetSummary, conditionSet);
            }

            return dictionary;
        }

        /// <summary>
        /// Removes only the first link found for the set, and saves only when such a link exists.
        /// </summary>
        private async Task DeleteConditionSetLinksAsync(ConditionSetExtended conditionSet)
        {
            var link = _persistenceService.ActivityConditionSets.FirstOrDefault(a => a.Entity == conditionSet.Id);
            if (link != null)
            {
                _persistenceService.Remove(link);
                await _persistenceService.SaveChangesAsync();
            }
        }
    }
}
