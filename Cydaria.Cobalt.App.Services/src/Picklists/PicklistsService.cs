/*
 * Gives one package access to pick lists and pick list groups. It downloads them from two remote
 * sources and reads and stores them through that package's database context. Downloads fetch the
 * geotechnical source first, then the network source, and join the two results. Each failure in a
 * download or add is logged with the package ID and rethrown. The service owns its persistence
 * context and disposes it in Dispose, so queries must finish before that.
 */
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Picklists
{
    public class PicklistsService : IPicklistsService, IDisposable
    {
        private readonly Cydaria.Cobalt.SDK.Geotechnical.Picklists.IPicklistsDataService _gadPicklistsDataService;
        private readonly Cydaria.Cobalt.SDK.Network.Picklists.IPicklistsDataService _networkPicklistsDataService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only to tag log messages, so failures can be traced to a package.
        /// </summary>
        private readonly Guid _packageId;

        public PicklistsService(Cydaria.Cobalt.SDK.Geotechnical.Picklists.IPicklistsDataService gadPicklistsDataService,
                                     Cydaria.Cobalt.SDK.Network.Picklists.IPicklistsDataService networkPicklistsDataService, 
                                     PackagePersistenceService persistenceService,
                                     IMvxLog log,
                                    Guid packageId)
        {
            _persistenceService = persistenceService;
            _gadPicklistsDataService = gadPicklistsDataService;
            _networkPicklistsDataService = networkPicklistsDataService;
            _log = log;
            _packageId = packageId;
        }

        public async Task<IEnumerable<Picklist>> DownloadPicklistsAsync()
        {
            try
            {
                // The calls run one after the other, and if the geotechnical call throws, the
                // network call is never made.
                var gadPicklists = await _gadPicklistsDataService.GetPicklistsAsync();
                var networkPicklists = await _networkPicklistsDataService.GetPicklistsAsync();
                // Concat is deferred, so the two sets are joined only when the caller enumerates
                // the result, with geotechnical items first.
                return gadPicklists.Concat(networkPicklists);
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to download picklists: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Matches each pick list's PicklistGroup value to a group Id, keeps rows whose group Name
        /// equals picklistGroup, and sorts by Value. For a group holding values "b" and "a", it
        /// yields "a" then "b". The query runs only when the result is enumerated, which must
        /// happen before Dispose. A name with no matching group yields an empty sequence.
        /// </summary>
        public IEnumerable<Picklist> GetPicklists(string picklistGroup) => 
            _persistenceService.Picklists
                .Join(_persistenceService.PicklistGroups, 
                    p => p.PicklistGroup, 
                    pg => pg.Id,
                    (p, pg) => new { p, pg })
                .Where(h => h.pg.Name == picklistGroup)
                .OrderBy(h => h.p.Value)
                .Select(h => h.p);

        public async Task<Picklist> GetPicklistAsync(Guid picklistId)
            => await _persistenceService.Picklists.FirstOrDefaultAsync(x => x.Id == picklistId);

        /// <summary>
        /// Returns null when no pick list has this value. If several share it, which one comes back
        /// is not fixed, because no order is applied.
        /// </summary>
        public async Task<Picklist> GetPicklistAsync(string picklistValue)
            => await _persistenceService.Picklists.FirstOrDefaultAsync(x => x.Value == picklistValue);

        public async Task AddPicklistsAsync(IEnumerable<Picklist> picklists)
        {
            try
            {
                // A null or empty collection returns without touching the database. Otherwise all
                // items are added and saved in one SaveChangesAsync call.
                if (picklists != null && picklists.Any())
                {
                    _persistenceService.Picklists.AddRange(picklists);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown, as with the download methods.
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add picklists: {ex.Message}");
                throw;
            }
        }

        public async Task<IEnumerable<PicklistGroup>> DownloadPicklistGroupsAsync()
        {
            try
            {
                var gadPicklistGroups = await _gadPicklistsDataService.GetPicklistGroupsAsync();
                var networkPicklistGroups = await _networkPicklistsDataService.GetPicklistGroupsAsync();
                // As with pick lists, geotechnical groups come first, and the network call is
                // skipped if the first call throws.
                return gadPicklistGroups.Concat(networkPicklistGroups);
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to download picklist groups: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Returns null when no group has this name.
        /// </summary>
        public async Task<PicklistGroup> GetPicklistGroupAsync(string picklistGroupName)
            => await _persistenceService.PicklistGroups.FirstOrDefaultAsync(x => x.Name == picklistGroupName);

        public async Task<PicklistGroup> GetPicklistGroupAsync(Guid picklistGroupId)
            => await _persistenceService.PicklistGroups.FirstOrDefaultAsync(x => x.Id == picklistGroupId);

        public async Task AddPicklistGroupsAsync(IEnumerable<PicklistGroup> picklistGroups)
        {
            try
            {
                if (picklistGroups != null && picklistGroups.Any())
                {
                    _persistenceService.PicklistGroups.AddRange(picklistGroups);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // As with pick lists, a failure here is logged and rethrown to the caller.
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add picklist groups: {ex.Message}");
                throw;
            }
        }

        public void Dispose()
        {
            // The context was created for this package by the factory and handed to this instance,
            // so disposing it here ends every later query through this service.
            _persistenceService.Dispose();
        }
    }
}
