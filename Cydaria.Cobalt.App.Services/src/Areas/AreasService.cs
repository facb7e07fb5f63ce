/*
 * Wraps a remote area source and a per-package local store: DownloadAreasAsync fetches areas from
 * the network without storing them, AddAreasAsync saves a batch to the store, and the two
 * GetAreaAsync overloads and GetAreas read back from it. The package ID is used only to tag log
 * messages, and each instance releases its persistence service in Dispose.
 */
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Cydaria.Cobalt.SDK.Network.Areas;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Areas
{
    public class AreasService : IAreasService, IDisposable
    {
        private readonly IAreasDataService _areasDataService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        private readonly Guid _packageId;

        public AreasService(
            IAreasDataService areasDataService,
            PackagePersistenceService persistenceService,
            IMvxLog log,
            Guid packageId)
        {
            _areasDataService = areasDataService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        public async Task<IEnumerable<Area>> DownloadAreasAsync()
        {
            try
            {
                var areas = await _areasDataService.GetAreasAsync();

                // A null response gives null rather than an empty sequence, so callers must handle
                // both.
                return areas?.Results;
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to download areas: {ex.Message}");
                throw;
            }
        }

        public async Task<Area> GetAreaAsync(Guid areaId)
        {
            // Returns null when no stored area has this ID; the code overload below does the same
            // for an unknown code.
            return await _persistenceService.Areas.FirstOrDefaultAsync(x => x.Id == areaId);
        }

        public async Task<Area> GetAreaAsync(string areaCode)
        {
            return await _persistenceService.Areas.FirstOrDefaultAsync(x => x.Code == areaCode);
        }

        public async Task AddAreasAsync(IEnumerable<Area> areas)
        {
            try
            {
                // A null or empty batch returns at once, with no add and no save.
                if (areas == null || !areas.Any())
                {
                    return;
                }

                // Exceptions thrown while enumerating or adding the batch skip the inner handler
                // but still reach the outer catch and are logged.
                _persistenceService.Areas.AddRange(areas);

                try
                {
                    await _persistenceService.SaveChangesAsync();
                }
                catch
                {
                    // Stop tracking the added areas so a later save does not retry them.
                    _persistenceService.Areas.RemoveRange(areas);
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown, so callers can tell the areas were not stored.
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add areas: {ex.Message}");
                throw;
            }
        }

        public IEnumerable<Area> GetAreas()
        {
            // Sorts by code and waits on the query, so callers get a fully loaded list rather than
            // a deferred query.
            return _persistenceService.Areas.OrderBy(a => a.Code).ToListAsync().Result;
        }

        public void Dispose()
        {
            // The factory creates this persistence service for this instance alone, so it is
            // released along with it.
            _persistenceService.Dispose();
        }
    }
}
