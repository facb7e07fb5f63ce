/*
 * Shows one geotechnical asset as a chart along its chainage, plus the device's GPS chainage, and
 * routes taps and commands to other screens. Prepare stores the navigation parameter. Initialize
 * then builds per-package services, reads the asset's length, loads the five record collections
 * and the "End" slope geometry type, builds the side blocks and takes a first GPS chainage.
 * ViewAppeared subscribes to position changes and ViewDisappeared disposes the services and
 * unsubscribes; ViewAppearing rebuilds the services when the page returns. Tapping an object
 * selects it and fills the footer, View opens the selected object's contents, and Clear empties
 * both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.ConditionSets.NewConditionSet;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Models.InventorySets.NewInventorySet;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.Models.SlopeGeometries.NewSlopeGeometry;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.ConditionItems;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionSets;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.NewConditionSet;
using Cydaria.Cobalt.App.ViewModels.Gadget.Footer;
using Cydaria.Cobalt.App.ViewModels.Gadget.SideBlock;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.ViewModels.InventorySets;
using Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.ViewModels.InventorySets.NewInventorySet;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries.NewSlopeGeometry;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Gadget
{
    /// <summary>
    /// Chart of one asset along its chainage: its inventory items, condition items, inventory
    /// sets, condition sets and slope profile, with the GPS position. Each row group has a side
    /// block that opens its list or adds a record; a tapped object is selected and described in
    /// the footer.
    /// </summary>
    public class GadgetViewModel : MvxViewModel<GeotechnicalAssetDetailsNavParam>
    {
        #region Fields

        /// <summary>
        /// Height in pixels of one chart row in the view, so a side block lines up with its rows.
        /// </summary>
        private const int ROW_HEIGHT = 70;

        /// <summary>
        /// Injected dependencies. The factories are kept so that CreateServices can build
        /// package-bound services again after each dispose.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;
        private readonly IGeolocatorService _geolocatorService;

        /// <summary>
        /// Package-bound services, created by CreateServices and disposed by ViewDisappeared.
        /// _servicesDisposed records which of the two happened last.
        /// </summary>
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private InventorySetsService _inventorySetsService;
        private ConditionSetsService _conditionSetsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private bool _servicesDisposed;

        /// <summary>
        /// Set once in Prepare and read by nearly every method for the package id and the asset.
        /// </summary>
        private GeotechnicalAssetDetailsNavParam _parameter;
        private int _chainage;
        private int _gpsChainage;
        private IEnumerable<InventoryItem> _inventoryItems;
        private IEnumerable<ConditionItem> _conditionItems;
        private IEnumerable<InventorySet> _inventorySets;
        private IEnumerable<ConditionSet> _conditionSets;
        private IEnumerable<SlopeGeometry> _slopeGeometries;
        /// <summary>
        /// Holds no entry or exactly one, because OnObjectClicked and ClearSelection always replace
        /// it with a new dictionary.
        /// </summary>
        private Dictionary<Guid, EntityType> _selectedObjects = new Dictionary<Guid, EntityType>();
        private Guid? _endSlopeGeometryPicklistId;
        private IEnumerable<SideBlockViewModel> _sideBlocks;
        /// <summary>
        /// Starts as an empty footer, so the view has something to bind before any object is
        /// tapped.
        /// </summary>
        private FooterViewModel _footerViewModel = new FooterViewModel();

        #endregion Fields


        #region Properties

        /// <summary>
        /// The asset's visible id with a "GA_" prefix, e.g. visible id 42 gives "GA_42".
        /// </summary>
        public string Title => $"GA_{_parameter.GeotechnicalAsset.VisibleId}";
        /// <summary>
        /// Created in the constructor; each command wraps one of the private actions below.
        /// </summary>
        public IMvxAsyncCommand MapViewCommand { get; private set; }
        public IMvxAsyncCommand ViewCommand { get; private set; }
        public IMvxCommand ClearCommand { get; private set; }

        /// <summary>
        /// The asset's length along its network in whole metres: the chainage of its end location.
        /// </summary>
        public int Chainage
        {
            get => _chainage;
            private set => SetProperty(ref _chainage, value);
        }
        /// <summary>
        /// The device's position along the asset in whole metres.
        /// </summary>
        public int GpsChainage
        {
            get => _gpsChainage;
            private set => SetProperty(ref _gpsChainage, value);
        }
        /// <summary>
        /// The record collections are loaded once in Initialize. ViewAppearing only rebuilds
        /// services, so coming back to this page does not reload them.
        /// </summary>
        public IEnumerable<InventoryItem> InventoryItems
        {
            get => _inventoryItems;
            private set => SetProperty(ref _inventoryItems, value);
        }
        public IEnumerable<ConditionItem> ConditionItems
        {
            get => _conditionItems;
            private set => SetProperty(ref _conditionItems, value);
        }
        public IEnumerable<InventorySet> InventorySets
        {
            get => _inventorySets;
            private set => SetProperty(ref _inventorySets, value);
        }
        public IEnumerable<ConditionSet> ConditionSets
        {
            get => _conditionSets;
            private set => SetProperty(ref _conditionSets, value);
        }
        public IEnumerable<SlopeGeometry> SlopeGeometries
        {
            get => _slopeGeometries;
            private set => SetProperty(ref _slopeGeometries, value);
        }
        /// <summary>
        /// The tapped object, keyed by its id.
        /// </summary>
        public Dictionary<Guid, EntityType> SelectedObjects
        {
            get => _selectedObjects;
            private set => SetProperty(ref _selectedObjects, value);
        }
        /// <summary>
        /// The "End" slope geometry type; the view draws an end profile point so that it ends at
        /// its chainage.
        /// </summary>
        public Guid? EndSlopeGeometryPicklistId
        {
            get => _endSlopeGeometryPicklistId;
            private set => SetProperty(ref _endSlopeGeometryPicklistId, value);
        }
        /// <summary>
        /// Built once in Initialize, one block per row group, in the order the view draws the
        /// groups.
        /// </summary>
        public IEnumerable<SideBlockViewModel> SideBlocks
        {
            get => _sideBlocks;
            private set => SetProperty(ref _sideBlocks, value);
        }
        /// <summary>
        /// OnObjectClicked fills a new footer and assigns it only at the end, so the view receives
        /// one change carrying all the rows.
        /// </summary>
        public FooterViewModel FooterViewModel
        {
            get => _footerViewModel;
            private set => SetProperty(ref _footerViewModel, value);
        }

        #endregion Properties



        #region Contructors

        /// <summary>
        /// Only stores dependencies and builds commands; no service exists until Initialize calls
        /// CreateServices.
        /// </summary>
        public GadgetViewModel(IMvxNavigationService navigationService,
                               IInventoryItemsServiceFactory inventoryItemsServiceFactory,
                               IConditionItemsServiceFactory conditionItemsServiceFactory,
                               IInventorySetsServiceFactory inventorySetsServiceFactory,
                               IConditionSetsServiceFactory conditionSetsServiceFactory,
                               ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
                               ILocationsServiceFactory locationsServiceFactory,
                               IPicklistsServiceFactory picklistsServiceFactory,
                               IGeometriesService geometriesService,
                               IConversionsService conversionsService,
                               IGeolocatorService geolocatorService)
        {
            _navigationService              = navigationService;
            _inventoryItemsServiceFactory   = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory   = conditionItemsServiceFactory;
            _inventorySetsServiceFactory    = inventorySetsServiceFactory;
            _conditionSetsServiceFactory    = conditionSetsServiceFactory;
            _slopeGeometriesServiceFactory  = slopeGeometriesServiceFactory;
            _locationsServiceFactory        = locationsServiceFactory;
            _picklistsServiceFactory        = picklistsServiceFactory;
            _geometriesService              = geometriesService;
            _conversionsService             = conversionsService;
            _geolocatorService              = geolocatorService;

            MapViewCommand                  = new MvxAsyncCommand(() => OpenMapView());
            ViewCommand                     = new MvxAsyncCommand(() => ViewSelectedObject());
            ClearCommand                    = new MvxCommand(() => ClearSelection());
        }
        #endregion Contructors



        #region Lifecycle Events

        /// <summary>
        /// Runs before Initialize, which relies on _parameter already being set.
        /// </summary>
        public override void Prepare(GeotechnicalAssetDetailsNavParam parameter)
        {
            base.Prepare();

            _parameter = parameter;
        }
        public override async Task Initialize()
        {
            await base.Initialize();

            CreateServices();

            // Chainage stays at 0 when the asset has no end location, or when that location has no
            // chainage.
            var asset = _parameter.GeotechnicalAsset;

            // The asset's length is the chainage of its end location, rounded to whole metres, as
            // the asset list shows it.
            if (asset.EndLocation.HasValue)
            {
                var endLocation = await _locationsService.GetLocationAsync(asset.EndLocation.Value);
                // Math.Round on a double rounds halves to the even neighbour, e.g. 123.4 gives
                // 123, 12.5 gives 12 and 13.5 gives 14.
                if (endLocation.Chainage != null) Chainage = (int)Math.Round((double)endLocation.Chainage);
            }

            // The loads run one after another on the services just created. Items are fetched by
            // parent type and asset id; sets and slope geometries by asset id only.
            InventoryItems  = await _inventoryItemsService.GetInventoryItemsAsync(EntityType.GeotechnicalAsset, asset.Id);
            ConditionItems  = await _conditionItemsService.GetConditionItemsAsync(EntityType.GeotechnicalAsset, asset.Id);
            InventorySets   = await _inventorySetsService.GetInventorySetsAsync(asset.Id);
            ConditionSets   = await _conditionSetsService.GetConditionSetsAsync(asset.Id);
            SlopeGeometries = await _slopeGeometriesService.GetSlopeGeometriesAsync(asset.Id);

            // Only the picklist's id is kept; the view compares slope geometry types against it.
            EndSlopeGeometryPicklistId = (await _picklistsService.GetPicklistAsync(SlopeGeometryTypes.END)).Id;

            // One block per row group, in the order the view draws the groups. Each block is as
            // tall as its rows: one per record, at least one; sets without geometry are not drawn
            // and the slope profile takes a single row. Records can be added while the asset's
            // inspection is open.
            var canAdd = asset.InspectionStatus == InspectionStatus.Open;
            SideBlocks = new List<SideBlockViewModel>
            {
                new SideBlockViewModel("Inventory Items", GetRowsHeight(InventoryItems.Count()), new MvxAsyncCommand(() => ViewInventoryItems()), new MvxAsyncCommand(() => AddInventoryItem()), canAdd),
                new SideBlockViewModel("Condition Items", GetRowsHeight(ConditionItems.Count()), new MvxAsyncCommand(() => ViewConditionItems()), new MvxAsyncCommand(() => AddConditionItem()), canAdd),
                new SideBlockViewModel("Inventory Sets", GetRowsHeight(InventorySets.Count(s => s.Geometry is not null)), new MvxAsyncCommand(() => ViewInventorySets()), new MvxAsyncCommand(() => AddInventorySet()), canAdd),
                new SideBlockViewModel("Condition Sets", GetRowsHeight(ConditionSets.Count(s => s.Geometry is not null)), new MvxAsyncCommand(() => ViewConditionSets()), new MvxAsyncCommand(() => AddConditionSet()), canAdd),
                new SideBlockViewModel("Slope Geometries", GetRowsHeight(1), new MvxAsyncCommand(() => ViewSlopeGeometries()), new MvxAsyncCommand(() => AddSlopeGeometry()), canAdd),
            };

            // Gives GPS chainage a first value before ViewAppeared starts the position
            // subscription.
            await UpdateGpsChainage();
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

        /// <summary>
        /// The subscription uses the type's full name as its key. ViewDisappeared unsubscribes with
        /// that same key, so the two must stay matched. Each pushed position goes straight to
        /// UpdateGpsChainage, which then skips its own position query.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Set the system back button to be visible within this view
            Windows.UI.Core.SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = Windows.UI.Core.AppViewBackButtonVisibility.Visible;

            // Subscribe to the location service position change
            _geolocatorService.Subscribe(GetType().FullName, async (position) => await UpdateGpsChainage(position));
        }
        /// <summary>
        /// Disposes the services created in Initialize and ends the position subscription, which
        /// uses the same key as in ViewAppeared.
        /// </summary>
        public override void ViewDisappeared()
        {
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _inventorySetsService.Dispose();
            _conditionSetsService.Dispose();
            _slopeGeometriesService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            // Read by ViewAppearing to decide whether the services must be built again.
            _servicesDisposed = true;

            _geolocatorService.Unsubscribe(GetType().FullName);

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            _inventoryItemsService  = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService  = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _inventorySetsService   = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService   = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
            _locationsService       = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService       = _picklistsServiceFactory.Create(_parameter.PackageId);
            // Cleared here so that a later ViewAppearing does not rebuild services that are still
            // live.
            _servicesDisposed = false;
        }

        #endregion Lifecycle Events


        #region Actions

        /// <summary>
        /// Called by the view when an object in the chart is tapped: selects it and describes it
        /// in the footer.
        /// </summary>
        public async Task OnObjectClicked(Guid id, EntityType entityType)
        {
            // A new single-entry dictionary replaces the old one, so only one object is ever
            // selected and SetProperty sees a new reference.
            SelectedObjects = new Dictionary<Guid, EntityType> { { id, entityType } };

            var footer = new FooterViewModel();
            // Each helper adds a label and its value together, so the footer's Labels and Values
            // stay aligned by index. Any other entity type leaves the footer as newly created.
            switch (entityType)
            {
                case EntityType.InventoryItem:
                    // The id must belong to a collection loaded by Initialize; First throws
                    // InvalidOperationException when no record matches.
                    var inventoryItem = InventoryItems.First(i => i.Id == id);
                    footer.Title = $"Inventory Item ID {inventoryItem.VisibleId}";
                    await AddFooterPicklist(footer, "Type", inventoryItem.Type);
                    await AddFooterPicklist(footer, "Status", inventoryItem.Status);
                    AddFooterChainage(footer, "Start chainage (m)", inventoryItem.StartChainage);
                    AddFooterChainage(footer, "End chainage (m)", inventoryItem.EndChainage);
                    break;
                case EntityType.ConditionItem:
                    var conditionItem = ConditionItems.First(c => c.Id == id);
                    footer.Title = $"Condition Item ID {conditionItem.VisibleId}";
                    await AddFooterPicklist(footer, "Type", conditionItem.Type);
                    await AddFooterPicklist(footer, "Status", conditionItem.Status);
                    AddFooterChainage(footer, "Start chainage (m)", conditionItem.StartChainage);
                    AddFooterChainage(footer, "End chainage (m)", conditionItem.EndChainage);
                    break;
                // Sets have no type, so their footers begin with Status, and the set cases have
                // one row fewer than the item cases.
                case EntityType.InventorySet:
                    var inventorySet = InventorySets.First(s => s.Id == id);
                    footer.Title = $"Inventory Set ID {inventorySet.VisibleId}";
                    await AddFooterPicklist(footer, "Status", inventorySet.Status);
                    AddFooterChainage(footer, "Start chainage (m)", inventorySet.StartChainage);
                    AddFooterChainage(footer, "End chainage (m)", inventorySet.EndChainage);
                    break;
                case EntityType.ConditionSet:
                    var conditionSet = ConditionSets.First(s => s.Id == id);
                    footer.Title = $"Condition Set ID {conditionSet.VisibleId}";
                    await AddFooterPicklist(footer, "Status", conditionSet.Status);
                    AddFooterChainage(footer, "Start chainage (m)", conditionSet.StartChainage);
                    AddFooterChainage(footer, "End chainage (m)", conditionSet.EndChainage);
                    break;
                case EntityType.SlopeGeometry:
                    var slopeGeometry = SlopeGeometries.First(s => s.Id == id);
                    footer.Title = $"Slope Geometry ID {slopeGeometry.VisibleId}";
                    await AddFooterPicklist(footer, "Type", slopeGeometry.Type);
                    await AddFooterPicklist(footer, "Status", slopeGeometry.Status);
                    // Slope geometry chainage and height both go through AddFooterChainage, so
                    // both are rounded to two decimals.
                    AddFooterChainage(footer, "Chainage (m)", slopeGeometry.Chainage);
                    AddFooterChainage(footer, "Height (m)", slopeGeometry.Height);
                    break;
            }
            FooterViewModel = footer;
        }

        /// <summary>
        /// Opens the contents screen of the selected object; with nothing selected it does
        /// nothing.
        /// </summary>
        private async Task ViewSelectedObject()
        {
            // An empty selection, for example after Clear, makes View do nothing.
            if (!SelectedObjects.Any())
            {
                return;
            }

            // The selection holds at most one entry, so the first entry is the tapped object; its
            // value selects the target screen. Item screens also receive GeotechnicalAsset as
            // their parent type.
            var selected = SelectedObjects.First();
            switch (selected.Value)
            {
                case EntityType.InventoryItem:
                    await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam { PackageId = _parameter.PackageId, InventoryItemId = selected.Key, ParentType = EntityType.GeotechnicalAsset });
                    break;
                case EntityType.ConditionItem:
                    await _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(new ConditionItemContentsNavParam { PackageId = _parameter.PackageId, ConditionItemId = selected.Key, ParentType = EntityType.GeotechnicalAsset });
                    break;
                case EntityType.InventorySet:
                    await _navigationService.Navigate<InventorySetContentsViewModel, InventorySetContentsNavParam>(new InventorySetContentsNavParam { PackageId = _parameter.PackageId, InventorySetId = selected.Key });
                    break;
                case EntityType.ConditionSet:
                    await _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam { PackageId = _parameter.PackageId, ConditionSetId = selected.Key });
                    break;
                case EntityType.SlopeGeometry:
                    await _navigationService.Navigate<SlopeGeometryContentsViewModel, SlopeGeometryContentsNavParam>(new SlopeGeometryContentsNavParam { PackageId = _parameter.PackageId, SlopeGeometryId = selected.Key });
                    break;
            }
        }

        /// <summary>
        /// Assigns new empty instances rather than clearing the old ones, so both properties raise
        /// change notifications.
        /// </summary>
        private void ClearSelection()
        {
            SelectedObjects = new Dictionary<Guid, EntityType>();
            FooterViewModel = new FooterViewModel();
        }

        private async Task OpenMapView()
        {
            // The map receives the whole asset object rather than its id.
            await _navigationService.Navigate<GeotechnicalAssetMapViewModel, GeotechnicalAssetMapNavParam>(new GeotechnicalAssetMapNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parameter.GeotechnicalAsset
            });
        }

        private async Task ViewInventoryItems()
        {
            // The list screens for items and slope geometries receive the asset's id. The set
            // lists further down receive the whole asset object instead.
            await _navigationService.Navigate<InventoryItemsViewModel, InventoryItemsNavParam>(new InventoryItemsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _parameter.GeotechnicalAsset.VisibleId,
                ParentId = _parameter.GeotechnicalAsset.Id
            });
        }

        private async Task ViewConditionItems()
        {
            await _navigationService.Navigate<ConditionItemsViewModel, ConditionItemsNavParam>(new ConditionItemsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _parameter.GeotechnicalAsset.VisibleId,
                ParentId = _parameter.GeotechnicalAsset.Id
            });
        }

        private async Task ViewInventorySets()
        {
            // Receives the whole asset object rather than its id, as does the condition sets list.
            await _navigationService.Navigate<InventorySetsViewModel, InventorySetsNavParam>(new InventorySetsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _parameter.GeotechnicalAsset.VisibleId,
                GeotechnicalAsset = _parameter.GeotechnicalAsset
            });
        }

        private async Task ViewConditionSets()
        {
            await _navigationService.Navigate<ConditionSetsViewModel, ConditionSetsNavParam>(new ConditionSetsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _parameter.GeotechnicalAsset.VisibleId,
                GeotechnicalAsset = _parameter.GeotechnicalAsset
            });
        }

        private async Task ViewSlopeGeometries()
        {
            await _navigationService.Navigate<SlopeGeometriesViewModel, SlopeGeometriesNavParam>(new SlopeGeometriesNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _parameter.GeotechnicalAsset.VisibleId,
                ParentId = _parameter.GeotechnicalAsset.Id
            });
        }

        private async Task AddInventoryItem()
        {
            // New inventory items, inventory sets and condition sets are tied to the asset by its
            // id alone.
            await _navigationService.Navigate<NewInventoryItemViewModel, NewInventoryItemDetailsNavParam>(new NewInventoryItemDetailsNavParam { GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id, PackageId = _parameter.PackageId });
        }

        private async Task AddConditionItem()
        {
            // New condition items take a parent id and parent type, since the parent could be
            // something other than an asset.
            await _navigationService.Navigate<NewConditionItemViewModel, NewConditionItemDetailsNavParam>(new NewConditionItemDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentId = _parameter.GeotechnicalAsset.Id,
                ParentType = EntityType.GeotechnicalAsset
            });
        }

        private async Task AddInventorySet()
        {
            await _navigationService.Navigate<NewInventorySetDetailsFormViewModel, NewInventorySetDetailsNavParam>(new NewInventorySetDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id
            });
        }

        private async Task AddConditionSet()
        {
            await _navigationService.Navigate<NewConditionSetDetailsFormViewModel, NewConditionSetDetailsNavParam>(new NewConditionSetDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id
            });
        }

        /// <summary>
        /// Adds an intermediate profile, as the slope geometries list does.
        /// </summary>
        private async Task AddSlopeGeometry()
        {
            await _navigationService.Navigate<NewSlopeGeometryViewModel, NewSlopeGeometryNavParam>(new NewSlopeGeometryNavParam
            {
                PackageId = _parameter.PackageId,
                SlopeGeometryType = SlopeGeometryTypes.INTERMEDIATE,
                GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id,
                GeotechnicalAssetVisibleId = _parameter.GeotechnicalAsset.VisibleId
            });
        }

        #endregion Actions


        #region Private Methods

        /// <summary>
        /// Turns a row count into a block height, treating zero rows as one: 0 rows give 70, 1 row
        /// gives 70 and 3 rows give 210.
        /// </summary>
        private static int GetRowsHeight(int rowsCount)
        {
            return Math.Max(rowsCount, 1) * ROW_HEIGHT;
        }

        /// <summary>
        /// Snaps the position (the current one when none is given) onto the asset's line and keeps
        /// its chainage. Without a fix, or off the asset's line, the chainage keeps its last value.
        /// </summary>
        private async Task UpdateGpsChainage(SimplePoint position = null)
        {
            try
            {
                // A position pushed by the subscription is used as given; only the call from
                // Initialize, which passes none, asks the geolocator.
                position ??= await _geolocatorService.GetCurrentPosition();
                // The asset's stored geometry string is converted and wrapped in an Offset, then
                // the position is snapped onto that line.
                var snappedPoint = _geometriesService.CreateGeometrySnap(new CreateGeometrySnapParameters
                {
                    PickedPoint = position,
                    Geometry = new Offset
                    {
                        Geometry = _conversionsService.GetGeometryFromString(_parameter.GeotechnicalAsset.Geometry)
                    }
                });
                // Rounded like Chainage, halves to even, e.g. 57.5 gives 58. A snap without a
                // chainage keeps the last value.
                if (snappedPoint.Chainage != null) GpsChainage = (int)Math.Round((double)snappedPoint.Chainage);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// The value is null when the record has no picklist id or the lookup returns nothing. The
        /// label row is still added, so the footer shows an empty value.
        /// </summary>
        private async Task AddFooterPicklist(FooterViewModel footer, string label, Guid? picklistId)
        {
            footer.Labels.Add(label);
            footer.Values.Add(picklistId.HasValue ? (await _picklistsService.GetPicklistAsync(picklistId.Value))?.Value : null);
        }

        private static void AddFooterChainage(FooterViewModel footer, string label, decimal? value)
        {
            footer.Labels.Add(label);
            // Math.Round on a decimal also rounds halves to even, e.g. 12.345 gives 12.34 and
            // 12.355 gives 12.36. ToString uses the current culture's decimal separator.
            footer.Values.Add(value.HasValue ? Math.Round(value.Value, 2).ToString() : null);
        }

        #endregion Private Methods
    }
}
