/*
 * Builds a GeotechnicalAssetsService for a given package id. The assets data service and the
 * logger are shared by every service it creates. File and persistence services are requested from
 * their factories per package on each call.
 */
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.Assets;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.GeotechnicalAssets
{
    public class GeotechnicalAssetsServiceFactory : IGeotechnicalAssetsServiceFactory
    {
        private readonly IAssetsDataService _assetsDataService;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public GeotechnicalAssetsServiceFactory(IAssetsDataService assetsDataService, IFilesServiceFactory filesServiceFactory, IPackagePersistenceServiceFactory persistenceServiceFactory, IMvxLogProvider logProvider)
        {
            _assetsDataService = assetsDataService;
            _filesServiceFactory = filesServiceFactory;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The log is obtained for GeotechnicalAssetsService, not this factory, so messages
            // from created services are logged under that type.
            _log = logProvider.GetLogFor<GeotechnicalAssetsService>();
        }

        public GeotechnicalAssetsService Create(Guid packageId)
        {
            // The factory keeps no cache, so two calls with the same id produce two separate
            // services.
            return new GeotechnicalAssetsService(_assetsDataService, _filesServiceFactory.Create(packageId), _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
