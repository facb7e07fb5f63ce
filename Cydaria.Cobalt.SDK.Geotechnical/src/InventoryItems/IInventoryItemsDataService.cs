using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.InventoryItems
{
    /// <summary>
    /// Represents a service for managing inventory items.
    /// </summary>
    public interface IInventoryItemsDataService
    {
        /// <summary>
        /// Returns a <see cref="InventoryItem"/> for the specified inventory item id.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="InventoryItem"/> to return</typeparam>
        /// <param name="inventoryItemId">The inventory item id.</param>
        /// <param name="asOfDate">Specifies when to retrieve the version of the inventory item as of. By default, this will use the latest version of the inventory item.</param>
        /// <returns>The <see cref="InventoryItem"/> for the specified inventory item id.</returns>
        Task<T> GetInventoryItemAsync<T>(Guid inventoryItemId, DateTime? asOfDate = null)
            where T : InventoryItem;

        /// <summary>
        /// Returns a collection of matching inventory items.
        /// </summary>
        /// <param name="parameters">The parameters used to control how the inventory items are retrieved</param>
        /// <returns>A collection of matching inventory items.</returns>
        Task<PagedResult<T>> GetInventoryItemsAsync<T>(GetInventoryItemsParameters<T> parameters)
            where T : InventoryItem;

        /// <summary>
        /// Creates a inventory item with the specified parameters.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="InventoryItem"/> to create</typeparam>
        /// <param name="inventoryItem">The inventory item to create</param>
        /// <returns>The created <see cref="InventoryItem"/> from the server.</returns>
        Task<T> CreateInventoryItemAsync<T>(T inventoryItem)
            where T : InventoryItem;

        /// <summary>
        /// Updates the inventory item with the specified patch document.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="InventoryItem"/> to update</typeparam>
        /// <param name="patchDocument">The <see cref="JsonPatchDocument{Asset}"/> containing the current changes that were requested.</param>
        /// <param name="inventoryItemId">The id of the inventory item to update.</param>
        /// <returns>The <see cref="InventoryItem"/> as returned from the server.</returns>
        Task<T> UpdateInventoryItemAsync<T>(JsonPatchDocument<T> patchDocument, Guid inventoryItemId)
            where T : InventoryItem;

        /// <summary>
        /// Deletes the <see cref="InventoryItem"/> on the server.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="InventoryItem"/> to delete</typeparam>
        /// <param name="inventoryItemId">The id of the inventory item to delete.</param>
        /// <returns>A <see cref="Task"/> representing the deletion operation.</returns>
        Task DeleteInventoryItemAsync<T>(Guid inventoryItemId)
            where T : InventoryItem;

        /// <summary>
        /// Gets the available inventory item filtering options based on the specified <see cref="GetInventoryItemsFilterParameters"/>
        /// </summary>
        /// <param name="parameters">The parameters used to control which filter options to return</param>
        /// <returns>The <see cref="InventoryItemsFilterResult"/> specifying the available filter options</returns>
        Task<InventoryItemsFilterResult> GetInventoryItemsFiltersAsync(GetInventoryItemsFilterParameters parameters);
    }
}
