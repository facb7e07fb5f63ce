/*
 * Builds one SlopeGeometriesService per package. The remote slope geometry data service and the
 * logger are held once and passed to every service it makes. Everything tied to a package comes
 * from the other factories on each Create call, and all of those calls are given the same
 * packageId. The factory only assembles these parts and keeps no per-package state of its own, so
 * calling Create twice for one package asks each factory twice.
 */
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.SDK.Geotechnical.SlopeGeometries;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.SlopeGeometries
{
    public class SlopeGeometriesServiceFactory : ISlopeGeometriesServiceFactory
    {
        private readonly ISlopeGeometriesDataService _slopeGeometriesDataService;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public SlopeGeometriesServiceFactory(ISlopeGeometriesDataService slopeGeometriesDataService,
                                    ILocationsServiceFactory locationsServiceFactory,
                                    IFilesServiceFactory filesServiceFactory,
                                    IPicklistsServiceFactory picklistsServiceFactory,
                                    IPackagePersistenceServiceFactory persistenceServiceFactory,
                                    IMvxLogProvider logProvider)
        {
            _slopeGeometriesDataService = slopeGeometriesDataService;
            _locationsServiceFactory = locationsServiceFactory;
            _filesServiceFactory = filesServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The log category is SlopeGeometriesService, so entries from the created services are
            // grouped under it rather than under this factory.
            _log = logProvider.GetLogFor<SlopeGeometriesService>();
        }

        public SlopeGeometriesService Create(Guid packageId)
        {
            // Arguments follow the constructor's order. Each package-bound dependency gets the
            // same packageId that is also passed last, so the service and the helpers it receives
            // all refer to one package.
            return new SlopeGeometriesService(_slopeGeometriesDataService,
                                     _locationsServiceFactory.Create(packageId),
                                     _filesServiceFactory.Create(packageId),
                                     _picklistsServiceFactory.Create(packageId),
                                     _persistenceServiceFactory.Create(packageId),
                                     _log,
                                     packageId);
        }
    }
}
