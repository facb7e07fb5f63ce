/*
 * Runs the contents page for one geotechnical asset in a package. Prepare stores the navigation
 * parameter, and Initialize must come after it because CreateServices and the asset load read that
 * parameter. Initialize builds per-package services from the injected factories, loads the asset
 * and its picklist labels, and fills Contents with one entry per related list, each pairing a
 * count with a command that navigates there. The services are state shared across the page
 * lifecycle: ViewDisappeared disposes them and ViewAppearing rebuilds them when _servicesDisposed
 * is set. CompleteInspection raises a confirmation, and only an accepted answer closes the
 * inspection, saves it and refreshes the status display.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI.Core;

using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.ConditionItems;
using Cydaria.Cobalt.App.ViewModels.ConditionSets;
using Cydaria.Cobalt.App.ViewModels.Documents;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.InventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventorySets;
using Cydaria.Cobalt.App.ViewModels.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries;

namespace Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset
{
    /// <summary>
    /// Contents screen for one geotechnical asset, opened with a package id and the asset id. It
    /// loads the asset, shows its status, type and inspection state, counts its locations, slope
    /// geometries, items, sets and attached files, links to their lists, the map and the gadget,
    /// and completes the asset's inspection.
    /// </summary>
    public class GeotechnicalAssetContentsViewModel : MvxViewModel<GeotechnicalAssetContentsNavParam>
    {
        #region Fields

        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// The factories are kept for the view model's lifetime because CreateServices can run
        /// again on each return to the page, and each factory builds its service for the package id
        /// given in Prepare.
        /// </summary>
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        /// <summary>
        /// Created once and exposed through ConfirmationInteraction, so a bound view keeps the same
        /// instance and receives each message CompleteInspection raises.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();

        /// <summary>
        /// These fields are null until CreateServices first runs in Initialize, and ViewDisappeared
        /// disposes them; every load, count and save below goes through them.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private InventorySetsService _inventorySetsService;
        private ConditionSetsService _conditionSetsService;
        private DocumentsService _documentsService;
        private PicklistsService _picklistsService;
        /// <summary>
        /// Set true by ViewDisappeared and false by CreateServices; ViewAppearing reads it to
        /// decide whether the services must be rebuilt.
        /// </summary>
        private bool _servicesDisposed;

        /// <summary>
        /// Set in Prepare; PackageId feeds every service factory and every navigation parameter,
        /// and GeotechnicalAssetId picks the asset to load.
        /// </summary>
        private GeotechnicalAssetContentsNavParam _parameter;
        /// <summary>
        /// Loaded once in Initialize and reused by every command; CompleteInspection changes its
        /// InspectionStatus in place before saving it.
        /// </summary>
        private GeotechnicalAssetExtended _asset;
        /// <summary>
        /// Assigned only in Initialize, so the counts shown are those read at the first load;
        /// ViewAppearing rebuilds services but does not recount.
        /// </summary>
        private IEnumerable<ContentsItemViewModel> _contents;
        private string _geotechnicalAssetStatus;
        private string _geotechnicalAssetType;
        private string _geotechnicalAssetInspectionStatus;
        private bool _showCompleteInspection;

        #endregion Fields


        #region Properties

        /// <summary>
        /// _asset is loaded in Initialize; read before then this shows no ID, and a change is
        /// raised once the asset is loaded.
        /// </summary>
        public string GeotechnicalAssetTitle => $"Geotechnical Asset ID {_asset?.VisibleId}";
        /// <summary>
        /// The commands are built in the constructor, but they read _parameter and _asset, so they
        /// depend on Prepare and Initialize having run.
        /// </summary>
        public IMvxAsyncCommand ViewGeotechnicalAssetsCommand { get; private set; }
        public IMvxAsyncCommand MapViewCommand { get; private set; }
        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }
        /// <summary>
        /// A plain MvxCommand because it only raises the confirmation; the asynchronous save
        /// happens later inside the confirmation callback.
        /// </summary>
        public IMvxCommand CompleteInspectionCommand { get; private set; }
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;
        public IEnumerable<ContentsItemViewModel> Contents
        {
            get => _contents;
            // SetProperty stores the value and raises a change notification for the bound view
            // when the value differs.
            private set => SetProperty(ref _contents, value);
        }
        public string GeotechnicalAssetStatus
        {
            get => _geotechnicalAssetStatus;
            private set => SetProperty(ref _geotechnicalAssetStatus, value);
        }
        public string GeotechnicalAssetType
        {
            get => _geotechnicalAssetType;
            private set => SetProperty(ref _geotechnicalAssetType, value);
        }
        public string GeotechnicalAssetInspectionStatus
        {
            get => _geotechnicalAssetInspectionStatus;
            private set => SetProperty(ref _geotechnicalAssetInspectionStatus, value);
        }
        /// <summary>
        /// The inspection can be completed only while it is open.
        /// </summary>
        public bool ShowCompleteInspection
        {
            get => _showCompleteInspection;
            private set => SetProperty(ref _showCompleteInspection, value);
        }

        #endregion Properties



        #region Contructors

        /// <summary>
        /// Only stores the factories and builds the commands; no service is created here because
        /// the package id arrives later in Prepare.
        /// </summary>
        public GeotechnicalAssetContentsViewModel(IMvxNavigationService navigationService,
                                                  IGeotechnicalAssetsServiceFactory assetsServiceFactory,
                                                  ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
                                                  IInventoryItemsServiceFactory inventoryItemsServiceFactory,
                                                  IConditionItemsServiceFactory conditionItemsServiceFactory,
                                                  IInventorySetsServiceFactory inventorySetsServiceFactory,
                                                  IConditionSetsServiceFactory conditionSetsServiceFactory,
                                                  IDocumentsServiceFactory documentsServiceFactory,
                                                  IPicklistsServiceFactory picklistsServiceFactory)
        {
            _navigationService              = navigationService;
            _assetsServiceFactory           = assetsServiceFactory;
            _slopeGeometriesServiceFactory  = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory   = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory   = conditionItemsServiceFactory;
            _inventorySetsServiceFactory    = inventorySetsServiceFactory;
            _conditionSetsServiceFactory    = conditionSetsServiceFactory;
            _documentsServiceFactory        = documentsServiceFactory;
            _picklistsServiceFactory        = picklistsServiceFactory;

            ViewGeotechnicalAssetsCommand   = new MvxAsyncCommand(() => OpenGeotechnicalAssetsView());
            MapViewCommand                  = new MvxAsyncCommand(() => OpenMapView());
            ViewGadgetCommand               = new MvxAsyncCommand(() => OpenGadget());
            CompleteInspectionCommand       = new MvxCommand(() => CompleteInspection());
        }
        #endregion Contructors



        #region Lifecycle Events

        public override void Prepare(GeotechnicalAssetContentsNavParam parameter)
        {
            base.Prepare();

            // Kept for Initialize, for CreateServices when the page reappears, and for the
            // PackageId of each navigation.
            _parameter = parameter;
        }
        public override async Task Initialize()
        {
            await base.Initialize();

            // Must run before the loads below, which all call the services it creates.
            CreateServices();

            // Every later step reads _asset, so this load must finish before the picklist lookups
            // and counts.
            _asset = await _assetsService.GetAssetAsync(_parameter.GeotechnicalAssetId);
            // GeotechnicalAssetTitle is computed from _asset, so it gets no notification of its
            // own; this tells the binding to read it again now that the asset is loaded.
            RaisePropertyChanged(nameof(GeotechnicalAssetTitle));

            // Status and Type are read with .Value, so both must be set on the asset.
            var status = await _picklistsService.GetPicklistAsync(_asset.Status.Value);
            // The picklist entry for the asset's status id supplies the display text, shown as
            // "Status: " followed by its Value.
            GeotechnicalAssetStatus = $"Status: {status.Value}";

            var type = await _picklistsService.GetPicklistAsync(_asset.Type.Value);
            GeotechnicalAssetType = $"Type: {type.Value}";

            // Sets the inspection text and whether the complete command is shown, from the loaded
            // asset's InspectionStatus.
            InitInspectionStatus();

            // Counts each of the start and end locations that is set, giving 0, 1 or 2. This
            // matches the number of entries ViewLocations passes on.
            var locationsCount = 0;
            if (_asset.StartLocation != null) locationsCount++;
            if (_asset.EndLocation != null) locationsCount++;

            // The six service counts are awaited one after another while the list is built, and
            // Contents is assigned once at the end, so the view gets the full list in a single
            // change. For example, an asset with only a StartLocation shows Locations with 1,
            // whatever the services return for the others.
            Contents = new List<ContentsItemViewModel>() {
                new ContentsItemViewModel("Locations", new MvxAsyncCommand(() => ViewLocations()), locationsCount),
                new ContentsItemViewModel("Slope Geometries", new MvxAsyncCommand(() => ViewSlopeGeometries()), await _slopeGeometriesService.GetSlopeGeometriesCountAsync(_asset.Id)),
                new ContentsItemViewModel("Inventory Items", new MvxAsyncCommand(() => ViewInventoryItems()), await _inventoryItemsService.GetInventoryItemsCountAsync(EntityType.GeotechnicalAsset, _asset.Id)),
                new ContentsItemViewModel("Condition Items", new MvxAsyncCommand(() => ViewConditionItems()), await _conditionItemsService.GetConditionItemsCountAsync(EntityType.GeotechnicalAsset, _asset.Id)),
                new ContentsItemViewModel("Inventory Sets", new MvxAsyncCommand(() => ViewInventorySets()), await _inventorySetsService.GetInventorySetsCountAsync(_asset.Id)),
                new ContentsItemViewModel("Condition Sets", new MvxAsyncCommand(() => ViewConditionSets()), await _conditionSetsService.GetConditionSetsCountAsync(_asset.Id)),
                new ContentsItemViewModel("Attached Files", new MvxAsyncCommand(() => ViewAttachedFiles()), await _documentsService.GetDocumentsCountAsync(_asset.Id, EntityType.GeotechnicalAsset)),
            };
        }
        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // For example, opening Inventory Items runs ViewDisappeared, which disposes the
            // services and sets the flag; coming back runs this before base.ViewAppearing, so
            // fresh services exist before any command on this page runs.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Hides the system back button while this page is in view; the commands here are the
            // navigation.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }
        /// <summary>
        /// Disposes the services created in Initialize.
        /// </summary>
        public override void ViewDisappeared()
        {
            // Disposes all eight services built by CreateServices, and the flag below marks them
            // for rebuilding.
            _assetsService.Dispose();
            _slopeGeometriesService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _inventorySetsService.Dispose();
            _conditionSetsService.Dispose();
            _documentsService.Dispose();
            _picklistsService.Dispose();
            // Lets ViewAppearing know that the fields now hold disposed services.
            _servicesDisposed = true;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Every service is bound to the same package id from Prepare, so counts, loads and
            // saves all refer to one package.
            _assetsService          = _assetsServiceFactory.Create(_parameter.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService  = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService  = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _inventorySetsService   = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService   = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _documentsService       = _documentsServiceFactory.Create(_parameter.PackageId);
            _picklistsService       = _picklistsServiceFactory.Create(_parameter.PackageId);
            // Cleared so a later ViewAppearing does not rebuild services that are still live.
            _servicesDisposed = false;
        }

        #endregion Lifecycle Events


        #region Actions

        public async Task ViewLocations()
        {
            // Parent id, type and visible id tell the locations list which asset it belongs to.
            var nav = new LocationsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentId = _asset.Id,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _asset.VisibleId
            };

            // The list reads Start then End. Locations stays null when the asset has neither.
            var locations = new List<LocationTrimmed>();
            // StartLocation and EndLocation are nullable, so Value is read only after the null
            // check. For example, an asset with only an end location produces a single entry with
            // Type "End".
            if (_asset.StartLocation != null) locations.Add(new LocationTrimmed() { Id = _asset.StartLocation.Value, Type = "Start" });
            if (_asset.EndLocation != null) locations.Add(new LocationTrimmed() { Id = _asset.EndLocation.Value, Type = "End" });
            if (locations.Count > 0) nav.Locations = locations;

            // The next page receives the parameter built above; navigating away triggers this
            // page's ViewDisappeared.
            await _navigationService.Navigate<LocationsViewModel, LocationsNavParam>(nav);
        }

        public async Task ViewSlopeGeometries()
        {
            // Passes the asset's id, visible id and EntityType.GeotechnicalAsset as parent,
            // matching the count read for this entry in Initialize.
            await _navigationService.Navigate<SlopeGeometriesViewModel, SlopeGeometriesNavParam>(new SlopeGeometriesNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _asset.VisibleId,
                ParentId = _asset.Id
            });
        }

        public async Task ViewInventoryItems()
        {
            // Inventory items are filtered by parent type and id, the same pair used for their
            // count in Initialize.
            await _navigationService.Navigate<InventoryItemsViewModel, InventoryItemsNavParam>(new InventoryItemsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _asset.VisibleId,
                ParentId = _asset.Id
            });
        }

        public async Task ViewConditionItems()
        {
            // Condition items use the same parent type and id as their count in Initialize.
            await _navigationService.Navigate<ConditionItemsViewModel, ConditionItemsNavParam>(new ConditionItemsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _asset.VisibleId,
                ParentId = _asset.Id
            });
        }

        /// <summary>
        /// The set lists take the loaded asset object rather than only its id.
        /// </summary>
        public async Task ViewInventorySets()
        {
            await _navigationService.Navigate<InventorySetsViewModel, InventorySetsNavParam>(new InventorySetsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _asset.VisibleId,
                GeotechnicalAsset = _asset
            });
        }

        public async Task ViewConditionSets()
        {
            // Like ViewInventorySets, passes the loaded asset object along with its visible id.
            await _navigationService.Navigate<ConditionSetsViewModel, ConditionSetsNavParam>(new ConditionSetsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _asset.VisibleId,
                GeotechnicalAsset = _asset
            });
        }

        public async Task ViewAttachedFiles()
        {
            // Documents also get a readable parent type string alongside the EntityType, plus the
            // asset's id and visible id.
            await _navigationService.Navigate<DocumentsViewModel, DocumentsNavParam>(new DocumentsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentId = _asset.Id,
                ParentType = EntityType.GeotechnicalAsset,
                ParentTypeString = "Geotechnical Asset",
                ParentVisibleId = _asset.VisibleId
            });
        }

        private async Task OpenGeotechnicalAssetsView()
        {
            // Passes only the package id, so it opens the asset list of the whole package rather
            // than one asset.
            await _navigationService.Navigate<GeotechnicalAssetsViewModel, GeotechnicalAssetsNavParam>(new GeotechnicalAssetsNavParam
            {
                PackageId = _parameter.PackageId
            });
        }

        private async Task OpenMapView()
        {
            // The map receives the loaded asset object together with the package id.
            await _navigationService.Navigate<GeotechnicalAssetMapViewModel, GeotechnicalAssetMapNavParam>(new GeotechnicalAssetMapNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _asset
            });
        }

        private async Task OpenGadget()
        {
            // Opens GadgetViewModel with a details parameter that carries the package id and the
            // loaded asset object.
            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(new GeotechnicalAssetDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _asset
            });
        }

        /// <summary>
        /// Asks for confirmation first; only a confirmed choice closes the inspection. Closed is
        /// the state the package sync uploads, and it ends the edits the detail screens allow.
        /// </summary>
        private void CompleteInspection()
        {
            // The prompt text comes from the shared Confirmations constants, and the negative
            // button reads "Cancel".
            var message = new ConfirmationMessage
            {
                Message = Models.Confirmations.Confirmations.CompleteInspection,
                NoText = "Cancel",
                ConfirmationCallback = async (ok) =>
                {
                    // When the user declines, ok is false and the asset, the store and the display
                    // stay as they were.
                    if (ok)
                    {
                        // The status is changed on the loaded asset first, and that same object is
                        // then saved through the assets service.
                        _asset.InspectionStatus = InspectionStatus.Closed;
                        await _assetsService.UpdateAssetAsync(_asset);
                        // Refreshes the display after the save; with the status now Closed,
                        // ShowCompleteInspection becomes false and the command is hidden.
                        InitInspectionStatus();
                    }
                }
            };
            // Raise hands the message to the subscribed view, and the callback above runs when the
            // user answers.
            _confirmationInteraction.Raise(message);
        }

        #endregion Actions


        #region Private Methods

        private void InitInspectionStatus()
        {
            // Formats the enum's name, so an open inspection reads "Inspection: Open".
            GeotechnicalAssetInspectionStatus = $"Inspection: {_asset.InspectionStatus}";
            // True only for Open; any other status hides the complete command.
            ShowCompleteInspection = _asset.InspectionStatus == InspectionStatus.Open;
        }

        #endregion Private Methods
    }
}
