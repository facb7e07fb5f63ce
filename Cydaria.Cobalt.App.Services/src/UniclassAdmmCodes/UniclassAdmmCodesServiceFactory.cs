/*
 * Builds a UniclassAdmmCodesService for a package id. It combines a shared data service and logger
 * with a persistence service created for that package.
 */
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.UniclassAdmmCodes;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.UniclassAdmmCodes
{
    public class UniclassAdmmCodesServiceFactory : IUniclassAdmmCodesServiceFactory
    {
        private readonly IUniclassAdmmCodesDataService _uniclassAdmmCodesDataService;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public UniclassAdmmCodesServiceFactory(IUniclassAdmmCodesDataService uniclassAdmmCodesDataService, IPackagePersistenceServiceFactory persistenceServiceFactory, IMvxLogProvider logProvider)
        {
            _uniclassAdmmCodesDataService = uniclassAdmmCodesDataService;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The logger is named for the service class and is shared by every service this
            // factory creates.
            _log = logProvider.GetLogFor<UniclassAdmmCodesService>();
        }
        public UniclassAdmmCodesService Create(Guid packageId)
        {
            // Each call creates a new persistence service, which the returned service owns and
            // disposes.
            return new UniclassAdmmCodesService(_uniclassAdmmCodesDataService, _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
