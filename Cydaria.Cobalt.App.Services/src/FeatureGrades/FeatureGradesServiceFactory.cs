/*
 * Creates a FeatureGradesService for a given package ID. It shares one data service and one logger
 * across every service it makes, and it opens a new persistence service for each call.
 */
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Geotechnical.ConditionSets.FeatureGrades;
using System;
using MvvmCross.Logging;

namespace Cydaria.Cobalt.App.Services.FeatureGrades
{
    public class FeatureGradesServiceFactory : IFeatureGradesServiceFactory
    {
        private readonly IFeatureGradesDataService _featureGradesDataService;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public FeatureGradesServiceFactory(IFeatureGradesDataService featureGradesDataService,
            IPackagePersistenceServiceFactory persistenceServiceFactory,
            IMvxLogProvider logProvider)
        {
            _featureGradesDataService = featureGradesDataService;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The logger is fetched once, under the FeatureGradesService category, and the same
            // instance is given to every service this factory creates.
            _log = logProvider.GetLogFor<FeatureGradesService>();
        }

        public FeatureGradesService Create(Guid packageId)
        {
            // Each call asks for a new persistence service for the package. The returned service
            // takes ownership of it and disposes it in its own Dispose.
            return new FeatureGradesService(_featureGradesDataService, _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
