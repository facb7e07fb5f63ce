/*
 * Contract for package-scoped geotechnical assets. Assets are downloaded all at once, by ids or by
 * an extents string. Extended views are read as lists, summary-keyed dictionaries, counts or
 * single lookups by Guid or visible id. Writes cover add, update and delete, with bulk forms for
 * add and update.
 */
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Cydaria.Cobalt.SDK.Models.Picklists;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.GeotechnicalAssets
{
    public interface IGeotechnicalAssetsService
    {
        Task<IEnumerable<GeotechnicalAsset>> DownloadAssetsAsync();
        Task<IEnumerable<GeotechnicalAsset>> DownloadAssetsAsync(IEnumerable<Guid> assetIds);
        Task<IEnumerable<GeotechnicalAsset>> DownloadAssetsAsync(string extents);
        Task<IEnumerable<GeotechnicalAssetExtended>> GetAssetsAsync();
        Task<IDictionary<GeotechnicalAssetSummary, GeotechnicalAssetExtended>> GetAssetsDictionaryAsync();
        /// <summary>
        /// Per-activity variant of the dictionary above, keyed by activity id.
        /// </summary>
        Task<IDictionary<GeotechnicalAssetSummary, GeotechnicalAssetExtended>> GetActivityAssetsDictionaryAsync(Guid activityId);
        /// <summary>
        /// Despite the Async suffix, this overload returns the dictionary directly rather than a
        /// Task, and it takes assets, areas and picklists as arguments.
        /// </summary>
        IDictionary<GeotechnicalAssetSummaryTrimmed, GeotechnicalAsset> GetAssetsDictionaryAsync(IEnumerable<GeotechnicalAsset> assets, IEnumerable<Area> areas, IEnumerable<Picklist> picklists);
        Task<GeotechnicalAssetExtended> GetAssetAsync(Guid assetId);
        Task<GeotechnicalAssetExtended> GetAssetAsync(int visibleId);
        Task<int> GetAssetCountAsync();
        Task AddAssetAsync(GeotechnicalAssetExtended asset);
        /// <summary>
        /// Bulk add and update take plain GeotechnicalAsset, the type the downloads return, while
        /// the single forms take GeotechnicalAssetExtended.
        /// </summary>
        Task AddAssetsAsync(IEnumerable<GeotechnicalAsset> assets);
        Task UpdateAssetAsync(GeotechnicalAssetExtended asset);
        Task UpdateAssetsAsync(IEnumerable<GeotechnicalAsset> assets);
        Task DeleteAssetAsync(GeotechnicalAssetExtended asset);
    }
}
