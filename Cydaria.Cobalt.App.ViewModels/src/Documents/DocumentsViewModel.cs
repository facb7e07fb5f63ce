/*
 * Lists the documents attached to one parent record and starts the flows that add new ones.
 * Prepare keeps the navigation parameter. Initialize then creates the documents and files
 * services, resolves the parent's owning asset through GetParentAsset, sets ShowAddDocument from
 * that asset, and fills the grid from a dictionary of summaries to full documents. Selecting a row
 * opens that document's details. The photo and file commands both end in OpenNewDocumentView, and
 * ViewParentCommand opens the parent's own contents screen. Services are created only during
 * Initialize and are disposed in ViewDisappeared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.Documents.ExistingDocument;
using Cydaria.Cobalt.App.Models.Documents.NewDocument;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.Services.Camera;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.Documents.ExistingDocument;
using Cydaria.Cobalt.App.ViewModels.Documents.NewDocument;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Documents
{
    /// <summary>
    /// List of the documents attached to one record. A row opens the document's details; a photo
    /// from the camera or a picked file starts a new document for the record.
    /// </summary>
    public class DocumentsViewModel : MvxViewModel<DocumentsNavParam>
    {
        /// <summary>
        /// Kept here because the plain MvxViewModel base does not supply a navigation service;
        /// every screen change in this class goes through it.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        /// <summary>
        /// A single injected service rather than a package-scoped factory, so it is neither created
        /// nor disposed here.
        /// </summary>
        private readonly ICameraService _cameraService;

        /// <summary>
        /// Created in Initialize for the package on the parameter, and disposed unconditionally in
        /// ViewDisappeared.
        /// </summary>
        private DocumentsService _documentsService;
        private IFilesService _filesService;
        /// <summary>
        /// Created at the start of GetParentAsset on every path, including the activity path, which
        /// is why ViewDisappeared disposes it without a null check.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        /// <summary>
        /// The remaining service fields stay null unless GetParentAsset needed them for the parent
        /// type, so ViewDisappeared disposes them with null-conditional calls.
        /// </summary>
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private InventorySetsService _inventorySetsService;
        private ConditionSetsService _conditionSetsService;

        /// <summary>
        /// Created with the view model, so Initialize can set ItemsSource on it without a null
        /// check. The selection handler is attached to this instance, so a grid assigned later
        /// through the setter would not open details.
        /// </summary>
        private GridViewModel _documentsGrid = new GridViewModel();

        /// <summary>
        /// Stays null for an activity parent, which belongs to no single asset.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;
        private DocumentsNavParam _parameter;
        /// <summary>
        /// Keys are the summaries shown as grid rows, and values are the full documents passed to
        /// the details screen. A lookup works because the rows are the key instances themselves.
        /// </summary>
        private IDictionary<DocumentSummary, DocumentExtended> _documentDictionary;

        private bool _showAddDocument;

        public IMvxAsyncCommand ViewParentCommand { get; private set; }

        public IMvxAsyncCommand TakePhotoCommand { get; private set; }

        public IMvxAsyncCommand AddFileCommand { get; private set; }

        public GridViewModel DocumentsGrid
        {
            get => _documentsGrid;
            set => SetProperty(ref _documentsGrid, value);
        }

        /// <summary>
        /// Documents are added only while the owning asset's inspection is open, the same rule
        /// the details screen uses for editing and deleting them.
        /// </summary>
        public bool ShowAddDocument
        {
            get => _showAddDocument;
            set => SetProperty(ref _showAddDocument, value);
        }

        /// <summary>
        /// For example, a ParentTypeString of "Activity" with ParentVisibleId 17 gives "Activity ID
        /// 17". Reading this before Prepare throws, because _parameter is still null.
        /// </summary>
        public string Subtitle => $"{_parameter.ParentTypeString} ID {_parameter.ParentVisibleId}";

        public DocumentsViewModel(
            IMvxNavigationService navigationService,
            IDocumentsServiceFactory documentsServiceFactory,
            IFilesServiceFactory filesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IInventorySetsServiceFactory inventorySetsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            ICameraService cameraService)
        {
            _navigationService = navigationService;
            _documentsServiceFactory = documentsServiceFactory;
            _filesServiceFactory = filesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _cameraService = cameraService;

            ViewParentCommand = new MvxAsyncCommand(() => OpenParentView());
            TakePhotoCommand = new MvxAsyncCommand(() => TakePhoto());
            AddFileCommand = new MvxAsyncCommand(() => AddFile());
        }

        public override void Prepare(DocumentsNavParam parameter)
        {
            // The parameter is stored before the base call, so anything the base Prepare triggers
            // already sees it; Initialize depends on it for PackageId and the parent fields.
            _parameter = parameter;
            base.Prepare();
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Both services are built for the parameter's package, so a null parameter fails here.
            _documentsService = _documentsServiceFactory.Create(_parameter.PackageId);
            _filesService = _filesServiceFactory.Create(_parameter.PackageId);

            // The parent asset is passed on to the details and new document screens, whose edit
            // rules read its inspection status.
            _parentAsset = await GetParentAsset();
            // An activity parent yields a null asset, so adding stays hidden. An asset whose
            // inspection status is anything other than Open also hides it; only an open inspection
            // shows the add actions.
            ShowAddDocument = _parentAsset != null && _parentAsset.InspectionStatus == InspectionStatus.Open;

            // The documents are fetched by the parent's id, visible id and type together, so all
            // three must describe the same record.
            _documentDictionary = await _documentsService.GetDocumentsDictionaryAsync(_parameter.ParentId, _parameter.ParentVisibleId, _parameter.ParentType);
            // The grid rows are the dictionary keys, so a selected row maps back to its document.
            var documents = _documentDictionary.Keys.Any() ? _documentDictionary.Keys.ToList() : new List<DocumentSummary>();
            // The collection is built over the same summary instances that key the dictionary,
            // keeping the row-to-document lookup valid.
            DocumentsGrid.ItemsSource = new ObservableCollection<DocumentSummary>(documents);

            // The handler is attached after ItemsSource is set, so filling the grid does not
            // trigger navigation.
            DocumentsGrid.PropertyChanged += ViewDocumentDetails;

            // The grid opens sorted by the summaries' Date property.
            DocumentsGrid.DefaultSortColumn = nameof(DocumentSummary.Date);
        }

        /// <summary>
        /// Runs each time the view appears, so the back button is collapsed again after returning
        /// from a child screen.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The system back button is hidden while this screen is shown; ViewParentCommand leads
            // back to the record.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// Services are disposed each time the view disappears, and are only created in Initialize;
        /// the per-type services exist only for the parent type that needed them.
        /// </summary>
        public override void ViewDisappeared()
        {
            // The documents and asset services are always set once Initialize has run, so they are
            // disposed directly; the per-type services may never have been created.
            _documentsService.Dispose();
            _assetsService.Dispose();
            _slopeGeometriesService?.Dispose();
            _inventoryItemsService?.Dispose();
            _conditionItemsService?.Dispose();
            _inventorySetsService?.Dispose();
            _conditionSetsService?.Dispose();
            base.ViewDisappeared();
        }

        /// <summary>
        /// Each parent type has its own contents screen; ParentId is passed as that screen's own
        /// id.
        /// </summary>
        private async Task OpenParentView()
        {
            // Only the seven listed parent types navigate; Package or any other value matches no
            // case, and the command then does nothing.
            switch (_parameter.ParentType)
            {
                case EntityType.Activity:
                    await _navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(new ActivityContentsNavParam { PackageId = _parameter.PackageId, ActivityId = _parameter.ParentId });
                    break;
                case EntityType.GeotechnicalAsset:
                    await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam { PackageId = _parameter.PackageId, GeotechnicalAssetId = _parameter.ParentId });
                    break;
                case EntityType.SlopeGeometry:
                    await _navigationService.Navigate<SlopeGeometryContentsViewModel, SlopeGeometryContentsNavParam>(new SlopeGeometryContentsNavParam { PackageId = _parameter.PackageId, SlopeGeometryId = _parameter.ParentId });
                    break;
                case EntityType.InventoryItem:
                    await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam { PackageId = _parameter.PackageId, InventoryItemId = _parameter.ParentId });
                    break;
                case EntityType.ConditionItem:
                    await _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(new ConditionItemContentsNavParam { PackageId = _parameter.PackageId, ConditionItemId = _parameter.ParentId });
                    break;
                case EntityType.InventorySet:
                    await _navigationService.Navigate<InventorySetContentsViewModel, InventorySetContentsNavParam>(new InventorySetContentsNavParam { PackageId = _parameter.PackageId, InventorySetId = _parameter.ParentId });
                    break;
                case EntityType.ConditionSet:
                    await _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam { PackageId = _parameter.PackageId, ConditionSetId = _parameter.ParentId });
                    break;
            }
        }

        /// <summary>
        /// A closed camera gives null, and then nothing is added.
        /// </summary>
        private async Task TakePhoto()
        {
            // A null stream means no photo was taken, so no new document is started.
            var photoStream = await _cameraService.TakePhotoAsync();
            if (photoStream == null)
            {
                return;
            }

            // The camera captures JPEG photos.
            await OpenNewDocumentView(photoStream, "image/jpeg", "JPG", ".jpg");
        }

        /// <summary>
        /// A cancelled or failed pick gives null, and then nothing is added.
        /// </summary>
        private async Task AddFile()
        {
            // The picked file supplies its own content type, type label and extension, unlike the
            // fixed JPEG values used for photos.
            var pickedFile = await _filesService.PickFileAsync();
            if (pickedFile == null)
            {
                return;
            }

            // The picked file's stream is handed on as is; the new document screen receives it
            // through OpenNewDocumentView.
            await OpenNewDocumentView(pickedFile.Stream, pickedFile.ContentType, pickedFile.FileType, pickedFile.FileExtension);
        }

        /// <summary>
        /// The file record is made here with a new id; the new document screen names it and
        /// stores it with the stream's contents.
        /// </summary>
        private async Task OpenNewDocumentView(Stream fileStream, string contentType, string fileType, string fileExtension)
        {
            // Navigation is awaited, so the command stays busy until the new document screen's
            // navigation completes. The file's Size is read from Stream.Length here, which
            // requires a stream that reports its length. The date is set in UTC.
            await _navigationService.Navigate<NewDocumentDetailsViewModel, NewDocumentDetailsNavParam>(new NewDocumentDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = _parameter.ParentType,
                ParentId = _parameter.ParentId,
                ParentVisibleId = _parameter.ParentVisibleId,
                ParentAsset = _parentAsset,
                File = new SDK.Models.Files.File
                {
                    Id = Guid.NewGuid(),
                    Size = fileStream.Length,
                    ContentType = contentType,
                    Date = DateTime.UtcNow
                },
                FileStream = fileStream,
                FileType = fileType,
                FileExtension = fileExtension
            });
        }

        /// <summary>
        /// Opens details for the first selected row whenever SelectedItems changes; an empty or null
        /// selection is ignored. The summary is mapped back to its full record through
        /// _documentDictionary.
        /// </summary>
        private void ViewDocumentDetails(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The grid raises PropertyChanged for many properties; only changes to SelectedItems
            // lead to navigation.
            if (e.PropertyName == nameof(DocumentsGrid.SelectedItems))
            {
                // With several rows selected, only the first is opened. Any selected item that is
                // not a DocumentSummary makes Cast throw when it is enumerated.
                var selectedDocument = DocumentsGrid.SelectedItems?.Cast<DocumentSummary>().FirstOrDefault();
                if (selectedDocument == null)
                    return;
                // The indexer throws if the summary is not a dictionary key. Rows come from the
                // keys, so a selection from the loaded grid always matches.
                _navigationService.Navigate<DocumentDetailsViewModel, DocumentDetailsNavParam>(new DocumentDetailsNavParam
                {
                    PackageId = _parameter.PackageId,
                    Document = _documentDictionary[selectedDocument],
                    ParentAsset = _parentAsset,
                    ParentType = _parameter.ParentType,
                    ParentTypeString = _parameter.ParentTypeString,
                    ParentId = _parameter.ParentId,
                    ParentVisibleId = _parameter.ParentVisibleId
                });
            }
        }

        /// <summary>
        /// Finds the asset that owns the parent record. Creates _assetsService on every path, and
        /// creates only the per-type service needed.
        /// </summary>
        private async Task<GeotechnicalAssetExtended> GetParentAsset()
        {
            // Created before the switch so every path, including the early activity return, leaves
            // a service for ViewDisappeared to dispose.
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            switch (_parameter.ParentType)
            {
                case EntityType.Activity:
                    // Activities are not tied to one asset, so no lookup is made, and
                    // ShowAddDocument ends up false.
                    return null;

                case EntityType.SlopeGeometry:
                    _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
                    var slopeGeometry = await _slopeGeometriesService.GetSlopeGeometryAsync(_parameter.ParentId);
                    // The slope geometry's GeotechnicalAsset must hold a value; a null makes Value
                    // throw before the asset is fetched.
                    return await _assetsService.GetAssetAsync(slopeGeometry.GeotechnicalAsset.Value);

                case EntityType.InventoryItem:
                    _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
                    var inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_parameter.ParentId);
                    // As with slope geometry, the inventory item must carry its asset id, or Value
                    // throws.
                    return await _assetsService.GetAssetAsync(inventoryItem.GeotechnicalAsset.Value);

                // A condition item may hang directly off an asset or off an inventory item.
                case EntityType.ConditionItem:
                    // Two service calls are needed at most: the condition item first, then
                    // possibly its inventory item, and then the asset.
                    _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
                    var conditionItem = await _conditionItemsService.GetConditionItemAsync(_parameter.ParentId);
                    if (conditionItem.GeotechnicalAsset.HasValue)
                    {
                        return await _assetsService.GetAssetAsync(conditionItem.GeotechnicalAsset.Value);
                    }
                    // Reached only when the condition item has no direct asset, so its
                    // InventoryItem id must be set. That item's asset is then returned, which also
                    // leaves the inventory items service to be disposed.
                    _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
                    var inventoryItemForConditionItem = await _inventoryItemsService.GetInventoryItemAsync(conditionItem.InventoryItem.Value);
                    return await _assetsService.GetAssetAsync(inventoryItemForConditionItem.GeotechnicalAsset.Value);

                case EntityType.InventorySet:
                    _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
                    var inventorySet = await _inventorySetsService.GetInventorySetAsync(_parameter.ParentId);
                    // The inventory set's GeotechnicalAsset must hold a value, or Value throws.
                    return await _assetsService.GetAssetAsync(inventorySet.GeotechnicalAsset.Value);

                case EntityType.ConditionSet:
                    _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
                    var conditionSet = await _conditionSetsService.GetConditionSetAsync(_parameter.ParentId);
                    // The condition set's GeotechnicalAsset must hold a value, or Value throws.
                    return await _assetsService.GetAssetAsync(conditionSet.GeotechnicalAsset.Value);

                // An asset parent is the asset itself.
                default:
                    // GeotechnicalAsset lands here, and so do Package and any other value not
                    // listed, with ParentId always treated as an asset id.
                    return await _assetsService.GetAssetAsync(_parameter.ParentId);
            }
        }
    }
}
