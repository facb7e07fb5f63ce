/*
 * Reads and writes activities and the link rows that tie an activity to six kinds of record:
 * assets, slope geometries, inventory items, inventory sets, condition items and condition sets.
 * Every query and write goes through one Entity Framework Core persistence context held for the
 * lifetime of the service. Write methods stage changes on that shared context and then call
 * SaveChangesAsync once, catching any exception and logging it with the package id instead of
 * rethrowing. Choosing a default activity walks three tiers: the entity's own newest link from
 * today, then the newest link from today across all categories, then the newest activity if it is
 * dated today. Adding a link replaces any earlier link for the same entity and may advance the
 * owning asset's LastPartialInspectionDate in the same save.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Activities
{
    /// <summary>
    /// Holds one persistence context for one package and disposes that context in Dispose, so
    /// callers must not use either the service or the context they passed in after disposing it.
    /// Because all methods share the context, an entity left tracked by a failed save is still
    /// pending when any later method saves.
    /// </summary>
    public class ActivitiesService : IActivitiesService, IDisposable
    {
        /// <summary>
        /// Shared change-tracking context; every set read here and every Add, Update and Remove
        /// goes through it.
        /// </summary>
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only to prefix error log messages so failures can be traced to a package.
        /// </summary>
        private readonly Guid _packageId;

        /// <summary>
        /// Stores the dependencies as given without validating them; the persistence service
        /// becomes owned by this instance.
        /// </summary>
        public ActivitiesService(PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        /// <summary>
        /// Returns every activity in the package in whatever order the store yields, with no
        /// filtering.
        /// </summary>
        public async Task<List<Activity>> GetActivitiesAsync()
        {
            return await _persistenceService.Activities.ToListAsync();
        }

        /// <summary>
        /// Uses two round trips: it first loads the asset's link rows, then filters Activities by
        /// the Activity ids on those rows, which becomes an IN list. An asset with no links gives
        /// an empty list, and an activity linked twice still appears once because the result
        /// filters Activities rather than joining.
        /// </summary>
        public async Task<List<Activity>> GetAssetActivitiesAsync(Guid assetId)
        {
            var activityAssets = await _persistenceService.ActivityAssets.Where(x => x.Entity == assetId).ToListAsync();
            return await _persistenceService.Activities.Where(x => activityAssets.Select(a => a.Activity).Contains(x.Id)).ToListAsync();
        }

        /// <summary>
        /// Counts activity rows in the store without loading them.
        /// </summary>
        public async Task<int> GetActivitiesCountAsync()
        {
            return await _persistenceService.Activities.CountAsync();
        }

        /// <summary>
        /// Builds display summaries keyed to their activities. The group named after
        /// GeotechnicalPicklistGroup.ActivityTypes is found first, then all of its picklist entries
        /// are loaded into a map by Id so each activity's type name comes from a lookup instead of
        /// a query per activity. Summaries are added in the order of the input sequence, and Add
        /// throws if two summaries compare equal under ActivitySummary's equality.
        /// </summary>
        private async Task<IDictionary<ActivitySummary, Activity>> GetDictionary(IEnumerable<Activity> activities)
        {
            var activityTypesGroup = _persistenceService.PicklistGroups.FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.ActivityTypes.ToString());
            var idToTypes = await _persistenceService.Picklists.Where(picklist => picklist.PicklistGroup == activityTypesGroup.Id).ToDictionaryAsync(type => type.Id);
            var dictionary = new Dictionary<ActivitySummary, Activity>();
            foreach (var a in activities)
            {
                // Every activity must have a Type value that belongs to the activity types group;
                // a null Type or an id from another group makes this line throw.
                var type = idToTypes[a.Type.Value];
                // The summary's ID is the numeric VisibleId, not the Guid, and Type holds the
                // picklist's display value rather than its id.
                var summary = new ActivitySummary { ID = a.VisibleId, Type = type.Value, User = a.ExternalUser, Description = a.Description, Date = a.Date };
                dictionary.Add(summary, a);
            }
            return dictionary;
        }

        /// <summary>
        /// Loads all activities and sorts them in memory, newest first; with nullable dates,
        /// activities without a date sort after all dated ones.
        /// </summary>
        public async Task<IDictionary<ActivitySummary, Activity>> GetActivitiesDictionaryAsync()
        {
            IEnumerable<Activity> activities = await _persistenceService.Activities.ToListAsync();
            activities = activities.OrderByDescending(a => a.Date);
            return await GetDictionary(activities);
        }

        public async Task<IDictionary<ActivitySummary, Activity>> GetCurrentDateActivitiesDictionaryAsync()
        {
            IEnumerable<Activity> activities = await _persistenceService.Activities.ToListAsync();
            // Keeps only activities whose date part equals today's UTC date, so the stored Date
            // must be in UTC for this to match the calendar day; an activity with no Date makes
            // Date.Value throw here.
            activities = activities.Where(a => a.Date.Value.Date == DateTime.UtcNow.Date).OrderByDescending(a => a.Date);
            return await GetDictionary(activities);
        }

        /// <summary>
        /// Returns null when no tier finds an activity from today. For example, if the entity
        /// itself has no link from today but an inventory item was linked to activity B at 10:15
        /// UTC today, the second tier returns B even though B is unrelated to the entity.
        /// </summary>
        public async Task<Activity> GetDefaultActivityAsync(Guid entityId, EntityType entityType)
        {
            // First tier: the newest link for this exact entity in its own category, only if made
            // today.
            var activity = await TryGetDefaultActivityAsync(entityId, entityType);
            if (activity is not null)
            {
                return activity;
            }

            // Second tier starts here; the ids of all activities limit the six link queries to
            // links whose activity row still exists.
            var activities = await _persistenceService.Activities.ToListAsync();
            var activityIds = activities.Select(x => x.Id);
            // Attempt to default to one of the links for an activity we recently performed
            var activityAssets = await _persistenceService.ActivityAssets.Where(x => activityIds.Contains(x.Activity)).ToListAsync();
            var activitySlopeGeometries = await _persistenceService.ActivitySlopeGeometries.Where(x => activityIds.Contains(x.Activity)).ToListAsync();
            var activityInventoryItems = await _persistenceService.ActivityInventoryItems.Where(x => activityIds.Contains(x.Activity)).ToListAsync();
            var activityConditionItems = await _persistenceService.ActivityConditionItems.Where(x => activityIds.Contains(x.Activity)).ToListAsync();
            var activityInventorySets = await _persistenceService.ActivityInventorySets.Where(x => activityIds.Contains(x.Activity)).ToListAsync();
            var activityConditionSets = await _persistenceService.ActivityConditionSets.Where(x => activityIds.Contains(x.Activity)).ToListAsync();
            // Maps a link timestamp to its activity id, holding at most one candidate from each of
            // the six categories, and only candidates dated today.
            var acNow = new Dictionary<DateTime, Guid>();
            // Latest asset link by Date; it is added only when its date part is today's UTC date.
            var latestAssetActivity = activityAssets.OrderByDescending(x => x.Date).FirstOrDefault();
            if (latestAssetActivity != null && latestAssetActivity.Date.Value.Date == DateTime.UtcNow.Date)
                acNow.Add(latestAssetActivity.Date.Value, latestAssetActivity.Activity);
            var latestSlopeActivity = activitySlopeGeometries.OrderByDescending(x => x.Date).FirstOrDefault();
            // The ContainsKey guard stops Add from throwing when two categories' latest links
            // share the exact same timestamp; the category checked earlier wins, in the order
            // asset, slope, inventory item, condition item, inventory set, condition set.
            if (latestSlopeActivity != null && latestSlopeActivity.Date.Value.Date == DateTime.UtcNow.Date && !acNow.ContainsKey(latestSlopeActivity.Date.Value))
                acNow.Add(latestSlopeActivity.Date.Value, latestSlopeActivity.Activity);
            var latestInvItemActivity = activityInventoryItems.OrderByDescending(x => x.Date).FirstOrDefault();
            if (latestInvItemActivity != null && latestInvItemActivity.Date.Value.Date == DateTime.UtcNow.Date && !acNow.ContainsKey(latestInvItemActivity.Date.Value))
                acNow.Add(latestInvItemActivity.Date.Value, latestInvItemActivity.Activity);
            var latestCondItemActivity = activityConditionItems.OrderByDescending(x => x.Date).FirstOrDefault();
            if (latestCondItemActivity != null && latestCondItemActivity.Date.Value.Date == DateTime.UtcNow.Date && !acNow.ContainsKey(latestCondItemActivity.Date.Value))
                acNow.Add(latestCondItemActivity.Date.Value, latestCondItemActivity.Activity);
            var latestInvSetActivity = activityInventorySets.OrderByDescending(x => x.Date).FirstOrDefault();
            if (latestInvSetActivity != null && latestInvSetActivity.Date.Value.Date == DateTime.UtcNow.Date && !acNow.ContainsKey(latestInvSetActivity.Date.Value))
                acNow.Add(latestInvSetActivity.Date.Value, latestInvSetActivity.Activity);
            var latestCondSetActivity = activityConditionSets.OrderByDescending(x => x.Date).FirstOrDefault();
            if (latestCondSetActivity != null && latestCondSetActivity.Date.Value.Date == DateTime.UtcNow.Date && !acNow.ContainsKey(latestCondSetActivity.Date.Value))
                acNow.Add(latestCondSetActivity.Date.Value, latestCondSetActivity.Activity);
            // At least one category had a link today, so the candidate with the latest timestamp
            // decides the result.
            if (acNow.Any())
            {
                // Example: an asset link to activity A at 09:00 and a condition item link to
                // activity B at 14:30, both today, leave B as the largest key, so B is returned.
                var defaultActivityId = acNow.OrderByDescending(x => x.Key).FirstOrDefault().Value;
                // May still return null if no activity row matches the chosen id.
                return await _persistenceService.Activities.FirstOrDefaultAsync(x => x.Id == defaultActivityId);
            }

            // Fallback: default to the most recent activity if it's for today 
            var defaultLast = await _persistenceService.Activities.OrderByDescending(x => x.Date).FirstOrDefaultAsync();
            if (defaultLast is not null)
            {
                if (defaultLast.Date.Value.Date == DateTime.UtcNow.Date)
                {
                    return defaultLast;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up an activity by its Guid; returns null when none matches.
        /// </summary>
        public async Task<Activity> GetActivityAsync(Guid activityId)
        {
            return await _persistenceService.Activities.FirstOrDefaultAsync(x => x.Id == activityId);
        }

        /// <summary>
        /// Looks up the data capture row whose Id equals the given activity id, returning null if
        /// there is none.
        /// </summary>
        public async Task<DataCapture> GetDataCaptureAsync(Guid activityId)
        {
            return await _persistenceService.DataCaptures.FirstOrDefaultAsync(x => x.Id == activityId);
        }

        /// <summary>
        /// Same lookup as GetDataCaptureAsync, against the inspections set.
        /// </summary>
        public async Task<Inspection> GetInspectionAsync(Guid activityId)
        {
            return await _persistenceService.Inspections.FirstOrDefaultAsync(x => x.Id == activityId);
        }

        /// <summary>
        /// Same lookup as GetDataCaptureAsync, against the monitorings set.
        /// </summary>
        public async Task<Monitoring> GetMonitoringAsync(Guid activityId)
        {
            return await _persistenceService.Monitorings.FirstOrDefaultAsync(x => x.Id == activityId);
        }

        /// <summary>
        /// Looks up by the numeric VisibleId shown as the summary ID; returns the first match or
        /// null.
        /// </summary>
        public async Task<Activity> GetActivityAsync(int visibleId)
        {
            return await _persistenceService.Activities.FirstOrDefaultAsync(x => x.VisibleId == visibleId);
        }

        /// <summary>
        /// A null activity is ignored without logging. ExternalUser is always overwritten with the
        /// current Windows account name before saving. Failures are logged and swallowed, so
        /// callers cannot tell whether the insert happened. After a failed save the entity stays
        /// tracked as added, so the next successful save by any method of this service also tries
        /// to insert it.
        /// </summary>
        public async Task AddActivityAsync<T>(T activity) where T : Activity
        {
            try
            {
                if (activity is not null)
                {
                    // WindowsIdentity is Windows-only; on other platforms this call throws and the
                    // activity is not added.
                    activity.ExternalUser = WindowsIdentity.GetCurrent().Name;
                    _persistenceService.Add(activity);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Package ID: " + _packageId + ". Failed to create activity: " + ex.Message);
            }
        }

        /// <summary>
        /// Update marks the activity and its reachable graph as modified, so every column is
        /// written, not just the changed ones. A null argument throws inside the try and is only
        /// logged.
        /// </summary>
        public async Task UpdateActivityAsync<T>(T activity) where T : Activity
        {
            try
            {
                _persistenceService.Update(activity);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Package ID: " + _packageId + ". Failed to update activity: " + ex.Message);
            }
        }

        /// <summary>
        /// Removes only the activity row itself; this method does not touch the six link sets.
        /// Errors are logged and not rethrown.
        /// </summary>
        public async Task DeleteActivityAsync<T>(T activity) where T : Activity
        {
            try
            {
                _persistenceService.Remove(activity);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Package ID: " + _packageId + ". Failed to delete activity: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns every asset link in the package, for all assets and activities.
        /// </summary>
        public async Task<List<ActivityAsset>> GetActivityAssetsAsync()
        {
            return await _persistenceService.ActivityAssets.ToListAsync();
        }

        /// <summary>
        /// Returns links for the asset's slope geometries, not for the asset itself: the slope
        /// geometries owned by the asset are loaded first, then links whose Entity is one of their
        /// ids.
        /// </summary>
        public async Task<List<ActivitySlopeGeometry>> GetActivitySlopeGeometriesAsync(Guid assetId)
        {
            var slopeGeometries = await _persistenceService.SlopeGeometries.Where(s => s.GeotechnicalAsset == assetId).ToListAsync();
            return await _persistenceService.ActivitySlopeGeometries.Where(asl => slopeGeometries.Select(s => s.Id).Contains(asl.Entity)).ToListAsync();
        }

        /// <summary>
        /// Same two-step pattern for inventory items owned by the asset.
        /// </summary>
        public async Task<List<ActivityInventoryItem>> GetActivityInventoryItemsAsync(Guid assetId)
        {
            var inventoryItems = await _persistenceService.InventoryItems.Where(ii => ii.GeotechnicalAsset == assetId).ToListAsync();
            return await _persistenceService.ActivityInventoryItems.Where(ail => inventoryItems.Select(s => s.Id).Contains(ail.Entity)).ToListAsync();
        }

        /// <summary>
        /// Condition items can belong to an asset either directly or through one of its inventory
        /// items, so both paths are gathered before the links are filtered. GeotechnicalAsset.Value
        /// on a condition item with no asset is evaluated in the store query, not in memory.
        /// </summary>
        public async Task<List<ActivityConditionItem>> GetActivityConditionItemsAsync(Guid assetId)
        {
            var conditionItems = await _persistenceService.ConditionItems.Where(x => x.GeotechnicalAsset.Value == assetId).ToListAsync();

            // The join query is enumerated synchronously by AddRange. A condition item found on
            // both paths appears twice in the list, but its link is still returned once because
            // the final query only tests membership.
            conditionItems.AddRange(_persistenceService.ConditionItems
                .Join(
                    _persistenceService.InventoryItems,
                    c => c.InventoryItem,
                    i => i.Id,
                    (c, i) => new { c, i }
                )
                .Where(t => t.i.GeotechnicalAsset == assetId)
                .Select(t => t.c));

            // Filters condition item links by the gathered ids; an asset with no condition items
            // gives an empty list.
            return await _persistenceService.ActivityConditionItems.Where(acl => conditionItems.Select(s => s.Id).Contains(acl.Entity)).ToListAsync();
        }

        /// <summary>
        /// Same two-step pattern for inventory sets owned by the asset.
        /// </summary>
        public async Task<List<ActivityInventorySet>> GetActivityInventorySetsAsync(Guid assetId)
        {
            var inventorySets = await _persistenceService.InventorySets.Where(i => i.GeotechnicalAsset == assetId).ToListAsync();
            return await _persistenceService.ActivityInventorySets.Where(asl => inventorySets.Select(s => s.Id).Contains(asl.Entity)).ToListAsync();
        }

        /// <summary>
        /// Same two-step pattern for condition sets owned by the asset.
        /// </summary>
        public async Task<List<ActivityConditionSet>> GetActivityConditionSetsAsync(Guid assetId)
        {
            var conditionSets = await _persistenceService.ConditionSets.Where(i => i.GeotechnicalAsset == assetId).ToListAsync();
            return await _persistenceService.ActivityConditionSets.Where(acl => conditionSets.Select(s => s.Id).Contains(acl.Entity)).ToListAsync();
        }

        /// <summary>
        /// Total number of link rows in the package across all six link sets, counted with six
        /// sequential queries.
        /// </summary>
        public async Task<int> GetAllLinksCount()
        {
            int count = 0;
            count += await _persistenceService.ActivityAssets.CountAsync();
            count += await _persistenceService.ActivitySlopeGeometries.CountAsync();
            count += await _persistenceService.ActivityInventoryItems.CountAsync();
            count += await _persistenceService.ActivityInventorySets.CountAsync();
            count += await _persistenceService.ActivityConditionItems.CountAsync();
            count += await _persistenceService.ActivityConditionSets.CountAsync();
            return count;
        }

        /// <summary>
        /// Counts one activity's links in a single category. The mapping is Location to inventory
        /// sets, Condition to condition items and Defect to condition sets. Any other entity type
        /// gives 0.
        /// </summary>
        public async Task<int> GetLinksCountAsync(Guid activityId, EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.GeotechnicalAsset:
                    return await _persistenceService.ActivityAssets.Where(x => x.Activity == activityId).CountAsync();
                case EntityType.Slope:
                    return await _persistenceService.ActivitySlopeGeometries.Where(x => x.Activity == activityId).CountAsync();
                case EntityType.Inventory:
                    return await _persistenceService.ActivityInventoryItems.Where(x => x.Activity == activityId).CountAsync();
                case EntityType.Location:
                    return await _persistenceService.ActivityInventorySets.Where(x => x.Activity == activityId).CountAsync();
                case EntityType.Condition:
                    return await _persistenceService.ActivityConditionItems.Where(x => x.Activity == activityId).CountAsync();
                case EntityType.Defect:
                    return await _persistenceService.ActivityConditionSets.Where(x => x.Activity == activityId).CountAsync();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Total links for one activity across all six categories; equals the sum of
        /// GetLinksCountAsync over the six handled entity types.
        /// </summary>
        public async Task<int> GetLinksForActivityCountAsync(Guid activityId)
        {
            int count = 0;
            count += await _persistenceService.ActivityAssets.Where(x => x.Activity == activityId).CountAsync();
            count += await _persistenceService.ActivitySlopeGeometries.Where(x => x.Activity == activityId).CountAsync();
            count += await _persistenceService.ActivityInventoryItems.Where(x => x.Activity == activityId).CountAsync();
            count += await _persistenceService.ActivityInventorySets.Where(x => x.Activity == activityId).CountAsync();
            count += await _persistenceService.ActivityConditionItems.Where(x => x.Activity == activityId).CountAsync();
            count += await _persistenceService.ActivityConditionSets.Where(x => x.Activity == activityId).CountAsync();
            return count;
        }

        /// <summary>
        /// Counts the links that point at one entity in its category. Since AddLinkActivityAsync
        /// removes an entity's earlier link before adding a new one, links written by that method
        /// leave at most one per entity. Unhandled entity types give 0.
        /// </summary>
        public async Task<int> GetLinksForEntityCountAsync(Guid entityId, EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.GeotechnicalAsset:
                    return await _persistenceService.ActivityAssets.Where(x => x.Entity == entityId).CountAsync();
                case EntityType.Slope:
                    return await _persistenceService.ActivitySlopeGeometries.Where(x => x.Entity == entityId).CountAsync();
                case EntityType.Inventory:
                    return await _persistenceService.ActivityInventoryItems.Where(x => x.Entity == entityId).CountAsync();
                case EntityType.Location:
                    return await _persistenceService.ActivityInventorySets.Where(x => x.Entity == entityId).CountAsync();
                case EntityType.Condition:
                    return await _persistenceService.ActivityConditionItems.Where(x => x.Entity == entityId).CountAsync();
                case EntityType.Defect:
                    return await _persistenceService.ActivityConditionSets.Where(x => x.Entity == entityId).CountAsync();
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Links an entity to an activity and saves once. Nothing happens if the activity is not
        /// found. The link's date is the activity's own date when useActivityDate is true and that
        /// date is set, otherwise the current UTC time. isConfirmation is stored on every link type
        /// except asset links. The owning asset is resolved for every category so its
        /// LastPartialInspectionDate can be updated in the same save.
        /// </summary>
        public async Task AddLinkActivityAsync(Guid activityId, Guid entityId, EntityType entityType, bool isConfirmation = false, bool useActivityDate = false)
        {
            try
            {
                var activity = await GetActivityAsync(activityId);
                if (activity is not null)
                {
                    var dateTime = useActivityDate && activity.Date.HasValue ? activity.Date.Value : DateTime.UtcNow;
                    GeotechnicalAssetExtended geotechnicalAsset = null;
                    switch (entityType)
                    {
                        case EntityType.GeotechnicalAsset:
                            // An entity keeps one link per category: any existing link for this
                            // entity, whatever activity it points to, is removed, so relinking
                            // moves the entity to the new activity. Only the first matching link
                            // is removed.
                            var assetLink = await _persistenceService.ActivityAssets.FirstOrDefaultAsync(x => x.Entity == entityId);
                            if (assetLink != null)
                            {
                                _persistenceService.Remove(assetLink);
                            }
                            var activityAsset = new ActivityAsset
                            {
                                Activity = activityId,
                                Entity = entityId,
                                Date = dateTime
                            };
                            _persistenceService.Add(activityAsset);
                            // For an asset link the entity is itself the asset whose inspection
                            // date may change.
                            geotechnicalAsset = _persistenceService.GeotechnicalAssets.FirstOrDefault(a => a.Id == entityId);
                            break;
                        case EntityType.Slope:
                            var slopeLink = await _persistenceService.ActivitySlopeGeometries.FirstOrDefaultAsync(x => x.Entity == entityId);
                            if (slopeLink != null)
                            {
                                _persistenceService.Remove(slopeLink);
                            }
                            var activitySlopeGeometry = new ActivitySlopeGeometry
                            {
                                Activity = activityId,
                                Entity = entityId,
                                IsConfirmation = isConfirmation,
                                Date = dateTime
                            };
                            _persistenceService.Add(activitySlopeGeometry);
                            var slopeGeometry = _persistenceService.SlopeGeometries.FirstOrDefault(s => s.Id == entityId);
                            // A slope geometry's owning asset comes from its GeotechnicalAsset
                            // field.
                            geotechnicalAsset = _persistenceService.GeotechnicalAssets.FirstOrDefault(a => a.Id == slopeGeometry.GeotechnicalAsset);
                            break;
                        case EntityType.Inventory:
                            var invLink = await _persistenceService.ActivityInventoryItems.FirstOrDefaultAsync(x => x.Entity == entityId);
                            if (invLink != null)
                            {
                                _persistenceService.Remove(invLink);
                            }
                            var activityInventoryItem = new ActivityInventoryItem
                            {
                                Activity = activityId,
                                Entity = entityId,
                                IsConfirmation = isConfirmation,
                                Date = dateTime
                            };
                            _persistenceService.Add(activityInventoryItem);
                            var inventoryItem = _persistenceService.InventoryItems.FirstOrDefault(ii => ii.Id == entityId);
                            // An inventory item's owning asset comes from its GeotechnicalAsset
                            // field.
                            geotechnicalAsset = _persistenceService.GeotechnicalAssets.FirstOrDefault(a => a.Id == inventoryItem.GeotechnicalAsset);
                            break;
                        case EntityType.Location:
                            var locationLink = await _persistenceService.ActivityInventorySets.FirstOrDefaultAsync(x => x.Entity == entityId);
                            if (locationLink != null)
                            {
                                _persistenceService.Remove(locationLink);
                            }
                            await _persistenceService.ActivityInventorySets.FirstOrDefaultAsync(x => x.Activity == activityId && x.Entity == entityId);
                            var activityInventorySet = new ActivityInventorySet
                            {
                                Activity = activityId,
                                Entity = entityId,
                                IsConfirmation = isConfirmation,
                                Date = dateTime
                            };
                            _persistenceService.Add(activityInventorySet);
                            var inventorySet = _persistenceService.InventorySets.FirstOrDefault(i => i.Id == entityId);
                            // An inventory set's owning asset comes from its GeotechnicalAsset
                            // field.
                            geotechnicalAsset = _persistenceService.GeotechnicalAssets.FirstOrDefault(a => a.Id == inventorySet.GeotechnicalAsset);
                            break;
                        case EntityType.Condition:
                            var conditionLink = await _persistenceService.ActivityConditionItems.FirstOrDefaultAsync(x => x.Entity == entityId);
                            if (conditionLink != null)
                            {
                                _persistenceService.Remove(conditionLink);
                            }
                            var activityConditionItem = new ActivityConditionItem
                            {
                                Activity = activityId,
                                Entity = entityId,
                                IsConfirmation = isConfirmation,
                                Date = dateTime
                            };
                            _persistenceService.Add(activityConditionItem);
                            var conditionItem = _persistenceService.ConditionItems.FirstOrDefault(i => i.Id == entityId);
                            // A condition item belongs either to an asset directly or to an
                            // inventory item, so without a direct asset the asset is reached
                            // through the parent inventory item.
                            if (conditionItem.GeotechnicalAsset != null)
                            {
                                geotechnicalAsset = _persistenceService.GeotechnicalAssets.FirstOrDefault(a => a.Id == conditionItem.GeotechnicalAsset.Value);
                            }
                            else
                            {
                                var parentInventoryItem = _persistenceService.InventoryItems.FirstOrDefault(i => i.Id == conditionItem.InventoryItem.Value);
                                geotechnicalAsset = _persistenceService.GeotechnicalAssets.FirstOrDefault(a => a.Id == parentInventoryItem.GeotechnicalAsset.Value);
                            }
                            break;
                        case EntityType.Defect:
                            var defectLink = await _persistenceService.ActivityConditionSets.FirstOrDefaultAsync(x => x.Entity == entityId);
                            if (defectLink != null)
                            {
                                _persistenceService.Remove(defectLink);
                            }
                            var activityConditionSet = new ActivityConditionSet
                            {
                                Activity = activityId,
                                Entity = entityId,
                                IsConfirmation = isConfirmation,
                                Date = dateTime
                            };
                            _persistenceService.Add(activityConditionSet);
                            var conditionSet = _persistenceService.ConditionSets.FirstOrDefault(i => i.Id == entityId);
                            // A condition set's owning asset comes from its GeotechnicalAsset
                            // field.
                            geotechnicalAsset = _persistenceService.GeotechnicalAssets.FirstOrDefault(a => a.Id == conditionSet.GeotechnicalAsset);
                            break;
                    }
                    
                    // Reads the activity's type entry so its display value can be compared against
                    // "Inspection" and "Monitoring".
                    var activityType = await _persistenceService.Picklists.FirstOrDefaultAsync(p => p.Id == activity.Type.Value);
                    // The asset's date is set when it has none yet, or when the activity is an
                    // inspection or monitoring dated later than the current value. A null activity
                    // Date makes that comparison false. The comparison uses the activity's date
                    // but stores the link date: with a current value of 1 March, an inspection
                    // dated 5 March linked on 6 March without useActivityDate stores 6 March.
                    if (geotechnicalAsset.LastPartialInspectionDate == null ||
                        ((activityType.Value == "Inspection" ||
                        activityType.Value == "Monitoring") && activity.Date > geotechnicalAsset.LastPartialInspectionDate))
                    {
                        geotechnicalAsset.LastPartialInspectionDate = dateTime;
                        _persistenceService.Update(geotechnicalAsset);
                    }
                    // A single save commits the removed old link, the new link and any asset
                    // update together.
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing owning record in one of the lookups above, is
                // logged here and the method returns normally.
                _log.Error(ex, "Package ID: " + _packageId + ". Failed to add activity link: " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike adding, removal matches both the activity and the entity, so a link to a
        /// different activity is left alone. A missing link or an unhandled entity type changes
        /// nothing, but SaveChangesAsync still runs and flushes any other pending changes on the
        /// shared context. LastPartialInspectionDate is not rolled back.
        /// </summary>
        public async Task RemoveLinkActivityAsync(Guid activityId, Guid entityId, EntityType entityType)
        {
            try
            {
                switch (entityType)
                {
                    case EntityType.GeotechnicalAsset:
                        var activityAsset = _persistenceService.ActivityAssets.FirstOrDefault(a => a.Activity == activityId && a.Entity == entityId);
                        if (activityAsset != null)
                        {
                            _persistenceService.Remove(activityAsset);
                        }
                        break;
                    case EntityType.Slope:
                        var slopeLink = _persistenceService.ActivitySlopeGeometries.FirstOrDefault(a => a.Activity == activityId && a.Entity == entityId);
                        if (slopeLink != null)
                        {
                            _persistenceService.Remove(slopeLink);
                        }
                        break;
                    case EntityType.Inventory:
                        var inventoryLink = _persistenceService.ActivityInventoryItems.FirstOrDefault(a => a.Activity == activityId && a.Entity == entityId);
                        if (inventoryLink != null)
                        {
                            _persistenceService.Remove(inventoryLink);
                        }
                        break;
                    case EntityType.Location:
                        var locationLink = _persistenceService.ActivityInventorySets.FirstOrDefault(a => a.Activity == activityId && a.Entity == entityId);
                        if (locationLink != null)
                        {
                            _persistenceService.Remove(locationLink);
                        }
                        break;
                    case EntityType.Condition:
                        var conditionLink = _persistenceService.ActivityConditionItems.FirstOrDefault(a => a.Activity == activityId && a.Entity == entityId);
                        if (conditionLink != null)
                        {
                            _persistenceService.Remove(conditionLink);
                        }
                        break;
                    case EntityType.Defect:
                        var defectLink = _persistenceService.ActivityConditionSets.FirstOrDefault(a => a.Activity == activityId && a.Entity == entityId);
                        if (defectLink != null)
                        {
                            _persistenceService.Remove(defectLink);
                        }
                        break;
                }
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Package ID: " + _packageId + ". Failed to remove activity link: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads every link for this entity in its category, sorts it in memory and returns the
        /// newest link's activity only when that link is dated today in UTC. It returns null when
        /// the entity has no link, when the newest link is older than today and for unhandled
        /// entity types.
        /// </summary>
        private async Task<Activity> TryGetDefaultActivityAsync(Guid entityId, EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.GeotechnicalAsset:
                    var assetLink = await _persistenceService.ActivityAssets.Where(x => x.Entity == entityId).ToListAsync();
                    var defaultLink = assetLink.OrderByDescending(x => x.Date).FirstOrDefault();
                    if (defaultLink != null)
                    {
                        if (defaultLink.Date.Value.Date == DateTime.UtcNow.Date)
                        {
                            return await _persistenceService.Activities.FirstOrDefaultAsync(x => x.Id == defaultLink.Activity);
                        }
                    }
                    break;
                case EntityType.Slope:
                    var slopeLink = await _persistenceService.ActivitySlopeGeometries.Where(x => x.Entity == entityId).ToListAsync();
                    var defaultLinkSlope = slopeLink.OrderByDescending(x => x.Date).FirstOrDefault();
                    if (defaultLinkSlope != null)
                    {
                        if (defaultLinkSlope.Date.Value.Date == DateTime.UtcNow.Date)
                        {
                            return await _persistenceService.Activities.FirstOrDefaultAsync(x => x.Id == defaultLinkSlope.Activity);
                        }
                    }
                    break;
                case EntityType.Inventory:
                    var invLink = await _persistenceService.ActivityInventoryItems.Where(x => x.Entity == entityId).ToListAsync();
                    var defaultLinkInventoryItem = invLink.OrderByDescending(x => x.Date).FirstOrDefault();
                    if (defaultLinkInventoryItem != null)
                    {
                        if (defaultLinkInventoryItem.Date.Value.Date == DateTime.UtcNow.Date)
                        {
                            return await _persistenceService.Activities.FirstOrDefaultAsync(x => x.Id == defaultLinkInventoryItem.Activity);
                        }
                    }
                    break;
                case EntityType.Location:
                    var locationLink = await _persistenceService.ActivityInventorySets.Where(x => x.Entity == entityId).ToListAsync();
                    var defaultLinkInventorySet = locationLink.OrderByDescending(x => x.Date).FirstOrDefault();
                    if (defaultLinkInventorySet != null)
                    {
                        if (defaultLinkInventorySet.Date.Value.Date == DateTime.UtcNow.Date)
                        {
                            return await _persistenceService.Activities.FirstOrDefaultAsync(x => x.Id == defaultLinkInventorySet.Activity);
                        }
                    }
                    break;
                case EntityType.Condition:
                    var conditionLink = await _persistenceService.ActivityConditionItems.Where(x => x.Entity == entityId).ToListAsync();
                    var defaultLinkConditionItem = conditionLink.OrderByDescending(x => x.Date).FirstOrDefault();
                    if (defaultLinkConditionItem != null)
                    {
                        if (defaultLinkConditionItem.Date.Value.Date == DateTime.UtcNow.Date)
                        {
                            return await _persistenceService.Activities.FirstOrDefaultAsync(x => x.Id == defaultLinkConditionItem.Activity);
                        }
                    }
                    break;
                case EntityType.Defect:
                    var defectLink = await _persistenceService.ActivityConditionSets.Where(x => x.Entity == entityId).ToListAsync();
                    var defaultLinkConditionSet = defectLink.OrderByDescending(x => x.Date).FirstOrDefault();
                    if (defaultLinkConditionSet != null)
                    {
                        if (defaultLinkConditionSet.Date.Value.Date == DateTime.UtcNow.Date)
                        {
                            return await _persistenceService.Activities.FirstOrDefaultAsync(x => x.Id == defaultLinkConditionSet.Activity);
                        }
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Disposes the persistence service passed to the constructor, ending its use by this
        /// instance and by anyone else holding it.
        /// </summary>
        public void Dispose()
        {
            _persistenceService.Dispose();
        }
    }
}
