/*
 * Declares the contract for inventory items that belong to geotechnical assets. It covers bulk
 * fetches keyed by asset identifiers, reads by parent entity, by Guid or by visible number, and
 * single or batch writes. Generic members are constrained to an inventory item base type, so one
 * implementation serves every subtype. Typed getters return a specific subtype for one item
 * identifier.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.InventorySets;

namespace Cydaria.Cobalt.App.Services.InventoryItems
{
    public interface IInventoryItemsService
    {
        /// <summary>
        /// Both bulk members take asset identifiers and return a sequence of Guids. The persist and
        /// update variants share one signature, so read the implementation before choosing between
        /// them.
        /// </summary>
        Task<IEnumerable<Guid>> DownloadAndPersistInventoryItemsAsync(IEnumerable<Guid> geotechnicalAssetIds);
        Task<IEnumerable<Guid>> DownloadAndUpdateInventoryItemsAsync(IEnumerable<Guid> geotechnicalAssetIds);
        /// <summary>
        /// One overload takes many assets plus an item identifier list and has an optional flag
        /// that defaults to false. The other takes a single asset and requires the flag.
        /// </summary>
        Task<IEnumerable<T>> DownloadInventoryItemTypeAsync<T>(IEnumerable<Guid> geotechnicalAssetIds, List<Guid> inventoryItemIds, bool updateInventoryItem=false)
            where T : SDK.Models.Geotechnical.InventoryItems.InventoryItem;
        Task<IEnumerable<T>> DownloadInventoryItemTypeAsync<T>(Guid geotechnicalAssetId, bool updateInventoryItem)
            where T : SDK.Models.Geotechnical.InventoryItems.InventoryItem;
        Task<IEnumerable<InventoryItem>> GetInventoryItemsAsync(EntityType parentEntityType, Guid parentId);
        Task<IDictionary<InventoryItemSummary, InventoryItem>>
            GetInventoryItemsDictionaryAsync(EntityType parentEntityType, Guid parentId);
        Task<int> GetInventoryItemsCountAsync(EntityType parentEntityType, Guid parentId);
        Task<InventoryItem> GetInventoryItemAsync(Guid inventoryItemId);
        Task<AccessConstraint> GetAccessConstraintAsync(Guid inventoryItemId);
        Task<Drainage> GetDrainageAsync(Guid inventoryItemId);
        Task<GeologyMaterial> GetGeologyMaterialAsync(Guid inventoryItemId);
        Task<SGM> GetSgmAsync(Guid inventoryItemId);
        Task<Vegetation> GetVegetationAsync(Guid inventoryItemId);
        /// <summary>
        /// Looks up an item by its integer visible identifier instead of its Guid.
        /// </summary>
        Task<InventoryItem> GetInventoryItemAsync(int visibleId);
        Task AddInventoryItemAsync<T>(T inventoryItem) where T : InventoryItem;
        Task AddInventoryItemsAsync<T>(IEnumerable<T> inventoryItems) where T : InventoryItem;
        /// <summary>
        /// Both flags default to true, so a caller that passes only the item gets both the status
        /// update and the new parent snapshot.
        /// </summary>
        Task UpdateInventoryItemAsync<T>(T inventoryItem, bool updateStatus = true, bool createNewParentSnapshot = true) where T : InventoryItem;
        Task DeleteInventoryItemAsync<T>(T inventoryItem) where T : InventoryItem;
    }
}
