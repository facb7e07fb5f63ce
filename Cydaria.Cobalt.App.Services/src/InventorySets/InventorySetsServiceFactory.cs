/*
 * Builds an InventorySetsService for one package id, combining dependencies kept for the factory's
 * lifetime with files and persistence services made for that package.
 */
using System;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.InventorySets;
using MvvmCross.Logging;

namespace Cydaria.Cobalt.App.Services.InventorySets
{
    public class InventorySetsServiceFactory : IInventorySetsServiceFactory
    {
        /// <summary>
        /// This one data service instance goes to every service the factory creates.
        /// </summary>
        private readonly IInventorySetsDataService _inventorySetsDataService;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;

        private readonly IMvxLog _log;

        public InventorySetsServiceFactory(
            IInventorySetsDataService inventorySetsDataService,
            IFilesServiceFactory filesServiceFactory,
            IPackagePersistenceServiceFactory persistenceServiceFactory,
            IMvxLogProvider logProvider)
        {
            _inventorySetsDataService = inventorySetsDataService;
            _filesServiceFactory = filesServiceFactory;
            _persistenceServiceFactory = persistenceServiceFactory;

            // The log is keyed to InventorySetsService, not the factory, and the same logger goes
            // to every created service.
            _log = logProvider.GetLogFor<InventorySetsService>();
        }

        public InventorySetsService Create(Guid packageId)
        {
            // Each call asks both factories for new services scoped to packageId and passes the
            // same id to the service.
            return new InventorySetsService(
                _inventorySetsDataService,
                _filesServiceFactory.Create(packageId),
                _persistenceServiceFactory.Create(packageId),
                _log,
                packageId);
        }
    }
}
