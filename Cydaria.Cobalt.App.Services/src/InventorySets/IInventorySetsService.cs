/*
 * Declares the contract for inventory sets of geotechnical assets. It covers fetching by one or
 * many asset identifiers, reading, counting and keyed dictionaries, and add, update and delete
 * operations. Single-item writes take the extended app model, while bulk writes take the SDK set
 * type that the download members return.
 */
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.InventorySets
{
    public interface IInventorySetsService
    {
        Task<IEnumerable<InventorySet>> DownloadInventorySetsAsync(IEnumerable<Guid> geotechnicalAssetIds);
        Task<IEnumerable<InventorySet>> DownloadInventorySetsAsync(Guid geotechnicalAssetId);
        Task<IEnumerable<InventorySetExtended>> GetInventorySetsAsync(Guid geotechnicalAssetId);
        Task<IDictionary<InventorySetSummary,InventorySetExtended>> GetInventorySetsDictionaryAsync(Guid geotechnicalAssetId);
        /// <summary>
        /// Keyed by an activity identifier, unlike the asset-keyed dictionary above it.
        /// </summary>
        Task<IDictionary<InventorySetSummary,InventorySetExtended>> GetActivityInventorySetsDictionaryAsync(Guid activityId);
        Task<int> GetInventorySetsCountAsync(Guid geotechnicalAssetId);
        Task<InventorySetExtended> GetInventorySetAsync(Guid inventorySetId);
        /// <summary>
        /// Looks up a set by its integer visible identifier instead of its Guid.
        /// </summary>
        Task<InventorySetExtended> GetInventorySetAsync(int visibleId);
        Task AddInventorySetAsync(InventorySetExtended InventorySet);
        Task AddInventorySetsAsync(IEnumerable<InventorySet> InventorySets);
        Task UpdateInventorySetAsync(InventorySetExtended inventorySet);
        Task UpdateInventorySetsAsync(IEnumerable<InventorySet> inventorySets);
        Task DeleteInventorySetAsync(InventorySetExtended inventorySet);
    }
}
