/*
 * Builds an AreasService for a given package, sharing one data service and one logger across all
 * instances while giving each a new persistence service for that package.
 */
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Network.Areas;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.Areas
{
    public class AreasServiceFactory : IAreasServiceFactory
    {
        private readonly IAreasDataService _areasDataService;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public AreasServiceFactory(
            IAreasDataService areasDataService,
            IPackagePersistenceServiceFactory persistenceServiceFactory,
            IMvxLogProvider logProvider
            )
        {
            _areasDataService = areasDataService;
            _persistenceServiceFactory = persistenceServiceFactory;
            _log = logProvider.GetLogFor<AreasService>();
        }

        public AreasService Create(Guid packageId)
        {
            // The returned service disposes this persistence service in its own Dispose, so
            // callers should dispose the AreasService once done with it.
            return new AreasService(_areasDataService, _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
