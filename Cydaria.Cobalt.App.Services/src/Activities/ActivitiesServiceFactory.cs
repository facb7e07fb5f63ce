/*
 * Builds a fresh ActivitiesService for a package id, giving it a persistence service scoped to
 * that same package and one logger shared by every service this factory makes.
 */
using Cydaria.Cobalt.App.Services.Persistence;
using MvvmCross.Logging;

namespace Cydaria.Cobalt.App.Services.Activities
{
    public class ActivitiesServiceFactory : IActivitiesServiceFactory
    {
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public ActivitiesServiceFactory(IPackagePersistenceServiceFactory persistenceServiceFactory, IMvxLogProvider logProvider)
        {
            _persistenceServiceFactory = persistenceServiceFactory;
            // The logger is tagged for ActivitiesService, not for the factory, because it is
            // passed on to each service created here.
            _log = logProvider.GetLogFor<ActivitiesService>();
        }

        public ActivitiesService Create(System.Guid packageId)
        {
            // Nothing is cached, so repeated calls with the same id still build new persistence
            // and activity services.
            return new ActivitiesService(_persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
