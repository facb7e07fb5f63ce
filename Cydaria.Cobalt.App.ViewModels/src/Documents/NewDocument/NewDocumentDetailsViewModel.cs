/*
 * Collects a title and description for a new document whose file and parent arrive in the
 * navigation parameter, and stores both when the form is submitted. Submit fills the document from
 * the file metadata and the parent, adds the document record, and names the file after the title.
 * It then stores the file's metadata and its content under the file id, and opens the details page
 * for the new document. The documents service is disposed when the view disappears and created
 * again when it reappears; Cancel just closes the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Documents.ExistingDocument;
using Cydaria.Cobalt.App.Models.Documents.NewDocument;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.ViewModels.Documents.ExistingDocument;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Navigation;

namespace Cydaria.Cobalt.App.ViewModels.Documents.NewDocument
{
    public class NewDocumentDetailsViewModel : FormViewModel<NewDocumentDetailsNavParam>
    {
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private DocumentsService _documentsService;
        private bool _servicesDisposed;
        /// <summary>
        /// Created only in Initialize; SubmitAsync uses it to store the file's metadata and
        /// content.
        /// </summary>
        private IFilesService _filesService;
        private NewDocumentDetailsNavParam _parameter;

        /// <summary>
        /// One object for the page's life: the inputs' setters and SubmitAsync fill it, and it is
        /// passed as is to the details page.
        /// </summary>
        private readonly Models.Documents.DocumentExtended _document;
        
        public NewDocumentDetailsViewModel(IMvxNavigationService navigationService, IDocumentsServiceFactory documentsServiceFactory, IFilesServiceFactory filesServiceFactory)
            : base(navigationService)
        {
            _documentsServiceFactory = documentsServiceFactory;
            _filesServiceFactory = filesServiceFactory;
            FormTitle = "Create new document";
            // Starts in edit mode, as there is no stored document to show yet.
            IsEditing = true;
            _document = new Models.Documents.DocumentExtended();
        }
        
        public override void Prepare(NewDocumentDetailsNavParam parameter)
        {
            base.Prepare();
            // Initialize and SubmitAsync read the package, parent and file from here, so Prepare
            // must run first.
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            CreateServices();
            _filesService = _filesServiceFactory.Create(_parameter.PackageId);
            await base.Initialize();
        }
        
        public override Task InitializeFormInputs()
        {
            // Title is required here, unlike on the details page; both fields are limited to 400
            // characters and write straight into _document.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormInputViewModel<string>("Title", true,
                    value => _document.Title = value,
                    new List<ValidationAttribute> { new StringLengthAttribute(400) }),
                new FormInputViewModel<string>("Description", false,
                    value => _document.Description = value,
                    new List<ValidationAttribute> { new StringLengthAttribute(400) })
            };
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewDisappeared()
        {
            // The documents service is disposed when the view goes away, so no call to it may run
            // after this until ViewAppearing creates it again.
            _documentsService.Dispose();
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            _documentsService = _documentsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        public override async Task CancelAsync()
        {
            // Closes the page without storing anything, so neither the document nor its file is
            // saved.
            await _navigationService.Close(this);
        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();
            
            // The document takes its date, file id, size and type from the new file and its entity
            // from the parent; the parent type is stored as the enum's name.
            _document.Date = _parameter.File.Date;
            _document.Entity = _parameter.ParentId;
            _document.EntityType = _parameter.ParentType.ToString();
            _document.File = _parameter.File.Id;
            _document.FileSize = Convert.ToInt64(_parameter.File.Size);
            _document.FileType = _parameter.FileType;
            _document.SysAction = "CREATE";

            // The record is added before the file, so if a later step throws, it has already been
            // stored. The file is then named from the title with its edges trimmed and its spaces
            // removed, plus FileExtension: " Site photo 1 " with ".jpg" becomes "Sitephoto1.jpg".
            // Its content is saved under the file id's string, the same name the details page
            // looks up.
            await _documentsService.AddDocumentAsync(_document);

            // Add file name
            _parameter.File.Name = _document.Title.Trim().Replace(" ", "") + _parameter.FileExtension;
            
            // Save file metadata
            await _filesService.AddFileAsync(_parameter.File);
            
            // Save file on the device
            await _filesService.SaveFileAsync(_parameter.File.Id.ToString(), _parameter.FileStream);

            // Navigate to document details page
            await _navigationService.Navigate<DocumentDetailsViewModel, DocumentDetailsNavParam>(new DocumentDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                Document = _document,
                ParentAsset = _parameter.ParentAsset,
                ParentType = _parameter.ParentType,
                ParentId = _parameter.ParentId,
                ParentVisibleId = _parameter.ParentVisibleId
            });
        }
    }
}
