using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.ConditionItems
{
    /// <summary>
    /// Represents a service for managing condition items.
    /// </summary>
    public interface IConditionItemsDataService
    {
        /// <summary>
        /// Returns a <see cref="ConditionItem"/> for the specified condition item id.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="ConditionItem"/> to return</typeparam>
        /// <param name="conditionItemId">The condition item id.</param>
        /// <param name="asOfDate">Specifies when to retrieve the version of the condition item as of. By default, this will use the latest version of the condition item.</param>
        /// <param name="route">Specifies the API route to use</param>
        /// <returns>The <see cref="ConditionItem"/> for the specified condition item id.</returns>
        Task<T> GetConditionItemAsync<T>(
            Guid conditionItemId,
            DateTime? asOfDate = null,
            string route = null)
            where T : ConditionItem;

        /// <summary>
        /// Returns a collection of matching condition items.
        /// </summary>
        /// <param name="parameters">The parameters used to control how the condition items are retrieved</param>
        /// <param name="route">Specifies the Cobalt API route to use</param>
        /// <returns>A collection of matching condition items.</returns>
        Task<PagedResult<T>> GetConditionItemsAsync<T>(
            GetConditionItemsParameters<T> parameters,
            string route = null)
            where T : ConditionItem;

        /// <summary>
        /// Creates a condition item with the specified identifier.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="ConditionItem"/> to create</typeparam>
        /// <param name="conditionItem">The <see cref="ConditionItem"/> to create.</param>
        /// <param name="route">Specifies the API route to use</param>
        /// <returns>The created <see cref="ConditionItem"/> from the server.</returns>
        Task<T> CreateConditionItemAsync<T>(
            T conditionItem,
            string route = null)
            where T : ConditionItem;

        /// <summary>
        /// Updates the condition item with the specified patch document.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="ConditionItem"/> to update</typeparam>
        /// <param name="patchDocument">The <see cref="JsonPatchDocument{T}"/> containing the current changes that were requested.</param>
        /// <param name="conditionItemId">The id of the condition item to update.</param>
        /// <param name="route">Specifies the API route to use</param>
        /// <returns>The <see cref="ConditionItem"/> as returned from the server.</returns>
        Task<T> UpdateConditionItemAsync<T>(
            JsonPatchDocument<T> patchDocument,
            Guid conditionItemId,
            string route = null)
            where T : ConditionItem;

        /// <summary>
        /// Deletes the <see cref="ConditionItem"/> on the server.
        /// </summary>
        /// <typeparam name="T">The type of <see cref="ConditionItem"/> to delete</typeparam>
        /// <param name="conditionItemId">The id of the condition item to delete.</param>
        /// <param name="route">Specifies the API route to use</param>
        /// <returns>A <see cref="Task"/> representing the deletion operation.</returns>
        Task DeleteConditionItemAsync<T>(
            Guid conditionItemId,
            string route = null);

        /// <summary>
        /// Gets the available condition item filtering options based on the specified <see cref="GetConditionItemsFilterParameters"/>
        /// </summary>
        /// <param name="parameters">The parameters used to control which filter options to return</param>
        /// <param name="route">Specifies the Cobalt API route to use</param>
        /// <returns>The <see cref="ConditionItemsFilterResult"/> specifying the available filter options</returns>
        Task<ConditionItemsFilterResult> GetConditionItemsFiltersAsync(
            GetConditionItemsFilterParameters parameters,
            string route = null);
    }
}
