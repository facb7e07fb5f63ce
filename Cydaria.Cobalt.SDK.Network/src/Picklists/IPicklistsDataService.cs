using Cydaria.Cobalt.SDK.Models.Picklists;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Network.Picklists
{
    /// <summary>
    /// Read-only access to picklists, picklist groups and reference-direction reasons.
    /// </summary>
    public interface IPicklistsDataService
    {
        /// <returns>All Picklist Groups.</returns>
        Task<IEnumerable<PicklistGroup>> GetPicklistGroupsAsync();

        /// <returns>The Picklist Group matching the parameter.</returns>
        Task<PicklistGroup> GetPicklistGroupAsync(Guid id);

        /// <returns>All Picklists.</returns>
        Task<IEnumerable<Picklist>> GetPicklistsAsync();

        /// <returns>The Picklist matching the parameter</returns>
        Task<Picklist> GetPicklistAsync(Guid id);

        /// <returns>All Reference Direction Reasons.</returns>
        Task<IEnumerable<Picklist>> GetReferenceDirectionReasonsAsync();

        /// <returns>The Reference Direction Reason matching the parameter.</returns>
        Task<Picklist> GetReferenceDirectionReasonAsync(Guid id);
    }
}
