/*
 * Assembles a ConditionItemsService for one package from shared and package-scoped parts. The
 * condition-items data service and the logger are set once and reused for every service built
 * here, while the locations, files and persistence services are made anew by their factories on
 * each Create call.
 */
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.ConditionItems;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.ConditionItems
{
    public class ConditionItemsServiceFactory : IConditionItemsServiceFactory
    {
        private readonly IConditionItemsDataService _conditionItemsDataService;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public ConditionItemsServiceFactory(
            IConditionItemsDataService conditionItemsDataService,
            ILocationsServiceFactory locationsServiceFactory,
            IFilesServiceFactory filesServiceFactory,
            IPackagePersistenceServiceFactory persistenceServiceFactory,
            IMvxLogProvider logProvider
        )
        {
            _conditionItemsDataService = conditionItemsDataService;
            _locationsServiceFactory = locationsServiceFactory;
            _filesServiceFactory = filesServiceFactory;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The logger is requested under the ConditionItemsService type, so its messages are
            // attributed to the services built here rather than to the factory.
            _log = logProvider.GetLogFor<ConditionItemsService>();
        }

        public ConditionItemsService Create(Guid packageId)
        {
            // All three per-package dependencies are created with the same package ID that is also
            // handed to the service itself.
            return new ConditionItemsService(
                _conditionItemsDataService,
                _locationsServiceFactory.Create(packageId),
                _filesServiceFactory.Create(packageId),
                _persistenceServiceFactory.Create(packageId),
                _log,
                packageId
            );
        }
    }
}
