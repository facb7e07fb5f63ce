/*
 * Builds a ConditionSetsService for one package. Dependencies that do not depend on the package
 * are held once and shared by every service it builds, while the files and persistence services
 * are requested per package from injected factories.
 */
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.ConditionSets;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.ConditionSets
{
    public class ConditionSetsServiceFactory : IConditionSetsServiceFactory
    {
        private readonly IConditionSetsDataService _conditionSetsDataService;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public ConditionSetsServiceFactory(IConditionSetsDataService conditionSetsDataService, IFilesServiceFactory filesServiceFactory, IPackagePersistenceServiceFactory persistenceServiceFactory, IMvxLogProvider logProvider)
        {
            _conditionSetsDataService = conditionSetsDataService;
            _filesServiceFactory = filesServiceFactory;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The log is obtained once, under the ConditionSetsService category rather than this
            // factory's, so the services this factory creates log under that category.
            _log = logProvider.GetLogFor<ConditionSetsService>();
        }

        public ConditionSetsService Create(Guid packageId)
        {
            // Each call constructs a new service, passing the same packageId to both factories and
            // to the service itself.
            return new ConditionSetsService(_conditionSetsDataService, _filesServiceFactory.Create(packageId), _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
