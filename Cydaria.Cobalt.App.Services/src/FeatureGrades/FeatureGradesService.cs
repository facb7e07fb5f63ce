/*
 * Feature grades for one package are fetched from a data service and kept in that package's local
 * store. DownloadFeatureGradesAsync only fetches; nothing is stored until the caller passes the
 * result to AddFeatureGradesAsync. The two getters read back from the store. The persistence
 * service is created per package by FeatureGradesServiceFactory and is disposed by this service.
 * The package ID appears only in log messages.
 */
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.ConditionSets.FeatureGrades;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.FeatureGrades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.FeatureGrades
{
    public class FeatureGradesService : IFeatureGradesService, IDisposable
    {
        private readonly IFeatureGradesDataService _featureGradesDataService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only to tag log lines, so failures from different packages can be told apart.
        /// </summary>
        private readonly Guid _packageId;

        public FeatureGradesService(IFeatureGradesDataService featureGradesDataService, 
            PackagePersistenceService persistenceService,
            IMvxLog log,
            Guid packageId)
        {
            _featureGradesDataService = featureGradesDataService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        public async Task<IEnumerable<FeatureGrade>> DownloadFeatureGradesAsync()
        {
            try
            {
                // The result goes straight back to the caller and is not written to the local
                // store here.
                return await _featureGradesDataService.GetFeatureGradesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e, "Package ID: " + _packageId + ". Failed to download feature grades: " + e.Message);
                // A bare `throw` keeps the original stack trace after logging.
                throw;
            }
        }

        public async Task<FeatureGrade> GetFeatureGrade(Guid classId, Guid locationIndexId)
        {
            // FirstOrDefaultAsync yields null when no grade matches both the class and the
            // location index.
            return await _persistenceService.FeatureGrades.FirstOrDefaultAsync(x => x.Class == classId && x.LocationIndex == locationIndexId);
        }

        public async Task<IEnumerable<FeatureGrade>> GetFeatureGrades()
        {
            return await _persistenceService.FeatureGrades.ToListAsync();
        }

        /// <summary>
        /// A null or empty input saves nothing. Save failures are logged and rethrown, so the
        /// caller can tell that nothing was stored.
        /// </summary>
        public async Task AddFeatureGradesAsync(IEnumerable<FeatureGrade> featureGrades)
        {
            try
            {
                // Any() stops the empty case before AddRange, so an empty list never causes a
                // SaveChangesAsync call.
                if (featureGrades != null && featureGrades.Any())
                {
                    _persistenceService.FeatureGrades.AddRange(featureGrades);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                _log.Error(e, "Package ID: " + _packageId + ". Failed to add feature grades: " + e.Message);
                throw;
            }
        }

        public void Dispose()
        {
            // This service owns the package persistence service that the factory created for it,
            // so disposing the service also closes that store.
            _persistenceService.Dispose();
        }
    }
}
