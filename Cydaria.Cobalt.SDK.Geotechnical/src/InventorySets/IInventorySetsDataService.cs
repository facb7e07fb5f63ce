using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.InventorySets
{
    /// <summary>
    /// Represents a service for managing inventory sets.
    /// </summary>
    public interface IInventorySetsDataService
    {
        /// <summary>
        /// Returns a <see cref="InventorySet"/> for the specified inventory set id.
        /// </summary>
        /// <param name="inventorySetId">The inventory set id.</param>
        /// <param name="asOfDate">Specifies when to retrieve the version of the inventory set as of. By default, this will use the latest version of the inventory set.</param>
        /// <returns>The <see cref="InventorySet"/> for the specified inventory set id.</returns>
        Task<InventorySet> GetInventorySetAsync(Guid inventorySetId, DateTime? asOfDate = null);

        /// <summary>
        /// Returns a collection of matching inventory sets.
        /// </summary>
        /// <param name="parameters">The parameters used to control how the inventory sets are retrieved</param>
        /// <returns>A collection of matching inventory sets.</returns>
        Task<PagedResult<InventorySet>> GetInventorySetsAsync(GetInventorySetsParameters parameters);

        /// <summary>
        /// Gets a collection of inventory items in the specified inventory set id.
        /// </summary>
        /// <param name="inventorySetId">The inventory set id</param>
        /// <returns>A collection of inventory items in the specified inventory set id.</returns>
        Task<PagedResult<InventoryItem>> GetInventorySetInventoryItemsAsync(Guid inventorySetId);

        /// <summary>
        /// Creates a inventory set with the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters used to control the creation method.</param>
        /// <returns>The created <see cref="InventorySet"/> from the server.</returns>
        Task<InventorySet> CreateInventorySetAsync(PostInventorySetsParameters parameters);

        /// <summary>
        /// Creates a new inventory set reference in the set.
        /// </summary>
        /// <param name="inventorySetId">The id of the inventory set to add the reference to.</param>
        /// <param name="parameters">The parameters used to control the creation of the inventory set reference.</param>
        /// <returns>A <see cref="Task"/> representing the creation operation.</returns>
        Task CreateInventorySetReferenceAsync(Guid inventorySetId, UpdateInventorySetReferenceParameters parameters);

        /// <summary>
        /// Updates the inventory set with the specified patch document.
        /// </summary>
        /// <param name="patchDocument">The <see cref="JsonPatchDocument{Asset}"/> containing the current changes that were requested.</param>
        /// <param name="inventorySetId">The id of the inventory set to update.</param>
        /// <returns>The <see cref="InventorySet"/> as returned from the server.</returns>
        Task<InventorySet> UpdateInventorySetAsync(JsonPatchDocument<InventorySet> patchDocument, Guid inventorySetId);

        /// <summary>
        /// Deletes the <see cref="InventorySet"/> on the server.
        /// </summary>
        /// <param name="inventorySetId">The id of the inventory set to delete.</param>
        /// <returns>A <see cref="Task"/> representing the deletion operation.</returns>
        Task DeleteInventorySetAsync(Guid inventorySetId);

        /// <summary>
        /// Deletes the <see cref="InventorySetBase.InventorySetReference"/> from the specified <see cref="InventorySet"/>.
        /// </summary>
        /// <param name="inventorySetId">The id of the inventory set to remove the reference from.</param>
        /// <param name="parameters">The parameters used to control the deletion of the inventory set reference.</param>
        /// <returns>A <see cref="Task"/> representing the deletion operation.</returns>
        Task DeleteInventorySetReferenceAsync(Guid inventorySetId, UpdateInventorySetReferenceParameters parameters);

        /// <summary>
        /// Gets the available inventory set filtering options based on the specified <see cref="GetInventorySetsFilterParameters"/>
        /// </summary>
        /// <param name="parameters">The parameters used to control which filter options to return</param>
        /// <returns>The <see cref="InventorySetsFilterResult"/> specifying the available filter options</returns>
        Task<InventorySetsFilterResult> GetInventorySetsFiltersAsync(GetInventorySetsFilterParameters parameters);
    }
}
