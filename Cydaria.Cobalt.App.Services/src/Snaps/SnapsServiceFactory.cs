/*
 * Builds a SnapsService for a given package. Each Create call asks the three per-package factories
 * for area, OS and IAMS services for that package id. The conversions service and a logger, both
 * obtained once in the constructor, are passed to every service it creates.
 */
using Cydaria.Cobalt.App.Services.Areas;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.NetworkGeometries;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.Snaps
{
    public class SnapsServiceFactory : ISnapsServiceFactory
    {
        private readonly IAreasServiceFactory _areasServiceFactory;
        private readonly IOsNetworkGeometriesServiceFactory _osNetworkGeometriesServiceFactory;
        private readonly IIamsNetworkGeometriesServiceFactory _iamsNetworkGeometriesServiceFactory;
        private readonly IConversionsService _conversionsService;
        private readonly IMvxLog _log;

        public SnapsServiceFactory(IAreasServiceFactory areasServiceFactory, IOsNetworkGeometriesServiceFactory osNetworkGeometriesServiceFactory,
            IIamsNetworkGeometriesServiceFactory iamsNetworkGeometriesServiceFactory, IConversionsService conversionsService, IMvxLogProvider logProvider)
        {
            _areasServiceFactory = areasServiceFactory;
            _osNetworkGeometriesServiceFactory = osNetworkGeometriesServiceFactory;
            _iamsNetworkGeometriesServiceFactory = iamsNetworkGeometriesServiceFactory;
            _conversionsService = conversionsService;
            // The logger is created for the SnapsService type, so messages from the created
            // services are attributed to that class rather than to the factory.
            _log = logProvider.GetLogFor<SnapsService>();
        }

        public SnapsService Create(Guid packageId)
        {
            return new SnapsService(_areasServiceFactory.Create(packageId), 
                _osNetworkGeometriesServiceFactory.Create(packageId),
                _iamsNetworkGeometriesServiceFactory.Create(packageId),
                _conversionsService, _log, packageId);
        }
    }
}
