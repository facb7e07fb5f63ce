/*
 * Builds a GeometryRecalculationsService bound to one package. For that package ID it collects the
 * locations, slope geometry, inventory item, condition item, inventory set and condition set
 * services from their factories, plus a persistence service. The geometry and conversion services
 * are not package-specific, so the same instances are passed to every service it creates.
 * Everything else is new on each Create call, so two services built for the same package share
 * none of their package-scoped parts.
 */
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using System;

namespace Cydaria.Cobalt.App.Services.GeometryRecalculations
{
    public class GeometryRecalculationsServiceFactory : IGeometryRecalculationsServiceFactory
    {
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        /// <summary>
        /// The geometries and conversion services are held as single instances and passed as they
        /// are to every created service. All the other dependencies are factories called per
        /// package.
        /// </summary>
        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;

        public GeometryRecalculationsServiceFactory(ILocationsServiceFactory locationsServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IInventorySetsServiceFactory inventorySetsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            IGeometriesService geometriesService,
            IConversionsService conversionsService,
            IPackagePersistenceServiceFactory persistenceServiceFactory)
        {
            _locationsServiceFactory = locationsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _geometriesService = geometriesService;
            _conversionsService = conversionsService;
            _persistenceServiceFactory = persistenceServiceFactory;
        }

        public GeometryRecalculationsService Create(Guid packageId)
        {
            // The arguments are positional and must keep the order of the
            // GeometryRecalculationsService constructor. Every package-scoped dependency,
            // persistence included, is created from the same packageId.
            return new GeometryRecalculationsService(_locationsServiceFactory.Create(packageId),
                _slopeGeometriesServiceFactory.Create(packageId),
                _inventoryItemsServiceFactory.Create(packageId),
                _conditionItemsServiceFactory.Create(packageId),
                _inventorySetsServiceFactory.Create(packageId),
                _conditionSetsServiceFactory.Create(packageId),
                _geometriesService,
                _conversionsService,
                _persistenceServiceFactory.Create(packageId));
        }
    }
}
