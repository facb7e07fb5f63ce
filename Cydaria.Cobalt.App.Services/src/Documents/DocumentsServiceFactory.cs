/*
 * Builds a DocumentsService for a given package ID. The documents data service and the logger are
 * shared by every service this factory creates. The files service and the persistence service are
 * created new for each package from their own factories.
 */
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Files;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.Documents
{
    public class DocumentsServiceFactory : IDocumentsServiceFactory
    {
        private readonly IDocumentsDataService _documentsDataService;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private readonly IPackagePersistenceServiceFactory _persistenceServiceFactory;
        private readonly IMvxLog _log;

        public DocumentsServiceFactory(
            IDocumentsDataService documentsDataService,
            IFilesServiceFactory filesServiceFactory,
            IPackagePersistenceServiceFactory persistenceServiceFactory,
            IMvxLogProvider logProvider)
        {
            _documentsDataService = documentsDataService;
            _filesServiceFactory = filesServiceFactory;
            _persistenceServiceFactory = persistenceServiceFactory;
            // The logger is created once, under the DocumentsService category, and the same
            // instance is passed to each created service.
            _log = logProvider.GetLogFor<DocumentsService>();
        }

        public DocumentsService Create(Guid packageId)
        {
            return new DocumentsService(
                _documentsDataService,
                _filesServiceFactory.Create(packageId),
                _persistenceServiceFactory.Create(packageId),
                _log,
                packageId);
        }
    }
}
