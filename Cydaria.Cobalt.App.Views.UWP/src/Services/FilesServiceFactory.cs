/*
 * Builds one FilesService per package. The data service and logger are shared by every service it
 * creates. Each service gets its own persistence service, made for its package id.
 */
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Files;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Views.UWP.Services
{
    public class FilesServiceFactory : IFilesServiceFactory
    {
        private readonly IFilesDataService _filesDataService;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public FilesServiceFactory(IFilesDataService filesDataService, IPackagePersistenceServiceFactory persistenceServiceFactory, IMvxLogProvider logProvider)
        {
            _filesDataService = filesDataService;
            _persistenceServiceFactory = persistenceServiceFactory;
            _log = logProvider.GetLogFor<FilesService>();
        }

        public IFilesService Create(Guid packageId)
        {
            // A new persistence service and a new FilesService are created on every call, even
            // when the same packageId is passed again.
            return new FilesService(_filesDataService, _persistenceServiceFactory.Create(packageId), _log, packageId);
        }
    }
}
