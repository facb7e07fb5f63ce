/*
 * Declares the contract for picklists and picklist groups. Both can be fetched without parameters
 * and stored in batches. Picklists are read by group name, by Guid or by value, and groups by name
 * or by Guid.
 */
using Cydaria.Cobalt.SDK.Models.Picklists;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Picklists
{
    public interface IPicklistsService
    {
        Task<IEnumerable<Picklist>> DownloadPicklistsAsync();
        /// <summary>
        /// Synchronous and filtered by group name, whereas single-picklist lookups are
        /// asynchronous.
        /// </summary>
        IEnumerable<Picklist> GetPicklists(string picklistGroup);
        Task<Picklist> GetPicklistAsync(Guid picklistId);
        Task<Picklist> GetPicklistAsync(string picklistValue);

        Task AddPicklistsAsync(IEnumerable<Picklist> picklists);

        Task<IEnumerable<PicklistGroup>> DownloadPicklistGroupsAsync();
        Task<PicklistGroup> GetPicklistGroupAsync(string picklistGroupName);
        Task<PicklistGroup> GetPicklistGroupAsync(Guid picklistGroupId);
        Task AddPicklistGroupsAsync(IEnumerable<PicklistGroup> picklistGroups);
    }
}
