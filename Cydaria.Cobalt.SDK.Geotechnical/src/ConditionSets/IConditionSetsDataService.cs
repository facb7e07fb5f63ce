using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Filters;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;

namespace Cydaria.Cobalt.SDK.Geotechnical.ConditionSets
{
    /// <summary>
    /// Represents a service for managing condition sets.
    /// </summary>
    public interface IConditionSetsDataService
    {
        /// <summary>
        /// Returns a <see cref="ConditionSet"/> for the specified condition set id.
        /// </summary>
        /// <param name="conditionSetId">The condition set id.</param>
        /// <param name="asOfDate">Specifies when to retrieve the version of the condition set as of. By default, this will use the latest version of the condition set.</param>
        /// <returns>The <see cref="ConditionSet"/> for the specified condition set id.</returns>
        Task<ConditionSet> GetConditionSetAsync(Guid conditionSetId, DateTime? asOfDate = null);

        /// <summary>
        /// Returns a collection of matching condition sets.
        /// </summary>
        /// <param name="parameters">The parameters used to control how the condition sets are retrieved</param>
        /// <returns>A collection of matching condition sets.</returns>
        Task<PagedResult<ConditionSet>> GetConditionSetsAsync(GetConditionSetsParameters parameters);

        /// <summary>
        /// Gets a collection of condition items in the specified condition set id.
        /// </summary>
        /// <param name="conditionSetId">The condition set id</param>
        /// <returns>A collection of condition items in the specified condition set id.</returns>
        Task<PagedResult<ConditionItem>> GetConditionSetConditionItemsAsync(Guid conditionSetId);

        /// <summary>
        /// Creates a condition set with the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters used to control the creation method.</param>
        /// <returns>The created <see cref="ConditionSet"/> from the server.</returns>
        Task<ConditionSet> CreateConditionSetAsync(PostConditionSetsParameters parameters);

        /// <summary>
        /// Creates a new condition set reference in the set.
        /// </summary>
        /// <param name="conditionSetId">The id of the condition set to add the reference to.</param>
        /// <param name="parameters">The parameters used to control the creation of the condition set reference.</param>
        /// <returns>A <see cref="Task"/> representing the creation operation.</returns>
        Task CreateConditionSetReferenceAsync(Guid conditionSetId, UpdateConditionSetReferenceParameters parameters);

        /// <summary>
        /// Updates the condition set with the specified patch document.
        /// </summary>
        /// <param name="patchDocument">The <see cref="JsonPatchDocument{Asset}"/> containing the current changes that were requested.</param>
        /// <param name="conditionSetId">The id of the condition set to update.</param>
        /// <returns>The <see cref="ConditionSet"/> as returned from the server.</returns>
        Task<ConditionSet> UpdateConditionSetAsync(JsonPatchDocument<ConditionSet> patchDocument, Guid conditionSetId);

        /// <summary>
        /// Deletes the <see cref="ConditionSet"/> on the server.
        /// </summary>
        /// <param name="conditionSetId">The id of the condition set to delete.</param>
        /// <returns>A <see cref="Task"/> representing the deletion operation.</returns>
        Task DeleteConditionSetAsync(Guid conditionSetId);

        /// <summary>
        /// Deletes the <see cref="ConditionSetBase.ConditionSetReference"/> from the specified <see cref="ConditionSet"/>.
        /// </summary>
        /// <param name="conditionSetId">The id of the condition set to remove the reference from.</param>
        /// <param name="parameters">The parameters used to control the deletion of the condition set reference.</param>
        /// <returns>A <see cref="Task"/> representing the deletion operation.</returns>
        Task DeleteConditionSetReferenceAsync(Guid conditionSetId, UpdateConditionSetReferenceParameters parameters);

        /// <summary>
        /// Gets the available condition set filtering options based on the specified <see cref="GetConditionSetsFilterParameters"/>
        /// </summary>
        /// <param name="parameters">The parameters used to control which filter options to return</param>
        /// <returns>The <see cref="ConditionSetsFilterResult"/> specifying the available filter options</returns>
        Task<ConditionSetsFilterResult> GetConditionSetsFiltersAsync(GetConditionSetsFilterParameters parameters);
    }
}
