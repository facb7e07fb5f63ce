/*
 * Moves one stored location of a record through a paged map form and then brings the record it
 * belongs to in line with it. Prepare keeps the navigation parameter. Initialize creates the
 * per-package services, loads the parent chain through LoadParent, and builds the location and
 * IAM-IS sub-forms, and ViewAppearing then builds the map. After that the sub-forms drive the
 * screen through messenger messages for paging, snapping, redrawing, saving and cancelling. Saving
 * either confirms the parent's default activity and stores everything through the static Save, or
 * hands the same data to the activity selection page.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Locations.ExistingLocation;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using NetTopologySuite.Geometries;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Locations.ExistingLocation
{
    /// <summary>
    /// Moves one location of an asset, slope geometry, inventory item or condition item. Pages:
    /// the location (0), then its IAM-IS (1) on the network; the last page saves. The record the
    /// location belongs to is then brought in line through GeometryRecalculationsService, as
    /// EditInventoryItemLocationsViewModel does for items. An asset keeps its route: re-routing an
    /// asset is EditGeotechnicalAssetLocationsViewModel's job.
    /// </summary>
    public class EditLocationViewModel : MvxViewModel<EditLocationNavParam>
    {
        /// <summary>
        /// Factories are injected rather than services because each service is bound to a package
        /// id. That id is only known once Prepare has run, and Initialize builds the services from
        /// these factories.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly ISnapsServiceFactory _snapsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
        /// <summary>
        /// These two are used directly, with no package id, so they are injected as ready-made
        /// services.
        /// </summary>
        private readonly IConversionsService _conversionsService;
        private readonly IGeolocatorService _geolocatorService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Kept in fields so DisposeMessageTokens can dispose all six together. That stops the
        /// matching handlers below from running on later messages.
        /// </summary>
        private readonly MvxSubscriptionToken _displayGraphicsMessageToken;
        private readonly MvxSubscriptionToken _snapMessageToken;
        private readonly MvxSubscriptionToken _previousPageMessageToken;
        private readonly MvxSubscriptionToken _nextPageMessageToken;
        private readonly MvxSubscriptionToken _saveMessageToken;
        private readonly MvxSubscriptionToken _cancelFormMessageToken;

        /// <summary>
        /// Each of these is null until Initialize runs, so every handler and lifecycle method after
        /// it assumes Initialize has completed.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private SnapsService _snapsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        private PackagePersistenceService _persistenceService;

        /// <summary>
        /// Set in Prepare, which MvvmCross calls before Initialize. Every later step reads the
        /// package, parent and location type from it.
        /// </summary>
        private EditLocationNavParam _parameter;
        // the record the location belongs to, its asset, and the line it is measured along
        private SlopeGeometryExtended _slopeGeometry;
        /// <summary>
        /// LoadParent sets at most one of these three, the one that matches ParentType. The others
        /// stay null and reach SelectActivityNavParam as null.
        /// </summary>
        private InventoryItem _inventoryItem;
        private ConditionItem _conditionItem;
        /// <summary>
        /// Always loaded by LoadParent: either the parent itself or the asset its parent lies on.
        /// </summary>
        private GeotechnicalAssetExtended _geotechnicalAsset;
        /// <summary>
        /// Null when the parent is an asset, because its locations snap to the network. Otherwise
        /// it holds the asset's line, or the inventory item's line for a condition item that hangs
        /// on an inventory item.
        /// </summary>
        private string _parentGeometry;
        /// <summary>
        /// Nonzero only for a condition item on an inventory item. It is the lower chainage of that
        /// item, which GetItemLine returns and the form and Save use to offset positions along the
        /// item line.
        /// </summary>
        private int _chainageToAdd;

        /// <summary>
        /// One instance is shared by both sub-forms and passed to the view with every
        /// DisplayGraphicsEvent. LoadParent fills its parentType and parentGeometry before the
        /// sub-forms are built.
        /// </summary>
        private readonly NewObjectGraphics _newGraphics;

        /// <summary>
        /// The view answers these interactions with dialogs. OnSave and OnCancelForm pass on the
        /// user's choice through ConfirmationCallback.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        /// <summary>
        /// Used for GPS errors. The callback is empty, so dismissing the message does nothing
        /// further.
        /// </summary>
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        /// <summary>
        /// Set only by GetLocationFromGps. The view reads it after DisplayGpsEvent.
        /// </summary>
        private SimplePoint _currentPoint;
        public SimplePoint CurrentPoint
        {
            get => _currentPoint;
            private set => SetProperty(ref _currentPoint, value);
        }

        /// <summary>
        /// These events are how the view model reaches the map view. Each is raised with ?.Invoke,
        /// so with no handler attached nothing happens.
        /// </summary>
        public delegate void ZoomInAction();
        public event ZoomInAction ZoomInEvent;
        public delegate void ZoomOutAction();
        public event ZoomOutAction ZoomOutEvent;
        public delegate void DisplayGpsAction();
        public event DisplayGpsAction DisplayGpsEvent;
        /// <summary>
        /// Carries the shared graphics and ParentType, so the view can draw the moving location
        /// against the right parent.
        /// </summary>
        public delegate void DisplayGraphicsAction(NewObjectGraphics graphics, EntityType entityType);
        public event DisplayGraphicsAction DisplayGraphicsEvent;

        public IMvxCommand ZoomInCommand { get; private set; }
        public IMvxCommand ZoomOutCommand { get; private set; }
        public IMvxAsyncCommand LegendToggleCommand { get; private set; }
        public IMvxAsyncCommand GetLocationCommand { get; private set; }

        /// <summary>
        /// ViewAppearing assigns this several times while layers are added. Each assignment goes
        /// through SetProperty, which notifies the bound view.
        /// </summary>
        private Map _map;
        public Map Map
        {
            get => _map;
            private set => SetProperty(ref _map, value);
        }

        private BackgroundGrid _backgroundGrid;
        public BackgroundGrid BackgroundGrid
        {
            get => _backgroundGrid;
            private set => SetProperty(ref _backgroundGrid, value);
        }

        /// <summary>
        /// This is the parameter's own instance, not a copy. LocationViewModel, both sub-forms and
        /// Save all work on this one object.
        /// </summary>
        public LocationExtended Location => _parameter.Location;

        private LocationViewModel _locationViewModel;
        public LocationViewModel LocationViewModel
        {
            get => _locationViewModel;
            private set => SetProperty(ref _locationViewModel, value);
        }

        private LocationFormViewModel _locationFormViewModel;
        public LocationFormViewModel LocationFormViewModel
        {
            get => _locationFormViewModel;
            private set => SetProperty(ref _locationFormViewModel, value);
        }

        private LocationIamsViewModel _locationIamsViewModel;
        public LocationIamsViewModel LocationIamsViewModel
        {
            get => _locationIamsViewModel;
            private set => SetProperty(ref _locationIamsViewModel, value);
        }

        private PopupViewModel _popupViewModel;
        public PopupViewModel PopupViewModel
        {
            get => _popupViewModel;
            private set => SetProperty(ref _popupViewModel, value);
        }

        private LegendViewModel _legendViewModel;
        public LegendViewModel LegendViewModel
        {
            get => _legendViewModel;
            private set => SetProperty(ref _legendViewModel, value);
        }

        /// <summary>
        /// Both sub-forms keep their own page counters, and OnPreviousPage and OnNextPage step all
        /// three together.
        /// </summary>
        private int _pageIndex;
        public int PageIndex
        {
            get => _pageIndex;
            private set
            {
                // Layer visibility and the dependent flags only refresh when the value actually
                // changes. DisplayLayers needs Map to be set, so paging must not happen before
                // ViewAppearing.
                if (SetProperty(ref _pageIndex, value))
                {
                    DisplayLayers(ShowLocation, ShowLocationIams);
                    RaisePropertyChanged(() => ShowInformationBox);
                    RaisePropertyChanged(() => ShowLocation);
                    RaisePropertyChanged(() => ShowLocationIams);
                }
            }
        }

        /// <summary>
        /// The information box shows on the same page as the location form, page 0.
        /// </summary>
        public bool ShowInformationBox => ShowLocation;

        public bool ShowLocation => PageIndex == 0;

        /// <summary>
        /// Stays false for an off-network asset on every page, because such an asset has no IAM-IS
        /// page. It reads _geotechnicalAsset, so it is only valid after LoadParent.
        /// </summary>
        public bool ShowLocationIams => !_geotechnicalAsset.IsOffNetwork && PageIndex == 1;

        /// <summary>
        /// Runs before Prepare, so it only stores dependencies, subscribes and builds commands.
        /// Nothing here may touch the parameter or the services.
        /// </summary>
        public EditLocationViewModel(IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            ISnapsServiceFactory snapsServiceFactory,
            IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,
            IPackagePersistenceServiceFactory packagePersistenceServiceFactory,
            IConversionsService conversionsService, IGeolocatorService geolocatorService, IMvxMessenger messenger)
        {
            _navigationService = navigationService;
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _snapsServiceFactory = snapsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;
            _conversionsService = conversionsService;
            _geolocatorService = geolocatorService;
            _messenger = messenger;

            // Disposed in DisposeMessageTokens on every way out.
            _displayGraphicsMessageToken = _messenger.Subscribe<DisplayGraphicsMessage>(OnDisplayGraphics);
            _snapMessageToken = _messenger.Subscribe<SnapMessage>(OnSnap);
            _previousPageMessageToken = _messenger.Subscribe<PreviousPageMessage>(OnPreviousPage);
            _nextPageMessageToken = _messenger.Subscribe<NextPageMessage>(OnNextPage);
            // OnNextPage also calls OnSave directly with a null message, and OnSave never reads
            // its argument.
            _saveMessageToken = _messenger.Subscribe<SaveMessage>(OnSave);
            _cancelFormMessageToken = _messenger.Subscribe<CancelFormMessage>(OnCancelForm);

            // Built before Initialize so LoadParent can set the parent fields on it before the
            // sub-forms receive it.
            _newGraphics = new NewObjectGraphics();

            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
            LegendToggleCommand = new MvxAsyncCommand(LegendToggle);
            GetLocationCommand = new MvxAsyncCommand(GetLocationFromGps);
        }

        /// <summary>
        /// MvvmCross calls this with the navigation parameter. The parameterless base.Prepare is
        /// called first, and the parameter is kept for Initialize.
        /// </summary>
        public override void Prepare(EditLocationNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        /// <summary>
        /// The order matters here. The services need the package id, and LoadParent needs the
        /// services. The sub-forms then need _geotechnicalAsset, _parentGeometry and
        /// _chainageToAdd, which only LoadParent sets.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _snapsService = _snapsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _persistenceService = _packagePersistenceServiceFactory.Create(_parameter.PackageId);

            await LoadParent();
            // LocationType is a string and is lower-cased. ParentType is an EntityType and is
            // printed by its member name, for example ConditionItem.
            string subtitle = $"Move the {_parameter.LocationType.ToLower()} location of {_parameter.ParentType}";

            // The form edits the location in place. An editing form snaps once at load (to the
            // network for an asset, to the parent line otherwise), which fills the IAM-IS form.
            LocationViewModel = new LocationViewModel(Location) { Type = _parameter.LocationType };
            // _pageIndex is passed by value here (0 at this point), so this sub-form starts on the
            // first page and keeps its own count from then on.
            LocationIamsViewModel = new LocationIamsViewModel(Location, _messenger, _snapsService, _newGraphics, _pageIndex,
                $"{_parameter.LocationType} location IAM-IS", subtitle, false, true) { Type = _parameter.LocationType };
            // LocationViewModel was assigned through its property on the line above, so
            // _locationViewModel already holds the new instance. The off-network flag and the
            // parent line decide how the form works.
            LocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger, _locationViewModel,
                _parameter.ParentType, _newGraphics, _pageIndex, $"{_parameter.LocationType} location", subtitle,
                _parentGeometry, _chainageToAdd, true, _geotechnicalAsset.IsOffNetwork, true, _parameter.LocationType)
            {
                IsLocatedByMidPoint = _parameter.LocationType == LocationTypes.MID
            };
            // This runs after all three sub-models exist, so any SnapMessage it leads to finds
            // _locationIamsViewModel set when OnSnap runs.
            await _locationFormViewModel.Initialize();
        }

        /// <summary>
        /// Runs each time the view appears and rebuilds the map from scratch. base.ViewAppearing is
        /// called only after the awaited layer loading. Graphics are requested last so the view
        /// draws them on the finished map.
        /// </summary>
        public override async void ViewAppearing()
        {
            PopupViewModel = new PopupViewModel(_navigationService, _parameter.PackageId);

            // The asset's initial extent is turned into a polyline, serialised to JSON and parsed
            // back as an ArcGIS Runtime geometry. That geometry becomes the map's opening
            // viewpoint.
            Esri.ArcGISRuntime.Geometry.Geometry extent = Esri.ArcGISRuntime.Geometry.Geometry.FromJson(
                new SimpleLineStringGeometry(new InitialMapGeometryExtent(_geotechnicalAsset).GeometryExtent).Polyline.ToJson());

            Map = new Map(new Basemap(_persistenceService.GetBaseMap()))
            {
                InitialViewpoint = new Viewpoint(extent)
            };

            BackgroundGrid = new BackgroundGrid
            {
                Color = Models.Constants.Mapping.BASE_MAP_BACKGROUND_COLOR,
                GridLineColor = Models.Constants.Mapping.GRID_LINE_COLOR,
                GridLineWidth = Models.Constants.Mapping.GRID_LINE_WIDTH
            };

            // The legend is built from the operational layer collection of the map as it stands at
            // this point.
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);

            Map = _persistenceService.GetAerialPhotographyLayer(Map);
            Map = await _persistenceService.GetMapLayers(Map);
            // If building the feature collection layers fails, the map still shows, just without
            // the "Geotechnical" group. DisplayPopup checks for that group with a type test, so it
            // copes with the group being absent.
            try
            {
                await _persistenceService.GenerateFeatureCollectionLayers();
                // DisplayPopup looks this group up by the id "Geotechnical" and its children by
                // their layer names.
                Map.OperationalLayers.Add(new GroupLayer
                {
                    Layers =
                    {
                        _persistenceService.AssetsFeatureCollectionLayer,
                        _persistenceService.InventoryItemsFeatureCollectionLayer,
                        _persistenceService.ConditionItemsFeatureCollectionLayer,
                        _persistenceService.SlopesFeatureCollectionLayer
                    },
                    Id = "Geotechnical",
                    Name = "Geotechnical"
                });
            }
            catch (Exception)
            {
                // ignored
            }

            base.ViewAppearing();
            DisplayGraphicsEvent?.Invoke(_newGraphics, _parameter.ParentType);
        }

        /// <summary>
        /// Collapses the system back button for the current view. Leaving then goes through the
        /// cancel or save handlers, which dispose the message tokens.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// Disposes the services that Initialize created. Nothing here recreates them, because only
        /// Initialize does that.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _slopeGeometriesService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _persistenceService.Dispose();
            base.ViewDisappeared();
        }

        // View Model functions

        public void ZoomIn()
        {
            ZoomInEvent?.Invoke();
        }

        public void ZoomOut()
        {
            ZoomOutEvent?.Invoke();
        }

        /// <summary>
        /// Flips the legend's visibility and raises a change notification so bindings refresh.
        /// </summary>
        public async Task LegendToggle()
        {
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
            await RaisePropertyChanged(nameof(LegendViewModel.ShowLegend));
        }

        /// <summary>
        /// Sets CurrentPoint first and then raises DisplayGpsEvent, so the view can centre on the
        /// new point. Any exception, such as location access failing, is shown to the user as an
        /// information message.
        /// </summary>
        public async Task GetLocationFromGps()
        {
            try
            {
                CurrentPoint = await _geolocatorService.GetCurrentPosition();
                DisplayGpsEvent?.Invoke();
            }
            catch (Exception e)
            {
                _informationInteraction.Raise(new InformationMessage { Message = e.Message, Callback = () => { } });
            }
        }

        /// <summary>
        /// First every top-level FeatureLayer gets a chance to show a popup. A GroupLayer is not a
        /// FeatureLayer, so the geotechnical group is skipped in that loop. Its four collection
        /// layers are then queried by name, each with its EntityType and the picklists that turn
        /// coded values into text.
        /// </summary>
        public async Task DisplayPopup(SimplePointGeometry pickedPoint)
        {
            foreach (Layer layer in Map.OperationalLayers)
            {
                if (layer is FeatureLayer featureLayer)
                {
                    await PopupViewModel.DisplayPopup(pickedPoint, featureLayer);
                }
            }
            if (Map.OperationalLayers["Geotechnical"] is GroupLayer geotechnicalLayer)
            {
                // The "as" cast passes null when a child layer of that name is missing or of
                // another type.
                await PopupViewModel.DisplayPopup(pickedPoint, geotechnicalLayer.Layers["Assets"] as FeatureCollectionLayer, EntityType.GeotechnicalAsset, _picklistsService);
                await PopupViewModel.DisplayPopup(pickedPoint, geotechnicalLayer.Layers["Inventory items"] as FeatureCollectionLayer, EntityType.InventoryItem, _picklistsService);
                await PopupViewModel.DisplayPopup(pickedPoint, geotechnicalLayer.Layers["Condition items"] as FeatureCollectionLayer, EntityType.ConditionItem, _picklistsService);
                await PopupViewModel.DisplayPopup(pickedPoint, geotechnicalLayer.Layers["Slope geometries"] as FeatureCollectionLayer, EntityType.SlopeGeometry, _picklistsService);
            }
        }

        /// <summary>
        /// A picked point changes the coordinates only on the location page, and a null point
        /// clears both of them. The graphics are redrawn on either page.
        /// </summary>
        public void OnPickedPointChange(SimplePointGeometry pickedPoint)
        {
            if (ShowLocation)
            {
                // Rounds to five decimal places, so an easting of 412345.678912 becomes
                // 412345.67891.
                LocationViewModel.GpsEasting = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.x, 5);
                LocationViewModel.GpsNorthing = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.y, 5);
            }
            DisplayGraphicsEvent?.Invoke(_newGraphics, _parameter.ParentType);
        }

        /// <summary>
        /// Unlike GetLocationFromGps, this writes the position straight into the location form on
        /// any page and does not set CurrentPoint. Being async void, it catches every exception
        /// itself and shows it as a message.
        /// </summary>
        public async void OnGetLocationFromGpsClicked()
        {
            try
            {
                SimplePoint location = await _geolocatorService.GetCurrentPosition();
                // The position is cast to decimal and rounded to five places, as a picked point
                // is. A null position clears the coordinates.
                LocationViewModel.GpsEasting = location == null ? (decimal?)null : Math.Round((decimal)location.GpsEasting, 5);
                LocationViewModel.GpsNorthing = location == null ? (decimal?)null : Math.Round((decimal)location.GpsNorthing, 5);
                DisplayGraphicsEvent?.Invoke(_newGraphics, _parameter.ParentType);
            }
            catch (Exception e)
            {
                _informationInteraction.Raise(new InformationMessage { Message = e.Message, Callback = () => { } });
            }
        }

        /// <summary>
        /// Clears the coordinates and switches snapping off. The change notification for CanSnap is
        /// raised by hand so bound views re-read it.
        /// </summary>
        public void ClearLocation()
        {
            LocationViewModel.GpsEasting = null;
            LocationViewModel.GpsNorthing = null;
            LocationFormViewModel.CanSnap = false;
            LocationFormViewModel.RaisePropertyChanged(nameof(LocationFormViewModel.CanSnap));
        }

        // private functions

        /// <summary>
        /// An asset's locations snap to the network. A slope geometry's and an inventory item's lie
        /// along their asset; a condition item's along its asset or its inventory item's line.
        /// </summary>
        private async Task LoadParent()
        {
            // With an asset as parent, or any type not handled below, ParentId itself is used as
            // the asset id. Each .Value here throws if the record has no asset.
            Guid assetId = _parameter.ParentId;
            switch (_parameter.ParentType)
            {
                case EntityType.SlopeGeometry:
                    _slopeGeometry = await _slopeGeometriesService.GetSlopeGeometryAsync(_parameter.ParentId);
                    assetId = _slopeGeometry.GeotechnicalAsset.Value;
                    break;
                case EntityType.InventoryItem:
                    _inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_parameter.ParentId);
                    assetId = _inventoryItem.GeotechnicalAsset.Value;
                    break;
                case EntityType.ConditionItem:
                    _conditionItem = await _conditionItemsService.GetConditionItemAsync(_parameter.ParentId);
                    // A condition item with no asset hangs on an inventory item. Its location is
                    // then measured along that item's line, starting from the item's lower
                    // chainage, and the item's offset is drawn as its parent.
                    if (!_conditionItem.GeotechnicalAsset.HasValue)
                    {
                        InventoryItem parent = await _inventoryItemsService.GetInventoryItemAsync(_conditionItem.InventoryItem.Value);
                        (_parentGeometry, _chainageToAdd) = GetItemLine(parent, _conversionsService);
                        _newGraphics.parentType = EntityType.InventoryItem;
                        _newGraphics.parentGeometry = parent.Offset;
                        assetId = parent.GeotechnicalAsset.Value;
                    }
                    else
                    {
                        assetId = _conditionItem.GeotechnicalAsset.Value;
                    }
                    break;
            }

            // The asset is loaded for every parent type. Its IsOffNetwork flag and its geometry
            // are needed later whatever the parent is.
            _geotechnicalAsset = await _assetsService.GetAssetAsync(assetId);
            // For a slope geometry, an inventory item, or a condition item on an asset, the line
            // is the asset's geometry. For an asset parent it stays null, because such locations
            // snap to the network.
            if (_parentGeometry == null && _parameter.ParentType != EntityType.GeotechnicalAsset)
            {
                _parentGeometry = _geotechnicalAsset.Geometry;
            }
            // The drawn parent defaults to the asset's offset unless the condition-item branch has
            // already set the inventory item's.
            if (_newGraphics.parentGeometry == null)
            {
                _newGraphics.parentType = EntityType.GeotechnicalAsset;
                _newGraphics.parentGeometry = _geotechnicalAsset.Offset;
            }
        }

        /// <summary>
        /// An inventory item's line run from its lower chainage, with that chainage, as
        /// EditInventoryItemLocationsViewModel measures the condition items along it.
        /// </summary>
        internal static (string, int) GetItemLine(InventoryItem inventoryItem, IConversionsService conversionsService)
        {
            // A line counts as flipped when its start chainage is greater than its end. Equal
            // chainages count as not flipped. For example, a start of 120 and an end of 40 gives a
            // chainage of 40 and the line reversed. A start of 40 and an end of 120 gives 40 and
            // the geometry unchanged.
            bool isFlipped = inventoryItem.StartChainage > inventoryItem.EndChainage;
            // A missing chainage becomes 0, and the cast to int drops any fraction, so 40.7
            // becomes 40.
            int chainage = (int)((isFlipped ? inventoryItem.EndChainage : inventoryItem.StartChainage) ?? 0);
            string geometry = isFlipped
                ? conversionsService.ReverseLineString((LineString)conversionsService.GetGeometryFromString(inventoryItem.Geometry)).ToString()
                : inventoryItem.Geometry;
            return (geometry, chainage);
        }

        /// <summary>
        /// Passes a graphics refresh requested by a sub-form on to the view.
        /// </summary>
        private void OnDisplayGraphics(DisplayGraphicsMessage msg)
        {
            DisplayGraphicsEvent?.Invoke(_newGraphics, _parameter.ParentType);
        }

        /// <summary>
        /// Only layers named exactly "Maintenance sections" and "Road links" are touched: road
        /// links show on the location page and maintenance sections on the IAM-IS page. All other
        /// layers keep their visibility.
        /// </summary>
        private void DisplayLayers(bool displayOsLayer, bool displayIamsLayer)
        {
            foreach (Layer layer in Map.OperationalLayers)
            {
                if (layer.Name == "Maintenance sections") layer.IsVisible = displayIamsLayer;
                if (layer.Name == "Road links") layer.IsVisible = displayOsLayer;
            }
        }

        /// <summary>
        /// After a snap on the location page of an on-network asset, the IAM-IS form is rebuilt
        /// from the snapped location so the next page shows current values. Off the network there
        /// is no IAM-IS page to rebuild.
        /// </summary>
        private async void OnSnap(SnapMessage msg)
        {
            if (!_geotechnicalAsset.IsOffNetwork && PageIndex == 0) await _locationIamsViewModel.Initialize();
            DisplayGraphicsEvent?.Invoke(_newGraphics, _parameter.ParentType);
        }

        /// <summary>
        /// Does nothing on the first page. Otherwise all three page counters are stepped back
        /// together so the sub-forms stay in step with this one.
        /// </summary>
        private void OnPreviousPage(PreviousPageMessage msg)
        {
            if (PageIndex == 0) return;
            PageIndex--;
            _locationFormViewModel.PageIndex--;
            _locationIamsViewModel.PageIndex--;
        }

        private void OnNextPage(NextPageMessage msg)
        {
            // Off the network there is no IAM-IS page, so Next on the location page saves.
            if (_geotechnicalAsset.IsOffNetwork)
            {
                OnSave(null);
                return;
            }
            PageIndex++;
            // The sub-form counters follow this one, as they do in OnPreviousPage.
            _locationFormViewModel.PageIndex++;
            _locationIamsViewModel.PageIndex++;
        }

        /// <summary>
        /// Saves the moved location against an activity.
        /// </summary>
        private async void OnSave(SaveMessage msg)
        {
            // Looks up the parent's default activity. If there is one, the user is asked whether
            // to apply it: yes stores everything at once, and no opens the activity selection
            // page. With no default, the selection page opens straight away. As async void, any
            // exception here goes unobserved by the caller.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_parameter.ParentId, _parameter.ParentType);
            if (defaultActivity != null)
            {
                var activityType = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                _confirmationInteraction.Raise(new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, activityType.Value, defaultActivity.Date),
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                            await OnOkClicked(defaultActivity);
                        else
                            await OpenSelectActivity();
                    }
                });
            }
            else
            {
                await OpenSelectActivity();
            }
        }

        /// <summary>
        /// Stores the data first, and only then drops the subscriptions and map connection and
        /// navigates to the parent's contents page. If Save throws, the user stays on this form.
        /// </summary>
        private async Task OnOkClicked(Activity activity)
        {
            // SelectActivityParameter builds the same data the selection page receives, so both
            // save paths give Save identical input.
            await Save(activity, SelectActivityParameter(), _parameter.ParentId, _chainageToAdd, _activitiesService, _assetsService,
                _locationsService, _inventoryItemsServiceFactory, _conditionItemsService, _geometryRecalculationsService, _conversionsService);

            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            await OpenParentContents(_navigationService, _parameter.PackageId, _parameter.ParentType, _parameter.ParentId);
        }

        /// <summary>
        /// The location is stored, then its record follows it: an asset takes the new end point, a
        /// slope geometry the new chainage, an item its line rebuilt along the parent (and an
        /// inventory item's condition items along that line), and the item's set is recalculated.
        /// Also SelectActivityViewModel's save on a pick.
        /// </summary>
        internal static async Task Save(Activity activity, SelectActivityNavParam parameter, Guid parentId, int chainageToAdd,
            ActivitiesService activitiesService, GeotechnicalAssetsService assetsService, LocationsService locationsService,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory, ConditionItemsService conditionItemsService,
            GeometryRecalculationsService geometryRecalculationsService, IConversionsService conversionsService)
        {
            // The location is written first. Every later step recalculates other records from the
            // stored location and the parent line carried in the parameter.
            LocationExtended location = parameter.IntermediateLocation;
            GeotechnicalAssetExtended geotechnicalAsset = parameter.GeotechnicalAsset;
            await locationsService.UpdateLocationAsync(location);
            switch (parameter.EntityType)
            {
                case EntityType.GeotechnicalAsset:
                    // Any location type other than START, including a midpoint, updates the
                    // asset's end values.
                    if (parameter.LocationType == LocationTypes.START)
                    {
                        geotechnicalAsset.StartEasting = location.GpsEasting;
                        geotechnicalAsset.StartNorthing = location.GpsNorthing;
                        geotechnicalAsset.StartCarriagewayType = location.CarriagewayType;
                    }
                    else
                    {
                        geotechnicalAsset.EndEasting = location.GpsEasting;
                        geotechnicalAsset.EndNorthing = location.GpsNorthing;
                        geotechnicalAsset.EndCarriagewayType = location.CarriagewayType;
                    }
                    await assetsService.UpdateAssetAsync(geotechnicalAsset);
                    break;
                case EntityType.SlopeGeometry:
                    // The slope geometry is recalculated against the line it lies along, which is
                    // the asset's geometry.
                    await geometryRecalculationsService.UpdateSlopeGeometry(parameter.SlopeGeometry, parameter.ParentGeometry);
                    break;
                case EntityType.InventoryItem:
                    InventoryItem inventoryItem = parameter.InventoryItem;
                    // The item's own geometry is rebuilt along its parent line before its
                    // condition items are moved.
                    await geometryRecalculationsService.UpdateItem(inventoryItem.Id, EntityType.InventoryItem, parameter.ParentGeometry);
                    // The rebuilt line is read through a new service, as the caller's still holds the old item.
                    InventoryItemsService inventoryItemsService = inventoryItemsServiceFactory.Create(parameter.PackageId);
                    (string itemLine, int itemChainage) = GetItemLine(await inventoryItemsService.GetInventoryItemAsync(inventoryItem.Id), conversionsService);
                    inventoryItemsService.Dispose();
                    // Each condition item of the inventory item is rebuilt along the new line,
                    // offset by its lower chainage, and linked to the activity.
                    foreach (var conditionItem in await conditionItemsService.GetConditionItemsAsync(EntityType.InventoryItem, inventoryItem.Id))
                    {
                        await geometryRecalculationsService.UpdateItem(conditionItem.Id, EntityType.ConditionItem, itemLine, itemChainage);
                        await activitiesService.AddLinkActivityAsync(activity.Id, conditionItem.Id, EntityType.ConditionItem);
                    }
                    if (inventoryItem.InventorySet.HasValue)
                    {
                        // The inventory set is recalculated along the asset's geometry and also
                        // linked to the activity.
                        await geometryRecalculationsService.UpdateInventorySet(inventoryItem.InventorySet.Value, geotechnicalAsset.Geometry);
                        await activitiesService.AddLinkActivityAsync(activity.Id, inventoryItem.InventorySet.Value, EntityType.InventorySet);
                    }
                    break;
                case EntityType.ConditionItem:
                    ConditionItem item = parameter.ConditionItem;
                    // chainageToAdd is 0 for a condition item on an asset. For one on an inventory
                    // item it is that item's lower chainage, as GetItemLine works it out.
                    await geometryRecalculationsService.UpdateItem(item.Id, EntityType.ConditionItem, parameter.ParentGeometry, chainageToAdd);
                    if (item.ConditionSet.HasValue)
                    {
                        await geometryRecalculationsService.UpdateConditionSet(item.ConditionSet.Value, geotechnicalAsset.Geometry);
                        await activitiesService.AddLinkActivityAsync(activity.Id, item.ConditionSet.Value, EntityType.ConditionSet);
                    }
                    break;
            }
            // The parent record is linked last, whatever its type. An exception in any earlier
            // step ends Save before this link, with the location already stored.
            await activitiesService.AddLinkActivityAsync(activity.Id, parentId, parameter.EntityType);
        }

        /// <summary>
        /// Opens the contents page that matches the parent type. For any other type no navigation
        /// takes place.
        /// </summary>
        internal static async Task OpenParentContents(IMvxNavigationService navigationService, Guid packageId, EntityType parentType, Guid parentId)
        {
            switch (parentType)
            {
                case EntityType.GeotechnicalAsset:
                    await navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(
                        new GeotechnicalAssetContentsNavParam { PackageId = packageId, GeotechnicalAssetId = parentId });
                    break;
                case EntityType.SlopeGeometry:
                    await navigationService.Navigate<SlopeGeometryContentsViewModel, SlopeGeometryContentsNavParam>(
                        new SlopeGeometryContentsNavParam { PackageId = packageId, SlopeGeometryId = parentId });
                    break;
                case EntityType.InventoryItem:
                    await navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(
                        new InventoryItemContentsNavParam { PackageId = packageId, InventoryItemId = parentId });
                    break;
                case EntityType.ConditionItem:
                    await navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(
                        new ConditionItemContentsNavParam { PackageId = packageId, ConditionItemId = parentId });
                    break;
            }
        }

        /// <summary>
        /// Nothing is stored yet: the moved location and its record go on to the activity
        /// selection, which saves them as OnOkClicked does.
        /// </summary>
        private async Task OpenSelectActivity()
        {
            // The subscriptions are dropped before leaving, so messages published on the next page
            // no longer reach this form's handlers. The map layer connection is closed as well.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(SelectActivityParameter());
        }

        /// <summary>
        /// A new parameter is built on every call from the current state. Parent fields that
        /// LoadParent did not load stay null, and ActionType marks the request as a location edit.
        /// </summary>
        private SelectActivityNavParam SelectActivityParameter()
        {
            return new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _geotechnicalAsset,
                SlopeGeometry = _slopeGeometry,
                InventoryItem = _inventoryItem,
                ConditionItem = _conditionItem,
                IntermediateLocation = Location,
                LocationType = _parameter.LocationType,
                ParentGeometry = _parentGeometry,
                EntityType = _parameter.ParentType,
                ActionType = ActionType.EditLocation
            };
        }

        /// <summary>
        /// The user must confirm losing changes. Declining leaves the form open with all
        /// subscriptions still active. Confirming drops them, closes the map connection and closes
        /// this view model without storing anything.
        /// </summary>
        private void OnCancelForm(CancelFormMessage msg)
        {
            _confirmationInteraction.Raise(new ConfirmationMessage
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    if (!ok) return;
                    DisposeMessageTokens();
                    _persistenceService.CloseMapLayersConnection();
                    await _navigationService.Close(this);
                }
            });
        }

        /// <summary>
        /// Disposes all six subscription tokens created in the constructor, after which none of the
        /// message handlers runs again.
        /// </summary>
        private void DisposeMessageTokens()
        {
            _displayGraphicsMessageToken.Dispose();
            _snapMessageToken.Dispose();
            _previousPageMessageToken.Dispose();
            _nextPageMessageToken.Dispose();
            _saveMessageToken.Dispose();
            _cancelFormMessageToken.Dispose();
        }
    }
}
