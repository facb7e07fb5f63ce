/*
 * Creates OsNetworkGeometriesService instances, one per package. The data service, conversions
 * service and logger are held once and shared by every created service. Each Create call also asks
 * the persistence factory for a new persistence service for that package, and the returned service
 * owns that persistence service and disposes it.
 */
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Network.NetworkGeometries;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.NetworkGeometries
{
    public class OsNetworkGeometriesServiceFactory : IOsNetworkGeometriesServiceFactory
    {
        private readonly IOsNetworkGeometriesDataService _osNetworkGeometriesDataService;
        private readonly IConversionsService _conversionsService;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public OsNetworkGeometriesServiceFactory(IOsNetworkGeometriesDataService osNetworkGeometriesDataService, IConversionsService conversionsService, IPackagePersistenceServiceFactory persistenceServiceFactory, IMvxLogProvider logProvider)
        {
            _osNetworkGeometriesDataService = osNetworkGeometriesDataService;
            _conversionsService = conversionsService;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The logger is named after the service type, so it is the one the created services
            // use.
            _log = logProvider.GetLogFor<OsNetworkGeometriesService>();
        }

        public OsNetworkGeometriesService Create(Guid packageId)
        {
            return new OsNetworkGeometriesService(_osNetworkGeometriesDataService, _conversionsService, _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
