using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.Assets
{
    /// <summary>
    /// Represents a service for managing assets.
    /// </summary>
    public interface IAssetsDataService
    {
        /// <summary>
        /// Returns a <see cref="GeotechnicalAsset"/> for the specified asset id.
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <param name="asOfDate">Specifies when to retrieve the version of the asset as of. By default, this will use the latest version of the asset.</param>
        /// <returns>The <see cref="GeotechnicalAsset"/> for the specified asset id.</returns>
        Task<GeotechnicalAsset> GetAssetAsync(Guid assetId, DateTime? asOfDate = null);

        /// <summary>
        /// Returns a collection of <see cref="GeotechnicalAsset"/> that match the specified <see cref="GetAssetsParameters"/>.
        /// </summary>
        /// <param name="parameters">The parameters used to determine which assets to retrieve.</param>
        /// <returns>
        /// A collection of <see cref="GeotechnicalAsset"/> that match the specified <see cref="GetAssetsParameters"/>.
        /// </returns>
        Task<PagedResult<GeotechnicalAsset>> GetAssetsAsync(GetAssetsParameters parameters = null);

        /// <summary>
        /// Returns a collection of <see cref="GeotechnicalAsset"/>s that intersect the specified extent.
        /// </summary>
        /// <param name="parameters">The parameters used to determine which assets to retrieve.</param>
        /// <returns>A collection of <see cref="GeotechnicalAsset"/> that intersect the specified extent.</returns>
        Task<IEnumerable<GeotechnicalAsset>> GetAssetsWithinExtentsAsync(GetAssetsWithinExtentsParameters parameters = null);

        /// <summary>
        /// Creates an <see cref="GeotechnicalAsset"/> with the specified identifier.
        /// </summary>
        /// <param name="asset">The <see cref="GeotechnicalAsset"/> to create.</param>
        /// <returns>The created <see cref="GeotechnicalAsset"/> from the server.</returns>
        Task<GeotechnicalAsset> CreateAssetAsync(GeotechnicalAsset asset);

        /// <summary>
        /// Updates the <see cref="GeotechnicalAsset"/> with the specified patch document.
        /// </summary>
        /// <param name="patchDocument">The <see cref="JsonPatchDocument{Asset}"/> containing the current changes that were requested.</param>
        /// <param name="assetId">The id of the asset to update.</param>
        /// <returns>The <see cref="GeotechnicalAsset"/> as returned from the server.</returns>
        Task<GeotechnicalAsset> UpdateAssetAsync(JsonPatchDocument<GeotechnicalAsset> patchDocument, Guid assetId);

        /// <summary>
        /// Deletes the <see cref="GeotechnicalAsset"/> on the server.
        /// </summary>
        /// <param name="assetId">The id of the asset to delete.</param>
        /// <returns>A <see cref="Task"/> representing the deletion operation.</returns>
        Task DeleteAssetAsync(Guid assetId);

        /// <summary>
        /// Gets the available asset filtering options based on the specified <see cref="GetAssetsFilterParameters"/>
        /// </summary>
        /// <param name="parameters">The parameters used to control which filter options to return</param>
        /// <returns>The <see cref="AssetsFilterResult"/> specifying the available filter options</returns>
        Task<AssetsFilterResult> GetAssetsFiltersAsync(GetAssetsFilterParameters parameters);
    }
}
