/*
 * Declares the package-scoped activity contract. It reads activities as lists, summary-keyed
 * dictionaries or counts, and fetches one activity by Guid, by visible int id, or through the
 * typed data capture, inspection and monitoring getters. It also offers generic add, update and
 * delete, per-asset projections of activity-related records, and counting, adding and removing
 * links between activities and other entities.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Activities
{
    public interface IActivitiesService
    {
        Task<List<Activity>> GetActivitiesAsync();
        Task<List<Activity>> GetAssetActivitiesAsync(Guid assetId);
        Task<IDictionary<ActivitySummary, Activity>> GetActivitiesDictionaryAsync();
        /// <summary>
        /// Same dictionary shape as GetActivitiesDictionaryAsync, restricted by its name to the
        /// current date.
        /// </summary>
        Task<IDictionary<ActivitySummary, Activity>> GetCurrentDateActivitiesDictionaryAsync();
        Task<int> GetActivitiesCountAsync();
        Task<Activity> GetDefaultActivityAsync(Guid entityId, EntityType entityType);
        Task<Activity> GetActivityAsync(Guid activityId);
        Task<DataCapture> GetDataCaptureAsync(Guid activityId);
        Task<Inspection> GetInspectionAsync(Guid activityId);
        Task<Monitoring> GetMonitoringAsync(Guid activityId);
        /// <summary>
        /// Overload of GetActivityAsync taking the int visible id rather than the Guid, so an int
        /// argument resolves here.
        /// </summary>
        Task<Activity> GetActivityAsync(int visibleId);
        /// <summary>
        /// The generic constraint lets callers pass any Activity-derived type without first casting
        /// it to Activity.
        /// </summary>
        Task AddActivityAsync<T>(T activity) where T : Activity;
        Task UpdateActivityAsync<T>(T activity) where T : Activity;
        Task DeleteActivityAsync<T>(T activity) where T : Activity;

        Task<List<ActivityAsset>> GetActivityAssetsAsync();
        /// <summary>
        /// The projections from here down take an asset id, except GetActivityAssetsAsync above,
        /// which takes no filter.
        /// </summary>
        Task<List<ActivitySlopeGeometry>> GetActivitySlopeGeometriesAsync(Guid assetId);
        Task<List<ActivityInventoryItem>> GetActivityInventoryItemsAsync(Guid assetId);
        Task<List<ActivityConditionItem>> GetActivityConditionItemsAsync(Guid assetId);
        Task<List<ActivityInventorySet>> GetActivityInventorySetsAsync(Guid assetId);
        Task<List<ActivityConditionSet>> GetActivityConditionSetsAsync(Guid assetId);

        /// <summary>
        /// Returns a Task even though its name lacks the Async suffix that the other members carry.
        /// </summary>
        Task<int> GetAllLinksCount();
        Task<int> GetLinksCountAsync(Guid activityId, EntityType entityType);
        Task<int> GetLinksForActivityCountAsync(Guid activityId);
        Task<int> GetLinksForEntityCountAsync(Guid entityId, EntityType entityType);
        /// <summary>
        /// Both flags default to false, so a plain call passes false for confirmation and for using
        /// the activity date.
        /// </summary>
        Task AddLinkActivityAsync(Guid activityId, Guid entityId, EntityType entityType, bool isConfirmation = false, bool useActivityDate = false);
        Task RemoveLinkActivityAsync(Guid activityId, Guid entityId, EntityType entityType);
    }
}
