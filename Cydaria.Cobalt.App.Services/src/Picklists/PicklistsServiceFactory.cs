/*
 * Builds one PicklistsService per package. The two remote data services and the logger are created
 * once and shared by every service it makes, while each Create call asks the persistence factory
 * for a fresh context for that package.
 */
using Cydaria.Cobalt.App.Services.Persistence;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.Picklists
{
    public class PicklistsServiceFactory : IPicklistsServiceFactory
    {
        private readonly Cydaria.Cobalt.SDK.Geotechnical.Picklists.IPicklistsDataService _gadPicklistsDataService;
        private readonly Cydaria.Cobalt.SDK.Network.Picklists.IPicklistsDataService _networkPicklistsDataService;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public PicklistsServiceFactory(Cydaria.Cobalt.SDK.Geotechnical.Picklists.IPicklistsDataService gadPicklistsDataService,
                                       Cydaria.Cobalt.SDK.Network.Picklists.IPicklistsDataService networkPicklistsDataService,
                                       IPackagePersistenceServiceFactory persistenceServiceFactory,
                                       IMvxLogProvider logProvider)
        {
            _gadPicklistsDataService = gadPicklistsDataService;
            _networkPicklistsDataService = networkPicklistsDataService;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The logger is fetched once and named for PicklistsService rather than for the
            // factory, so entries from every created service appear under that category.
            _log = logProvider.GetLogFor<PicklistsService>();
        }

        public PicklistsService Create(Guid packageId)
        {
            // Each returned service disposes its context in Dispose, so callers should dispose the
            // service when they are done with it.
            return new PicklistsService(_gadPicklistsDataService,
                                               _networkPicklistsDataService,
                                               _persistenceServiceFactory.Create(packageId),
                                               _log,
                                               packageId);
        }
    }
}
