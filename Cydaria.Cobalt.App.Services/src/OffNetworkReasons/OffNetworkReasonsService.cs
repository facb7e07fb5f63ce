using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.OffNetworkReasons;
using Cydaria.Cobalt.SDK.Models.Geotechnical.OffNetworkReasons;
using MvvmCross.Logging;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.OffNetworkReasons
{
    /// <summary>
    /// Wraps one package's persistence service and owns it: disposing this service disposes that
    /// persistence service too.
    /// </summary>
    public class OffNetworkReasonsService : IOffNetworkReasonsService, IDisposable
    {
        private readonly IOffNetworkReasonsDataService _offNetworkReasonsDataService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;

        private readonly Guid _packageId;

        public OffNetworkReasonsService(
            IOffNetworkReasonsDataService offNetworkReasonsDataService, 
            PackagePersistenceService persistenceService, 
            IMvxLog log, 
            Guid packageId)
        {
            _persistenceService = persistenceService;
            _offNetworkReasonsDataService = offNetworkReasonsDataService;
            _log = log;
            _packageId = packageId;
        }

        /// <summary>
        /// Downloads all assignable Off Network reasons from the Cobalt services
        /// </summary>
        /// <returns>
        /// A Task containing the IEnumerable of OffNetworkReason objects downloaded from the services
        /// </returns>
        public async Task<IEnumerable<OffNetworkReason>> DownloadOffNetworkReasonsAsync()
        {
            try
            {
                // Failures are logged with the package ID and then rethrown, so the caller still
                // sees the original exception and stack.
                var offNetworkReasons = await _offNetworkReasonsDataService.GetOffNetworkReasonsAsync();
                // The filter is deferred: it runs each time the result is enumerated, and only
                // reasons with IsAssignable set are kept.
                return offNetworkReasons.Where(r => r.IsAssignable);
            }
            catch (Exception exception)
            {
                _log.Error(exception,$"Package ID: {_packageId}. Failed to download off network reasons: {exception.Message}");
                throw;
            }
        }

        /// <summary>
        /// Gets the Off Network reason with the given ID from the package
        /// </summary>
        /// <param name="offNetworkReasonId">The Off Network reason ID</param>
        /// <returns>
        /// OffNetworkReason object matching the given ID from the package model
        /// </returns>
        public async Task<OffNetworkReason> GetOffNetworkReason(Guid offNetworkReasonId)
        {
            // Returns null when no stored reason has the given ID.
            return await _persistenceService.OffNetworkReasons.FirstOrDefaultAsync(x => x.Id == offNetworkReasonId);
        }
        
        /// <summary>
        /// Adds a collection of OffNetworkReason objects to the model. This method can be used after obtaining
        /// a list of all off network reasons from the Cobalt services.
        /// </summary>
        /// <param name="offNetworkReasons">IEnumerable of OffNetworkReason objects to add to the database</param>
        /// <returns>A Task representing the asynchronous operation</returns>
        public async Task AddOffNetworkReasonsAsync(IEnumerable<OffNetworkReason> offNetworkReasons)
        {
            try
            {
                // A null or empty collection is skipped, so no save is attempted and nothing is
                // logged.
                if (offNetworkReasons != null && offNetworkReasons.Any())
                {
                    _persistenceService.OffNetworkReasons.AddRange(offNetworkReasons);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception,$"Package ID: {_packageId}. Failed to add off network reasons: {exception.Message}");
                throw;
            }
        }

        /// <summary>
        /// Returns all off network reasons in a package's model on the device
        /// </summary>
        /// <returns>
        /// IEnumerable of off network reasons in the model
        /// </returns>
        public IEnumerable<OffNetworkReason> GetOffNetworkReasons()
        {
            // Returns the set itself rather than a materialised list, so each enumeration queries
            // the package database and must finish before this service is disposed.
            return _persistenceService.OffNetworkReasons;
        }

        /// <summary>
        /// Releases the resources used by the OffNetworkReasons persistence service
        /// </summary>
        public void Dispose()
        {
            _persistenceService.Dispose();
        }
    }

    public class OffNetworkReasonsServiceFactory : IOffNetworkReasonsServiceFactory
    {
        private readonly IOffNetworkReasonsDataService _offNetworkReasonsDataService;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public OffNetworkReasonsServiceFactory(
            IOffNetworkReasonsDataService offNetworkReasonsDataService,
            IPackagePersistenceServiceFactory persistenceServiceFactory,
            IMvxLogProvider logProvider)
        {
            _offNetworkReasonsDataService = offNetworkReasonsDataService;
            _persistenceServiceFactory = persistenceServiceFactory;
            // One logger, named after OffNetworkReasonsService, is shared by every service this
            // factory creates.
            _log = logProvider.GetLogFor<OffNetworkReasonsService>();
        }

        /// <summary>
        /// Each call creates a new persistence service for the package, which the returned service
        /// then owns, so the caller must dispose the returned service.
        /// </summary>
        public OffNetworkReasonsService Create(Guid packageId) => new OffNetworkReasonsService(_offNetworkReasonsDataService, 
            _persistenceServiceFactory.Create(packageId), _log, packageId);
    }
}
