/*
 * Builds a LocationsService for a given package by pairing one shared locations data service and
 * logger with a persistence service made for that package.
 */
using Cydaria.Cobalt.SDK.Network.Locations;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.Locations
{
    public class LocationsServiceFactory : ILocationsServiceFactory
    {
        private readonly ILocationsDataService _locationsDataService;
        private readonly Persistence.IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public LocationsServiceFactory(ILocationsDataService locationsDataService, Persistence.IPackagePersistenceServiceFactory persistenceServiceFactory, IMvxLogProvider logProvider)
        {
            _locationsDataService = locationsDataService;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The log is tagged for LocationsService, not this factory, because it is passed to
            // every service Create builds.
            _log = logProvider.GetLogFor<LocationsService>();
        }

        public LocationsService Create(Guid packageId)
        {
            // Each call returns a new instance with its own persistence service for packageId, so
            // two calls with the same id give two separate services.
            return new LocationsService(_locationsDataService, _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
