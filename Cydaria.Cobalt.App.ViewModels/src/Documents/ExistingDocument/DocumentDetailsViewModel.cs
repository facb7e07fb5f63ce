/*
 * Shows one stored document of a package and lets the user edit its title and description, delete
 * it, download its file or go back to the package's document list. Prepare takes the document and
 * its parent from the navigation parameter. Initialize then creates the services, loads the file's
 * metadata and, for images, the local path and aspect ratio, and sets which buttons show. Form
 * inputs write straight into the shared document object, which Submit stores and Cancel reloads.
 * The documents service is disposed when the view disappears and created again when it reappears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.Documents.ExistingDocument;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Documents.ExistingDocument
{
    public class DocumentDetailsViewModel : FormViewModel<DocumentDetailsNavParam>
    {
        /// <summary>
        /// Kept so the per-package services can be created again after ViewDisappeared disposes the
        /// documents service.
        /// </summary>
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private DocumentsService _documentsService;
        /// <summary>
        /// True from ViewDisappeared until the next CreateServices; ViewAppearing checks it to know
        /// whether _documentsService must be created again.
        /// </summary>
        private bool _servicesDisposed;
        /// <summary>
        /// Only Initialize creates this; ViewAppearing recreates the documents service alone.
        /// </summary>
        private IFilesService _filesService;
        /// <summary>
        /// Set from the navigation parameter in Prepare and replaced by the stored copy in
        /// CancelAsync; the form inputs' setters write into it directly.
        /// </summary>
        private DocumentExtended _document;
        private DocumentDetailsNavParam _parameter;

        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction =
            new MvxInteraction<ConfirmationMessage>();

        private readonly MvxInteraction<InformationMessage> _informationInteraction =
            new MvxInteraction<InformationMessage>();

        private bool _showEdit;
        private bool _showDelete;

        private bool _isImage;
        private string _filePath;

        private double _imageWidth;
        private double _imageHeight;
        /// <summary>
        /// Width divided by height: SetWidthAndHeight derives the height as width / AspectRatio.
        /// </summary>
        private double _aspectRatio;
        
        public IMvxAsyncCommand ViewFilesCommand { get; private set; }
        public IMvxAsyncCommand DownloadCommand { get; private set; }
        public IMvxCommand DeleteCommand { get; private set; }
        public IMvxCommand EditCommand { get; private set; }

        public DocumentDetailsViewModel(IMvxNavigationService navigationService, IDocumentsServiceFactory documentsServiceFactory, IFilesServiceFactory filesServiceFactory) : base(navigationService)
        {
            _documentsServiceFactory = documentsServiceFactory;
            _filesServiceFactory = filesServiceFactory;
            FormTitle = "Details";

            ViewFilesCommand = new MvxAsyncCommand(() => OpenFilesView());
            DownloadCommand = new MvxAsyncCommand(() => DownloadFile());
            DeleteCommand = new MvxCommand(() =>
            {
                Delete();
            });
            EditCommand = new MvxCommand(() =>
            {
                // Enters editing and hides Edit and Delete while the form is open; InitFlags shows
                // them again after Submit or Cancel.
                IsEditing = true;
                ShowEdit = false;
                ShowDelete = false;
            });
        }

        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;
        
        public bool ShowEdit
        {
            get => _showEdit;
            set => SetProperty(ref _showEdit, value);
        }
        
        public bool ShowDelete
        {
            get => _showDelete;
            set => SetProperty(ref _showDelete, value);
        }
        
        public bool IsImage
        {
            get => _isImage;
            private set => SetProperty(ref _isImage, value);
        }
        
        public string FilePath
        {
            get => _filePath;
            private set => SetProperty(ref _filePath, value);
        }
        
        public double ImageWidth
        {
            get => _imageWidth;
            set => SetProperty(ref _imageWidth, value);
        }
        
        public double ImageHeight
        {
            get => _imageHeight;
            set => SetProperty(ref _imageHeight, value);
        }

        public double AspectRatio
        {
            get => _aspectRatio;
            set => SetProperty(ref _aspectRatio, value);
        }

        public delegate void SetImageWidthAndHeightAction();

        /// <summary>
        /// Raised from Initialize only for images and only after AspectRatio is set, so any size a
        /// subscriber computes from it, such as through SetWidthAndHeight, uses the loaded ratio.
        /// </summary>
        public event SetImageWidthAndHeightAction SetImageWidthAndHeightEvent;
        
        /// <summary>
        /// Reads _document, so it is valid only after Prepare.
        /// </summary>
        public string Subtitle => "Document " + _document.Title;

        public override void Prepare(DocumentDetailsNavParam parameter)
        {
            base.Prepare();
            // Initialize and every command read _parameter and _document, so Prepare must run
            // first.
            _parameter = parameter;
            _document = parameter.Document;
        }

        public override async Task Initialize()
        {
            // Needs _parameter.PackageId from Prepare; CancelAsync reruns this method, so the
            // services are created again on each run.
            CreateServices();
            _filesService = _filesServiceFactory.Create(_parameter.PackageId);

            await base.Initialize();

            // Set subtitle
            FormSubtitle = Subtitle;

            // The cast needs the document to have a file id and throws when it has none. Content
            // types such as "image/png" take the image branch.
            var file = await _filesService.GetFileAsync((Guid) _document.File);
            if (file.ContentType.StartsWith("image"))
            {
                // The path named by the file id is used when that file exists on the device;
                // otherwise the path of the id plus "_preview" is used.
                IsImage = true;
                // Set file path.
                FilePath = File.Exists(_filesService.GetAbsolutePath(file.Id.ToString()))
                    ? _filesService.GetAbsolutePath(file.Id.ToString())
                    : _filesService.GetAbsolutePath(file.Id.ToString() + "_preview");
                var downloadFileResult = await _filesService.GetFileStream(file.Id);
                // AspectRatio must be set before the event below is raised, since a handler sizing
                // the image reads it.
                AspectRatio = await _filesService.GetImageRatio(downloadFileResult.FileStream);
                SetImageWidthAndHeightEvent?.Invoke();
            }
            else
            {
                IsImage = false;
            }
            await RaisePropertyChanged(nameof(IsImage));

            // Runs last, so after a first load or a Cancel, IsEditing is false and the buttons
            // match the document.
            InitFlags();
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
            // Only the documents service is disposed; the flag makes ViewAppearing create a new
            // one before a command can use it.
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

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();
            // The document already holds the edited values because the inputs' setters wrote them
            // into it, so it is stored as is; InitFlags then leaves edit mode.
            await _documentsService.UpdateDocumentAsync(_document);
            InitFlags();
        }

        public override async Task CancelAsync()
        {
            // Edits were written straight into _document, so the stored copy is fetched to drop
            // them before Initialize rebuilds the page.
            _document = await _documentsService.GetDocumentAsync(_document.Id);
            await Initialize();
        }

        public override Task InitializeFormInputs()
        {
            // Each input starts with the document's current value and writes changes back into
            // _document at once; neither field is required here and both are limited to 400
            // characters.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormInputViewModel<string>("Title", false,
                    value => _document.Title = value,
                    new List<ValidationAttribute> { new StringLengthAttribute(400) })
                {
                    Value =_document.Title
                },
                new FormInputViewModel<string>("Description", false,
                    value => _document.Description = value,
                    new List<ValidationAttribute> { new StringLengthAttribute(400) })
                {
                    Value = _document.Description
                }
            };

            return Task.CompletedTask;
        }
        
        private async Task OpenFilesView()
        {
            // Turns the parent type into its display label; any type not listed falls back to
            // "Geotechnical Asset".
            var parentType = _parameter.ParentType switch
            {
                EntityType.Activity => "Activity",
                EntityType.GeotechnicalAsset => "Geotechnical Asset",
                EntityType.SlopeGeometry => "Slope Geometry",
                EntityType.InventoryItem => "Inventory Item",
                EntityType.InventorySet => "Inventory Set",
                EntityType.ConditionItem => "Condition Item",
                EntityType.ConditionSet => "Condition Set",
                _ => "Geotechnical Asset"
            };
            // Opens the document list of the same package and parent; used both by the files
            // command and after a delete.
            await _navigationService.Navigate<DocumentsViewModel, Models.Documents.DocumentsNavParam>(
                new Models.Documents.DocumentsNavParam
                {
                    PackageId = _parameter.PackageId,
                    ParentTypeString = parentType,
                    ParentType = _parameter.ParentType,
                    ParentId = _parameter.ParentId,
                    ParentVisibleId = _parameter.ParentVisibleId
                }) ;
        }
        
        private async Task DownloadFile()
        {
            // Any failure while reading or saving the file is caught, and its message is shown to
            // the user in place of the success message.
            try
            {
                var downloadFileResult = await _filesService.GetFileStream((Guid) _document.File);
                // Saved under the file's stored name. Both information callbacks do nothing, so
                // the message only informs.
                await _filesService.SaveFileToDownloadsAsync(downloadFileResult.File.Name, downloadFileResult.FileStream);
                var msg = new InformationMessage()
                {
                    Message = Confirmations.DownloadSuccessful,
                    Callback = () => {}
                };
                _informationInteraction.Raise(msg);
            }
            catch (Exception e)
            {
                var msg = new InformationMessage()
                {
                    Message = e.Message,
                    Callback = () => {}
                };
                _informationInteraction.Raise(msg);
            }
        }
        
        private void Delete() {
            var msg = new ConfirmationMessage
            {
                Message = Confirmations.ConfirmDelete,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    // Nothing happens when the user cancels. On confirm the document is deleted
                    // and then the list is opened, since this page's document no longer exists.
                    if (ok)
                    {
                        await _documentsService.DeleteDocumentAsync(_document);
                        await OpenFilesView();
                    }
                }
            };
            _confirmationInteraction.Raise(msg);
        }

        private void InitFlags()
        {
            IsEditing = false;
            // Edit and delete are offered only for a local document whose parent asset's
            // inspection is Open; a non-local document, or one under a closed inspection, is
            // read-only here.
            ShowEdit = _document.IsLocal && _parameter.ParentAsset.InspectionStatus == InspectionStatus.Open;
            ShowDelete = _document.IsLocal && _parameter.ParentAsset.InspectionStatus == InspectionStatus.Open;
        }
        
        public void SetWidthAndHeight(double width, double height, double formHeight)
        {
            var padding = 42;
            // Space left below the form, less a fixed 42: height 800 and formHeight 300 give 458,
            // the limit the loop below shrinks the image to.
            var renderHeight = (height - formHeight - padding);
            // Wide images (ratio above 1) fill the given width, others fill the given height.
            // Ratio 1.5 and width 600 give 600 by 400; ratio 0.5 and height 800 give 400 by 800. A
            // ratio of exactly 1 takes the height branch.
            if (AspectRatio > 1.0)
            {
                ImageWidth = width;
                ImageHeight = width / AspectRatio;
            }
            else
            {
                ImageWidth = height * AspectRatio;
                ImageHeight = height;   
            }

            // Shrinks in 10% steps until the image fits, keeping the ratio. With a ratio of 1 and
            // height 800: 720, 648, 583.2, 524.9, 472.4, 425.2. With no room left below the form
            // (renderHeight zero or negative) no shrinking could fit it, so the size is kept.
            while (renderHeight > 0 && ImageHeight > renderHeight)
            {
                ImageWidth *= 0.9;
                ImageHeight *= 0.9;
            }
        }
    }
}
