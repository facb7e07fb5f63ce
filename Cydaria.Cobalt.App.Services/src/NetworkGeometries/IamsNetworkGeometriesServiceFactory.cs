/*
 * Builds IamsNetworkGeometriesService instances, each bound to one package. The data service,
 * conversions service and logger are shared by every service it creates. Each Create call obtains
 * a new persistence service for the package from the persistence factory, and the returned service
 * owns that persistence service and disposes it.
 */
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Network.NetworkGeometries;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.NetworkGeometries
{
    public class IamsNetworkGeometriesServiceFactory : IIamsNetworkGeometriesServiceFactory
    {
        private readonly IIamsNetworkGeometriesDataService _iamsNetworkGeometriesDataService;
        private readonly IConversionsService _conversionsService;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public IamsNetworkGeometriesServiceFactory(IIamsNetworkGeometriesDataService iamsNetworkGeometriesDataService, IConversionsService conversionsService, IPackagePersistenceServiceFactory persistenceServiceFactory, IMvxLogProvider logProvider)
        {
            _iamsNetworkGeometriesDataService = iamsNetworkGeometriesDataService;
            _conversionsService = conversionsService;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The logger is named after the service type rather than the factory, so messages
            // logged by the created services appear under that name.
            _log = logProvider.GetLogFor<IamsNetworkGeometriesService>();
        }

        public IamsNetworkGeometriesService Create(Guid packageId)
        {
            return new IamsNetworkGeometriesService(_iamsNetworkGeometriesDataService, _conversionsService, _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
