/*
 * Creates NrmrsService instances for a given package. The data service and logger are held once
 * and shared by every created service. On each Create call, a condition items service and a
 * persistence service are built for the same package ID, so every NrmrsService works against its
 * own package-scoped dependencies.
 */
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.NonRoutineMaintenanceRequirements;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.Nrmrs
{
    public class NrmrsServiceFactory : INrmrsServiceFactory
    {
        private readonly INonRoutineMaintenanceRequirementsDataService _nrmrsDataService;
		private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public NrmrsServiceFactory(INonRoutineMaintenanceRequirementsDataService nrmrsDataService, 
            IConditionItemsServiceFactory conditionItemsServiceFactory, IPackagePersistenceServiceFactory persistenceServiceFactory, IMvxLogProvider logProvider)
        {
            _nrmrsDataService = nrmrsDataService;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The logger is named after NrmrsService, so messages appear under the service type
            // rather than the factory.
            _log = logProvider.GetLogFor<NrmrsService>();
        }

        public NrmrsService Create(Guid packageId)
        {
            // Both package-scoped dependencies are created from the same packageId, so the
            // condition items and the persistence context always refer to the same package.
            return new NrmrsService(_nrmrsDataService, _conditionItemsServiceFactory.Create(packageId), _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
