/*
 * Builds InventoryItemsService instances bound to a single package. The inventory data service and
 * the log are held once and shared by every service it builds. The locations, files and
 * persistence services are requested from their own factories with the package id on each Create
 * call.
 */
using System;

using MvvmCross.Logging;

using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.App.Services.InventoryItems
{
    public class InventoryItemsServiceFactory : IInventoryItemsServiceFactory
    {
        private readonly IInventoryItemsDataService _inventoryItemsDataService;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public InventoryItemsServiceFactory(
            IInventoryItemsDataService inventoryItemsDataService,
            ILocationsServiceFactory locationsServiceFactory,
            IFilesServiceFactory filesServiceFactory,
            IPackagePersistenceServiceFactory persistenceServiceFactory,
            IMvxLogProvider logProvider)
        {
            _inventoryItemsDataService = inventoryItemsDataService;
            _locationsServiceFactory = locationsServiceFactory;
            _filesServiceFactory = filesServiceFactory;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The log is tagged for InventoryItemsService rather than this factory, so built
            // services log under that category.
            _log = logProvider.GetLogFor<InventoryItemsService>();
        }

        public InventoryItemsService Create(Guid packageId)
        {
            // Every call returns a new service, and the same packageId goes to all three
            // sub-factories and to the service itself.
            return new InventoryItemsService(
                _inventoryItemsDataService,
                _locationsServiceFactory.Create(packageId),
                _filesServiceFactory.Create(packageId),
                _persistenceServiceFactory.Create(packageId),
                _log,
                packageId);
        }
    }
}
