/*
 * Fetches Uniclass and ADMM code records from a data service and stores and reads them in one
 * package's persistence store. Each instance is bound to one package. Downloading only returns the
 * records. Callers pass them to AddUniclassAdmmCodesAsync to save them, and can then read them all
 * back or look one up by picklist id. Download and add failures are logged with the package id and
 * rethrown, and disposing the service disposes the persistence service it was given.
 */
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Models.Geotechnical.UniclassAdmmCodes;
using Cydaria.Cobalt.SDK.Geotechnical.UniclassAdmmCodes;
using MvvmCross.Logging;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Cydaria.Cobalt.App.Services.UniclassAdmmCodes
{
    /// <summary>
    /// Allows for operations relating to uniclass and admm codes
    /// </summary>
    public class UniclassAdmmCodesService : IUniclassAdmmCodesService, IDisposable
    {
        private readonly IUniclassAdmmCodesDataService _uniclassAdmmCodesDataService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only in log messages, so a failure can be traced to the package it happened in.
        /// </summary>
        private readonly Guid _packageId;

        /// <summary>
        /// Initializes a new instance of the <see cref="UniclassAdmmCodesService"/> class.
        /// </summary>
        /// <param name="uniclassAdmmCodesDataService">The uniclass admm codes data service</param>
        /// <param name="persistenceService">The persistence service.</param>
        /// <param name="log">The log.</param>
        /// <param name="packageId">The package identifier.</param>
        public UniclassAdmmCodesService(IUniclassAdmmCodesDataService uniclassAdmmCodesDataService, PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _persistenceService = persistenceService;
            _uniclassAdmmCodesDataService = uniclassAdmmCodesDataService;
            _log = log;
            _packageId = packageId;

        }
        public async Task<IEnumerable<UniclassAdmm>> DownloadUniclassAdmmCodesAsync()
        {
            try
            {
                // Nothing is saved here; the returned codes stay in memory until a caller passes
                // them to AddUniclassAdmmCodesAsync.
                return await _uniclassAdmmCodesDataService.GetUniclassAdmmCodesAsync();
            }
            catch (Exception e)
            {
                // The exception is logged with its package and then rethrown unchanged, so callers
                // still see the download fail.
                _log.Error(e, $"Package ID: {_packageId}. Failed to download uniclass and admm codes: {e.Message}");
                throw;
            }

        }
        public async Task<IEnumerable<UniclassAdmm>> GetUniclassAdmmCodes()
        {
            // Loads every stored row into a list; an empty table gives an empty list rather than
            // null.
            return await _persistenceService.UniclassAdmmCodes
            .ToListAsync();
        }
        public async Task AddUniclassAdmmCodesAsync(IEnumerable<UniclassAdmm> uniclassAdmmCodes)
        {
            try
            {
                // Null or empty input does nothing and returns without calling SaveChangesAsync,
                // so no empty save reaches the store.
                if (uniclassAdmmCodes != null && uniclassAdmmCodes.Any())
                {
                    _persistenceService.UniclassAdmmCodes.AddRange(uniclassAdmmCodes);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                // Logged and rethrown, so the caller is told the codes were not stored.
                _log.Error(e, $"Package ID: {_packageId}. Failed to add uniclass and admm codes: {e.Message}");
                throw;
            }
        }
        /// <inheritdoc />
        public void Dispose()
        {
            // The factory creates a new persistence service for each instance, so this releases
            // only this package's store.
            _persistenceService.Dispose();
        }
        public async Task<UniclassAdmm> GetUniclassAdmmCode(Guid picklistId)
        {
            // Returns the first row whose Picklist equals the given id, or null when none matches.
            return await _persistenceService.UniclassAdmmCodes
            .FirstOrDefaultAsync(x => x.Picklist == picklistId);

            }


        }
    }
