/*
 * Declares the asynchronous contract for slope geometries tied to geotechnical assets: batch and
 * single-asset downloads, lookups by Guid or integer visible id, per-asset and per-activity
 * dictionaries keyed by summary, a count, and add, update and delete calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;

namespace Cydaria.Cobalt.App.Services.SlopeGeometries
{
    public interface ISlopeGeometriesService
    {
        /// <summary>
        /// Both batch download methods take asset ids and return a sequence of Guids, differing
        /// only in name between persisting and updating.
        /// </summary>
        Task<IEnumerable<Guid>> DownloadAndPersistSlopeGeometriesAsync(IEnumerable<Guid> geotechnicalAssetIds);
        Task<IEnumerable<Guid>> DownloadAndUpdateSlopeGeometriesAsync(IEnumerable<Guid> geotechnicalAssetIds);
        /// <summary>
        /// Omitting the flag passes false.
        /// </summary>
        Task<IEnumerable<SlopeGeometry>> DownloadSlopeGeometriesAsync(Guid geotechnicalAssetId, bool updateSlopeGeometry = false);
        Task<SlopeGeometryExtended> GetSlopeGeometryAsync(Guid slopeGeometryId);
        /// <summary>
        /// Overload resolution picks this lookup for an int argument and the one above for a Guid.
        /// </summary>
        Task<SlopeGeometryExtended> GetSlopeGeometryAsync(int visibleId);
        Task<IEnumerable<SlopeGeometryExtended>> GetSlopeGeometriesAsync(Guid geotechnicalAssetId);
        Task<IDictionary<SlopeGeometrySummary, SlopeGeometryExtended>> GetSlopeGeometriesDictionaryAsync(Guid geotechnicalAssetId);
        Task<IDictionary<SlopeGeometrySummary, SlopeGeometryExtended>> GetActivitySlopeGeometriesDictionaryAsync(Guid activityId);
        Task<int> GetSlopeGeometriesCountAsync(Guid geotechnicalAssetId);
        Task AddSlopeGeometryAsync(SlopeGeometryExtended slopeGeometry);
        /// <summary>
        /// Batch add and update take lists of the SDK SlopeGeometry type, whereas single-item calls
        /// take SlopeGeometryExtended.
        /// </summary>
        Task AddSlopeGeometriesAsync(List<SlopeGeometry> slopeGeometries);
        Task UpdateSlopeGeometryAsync(SlopeGeometryExtended slopeGeometry);
        Task UpdateSlopeGeometriesAsync(List<SlopeGeometry> slopeGeometries);
        Task DeleteSlopeGeometryAsync(SlopeGeometryExtended slopeGeometry);
    }
}
