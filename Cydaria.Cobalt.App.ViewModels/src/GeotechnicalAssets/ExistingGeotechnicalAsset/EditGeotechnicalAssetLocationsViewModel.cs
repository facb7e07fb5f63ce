/*
 * Runs a paged editor that moves an existing geotechnical asset's start and end locations on a map
 * and links them again, then saves the asset and recalculates everything measured along it.
 * Prepare stores the navigation parameter. Initialize builds the services for the package, loads
 * the asset and both locations, and creates the details form, a location form and an IAM-IS form
 * for each end, and the link form. ViewAppearing then builds the map. The child forms drive the
 * flow through messenger messages: next and previous page move PageIndex, which swaps the bound
 * start or end forms; snaps refresh the IAM-IS forms; save and cancel end the edit. Saving either
 * applies the asset's default activity after confirmation or passes the in-memory objects to
 * activity selection, and both routes end in the static Save.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.OffNetworkReasons;
using Cydaria.Cobalt.App.Services.Offsets;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.NewGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.LinkLocations;
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingLocation;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset
{
    /*
     * Re-locates an existing asset, as EditInventoryItemLocationsViewModel re-locates an item: the
     * asset's start and end locations are moved and snapped again, the route is linked again, and
     * everything measured along the asset is recalculated.
     */
    public class EditGeotechnicalAssetLocationsViewModel : MvxViewModel<EditGeotechnicalAssetLocationsNavParam>
    {
        /// <summary>
        /// Raised to get a yes/no answer from the view, in OnSave when a default activity exists
        /// and in OnCancelForm; the answer comes back through the message's ConfirmationCallback.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        /// <summary>
        /// Raised only by the two GPS handlers, to show an exception's message; its callback does
        /// nothing, so the user just stays on the page.
        /// </summary>
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        private readonly IMvxNavigationService _navigationService;

        // service factories : create services that will be used in this view model
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IOffNetworkReasonsServiceFactory _offNetworkReasonsServiceFactory;
        private readonly ISnapsServiceFactory _snapsServiceFactory;
        private readonly IOffsetsServiceFactory _offsetsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;

        // services : they are created using their respective factories
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private InventorySetsService _inventorySetsService;
        private ConditionSetsService _conditionSetsService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private OffNetworkReasonsService _offNetworkReasonsService;
        private SnapsService _snapsService;
        private OffsetsService _offsetsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        private PackagePersistenceService _persistenceService;

        /// <summary>
        /// Unlike the factory-built services, these three are used as injected and are not disposed
        /// by this class.
        /// </summary>
        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;
        private readonly IGeolocatorService _geolocatorService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Each subscription token is kept for the life of the view model. Disposing a token ends
        /// its subscription, and DisposeMessageTokens does that on each of the three paths that
        /// leave the page.
        /// </summary>
        private readonly MvxSubscriptionToken _displayGraphicsMessageToken;
        private readonly MvxSubscriptionToken _snapMessageToken;
        private readonly MvxSubscriptionToken _linkLocationsMessageToken;
        private readonly MvxSubscriptionToken _previousPageMessageToken;
        private readonly MvxSubscriptionToken _nextPageMessageToken;
        private readonly MvxSubscriptionToken _saveMessageToken;
        private readonly MvxSubscriptionToken _cancelFormMessageToken;

        /// <summary>
        /// Set in Prepare and read from Initialize onwards for the package and asset ids; MvvmCross
        /// calls Prepare before Initialize.
        /// </summary>
        private EditGeotechnicalAssetLocationsNavParam _parameter;
        /// <summary>
        /// Loaded in Initialize and edited in memory: the details form gets this instance, and
        /// OnSave copies location values into it. In this class it reaches storage only through
        /// Save.
        /// </summary>
        private GeotechnicalAssetExtended _geotechnicalAsset;
        /// <summary>
        /// One graphics instance, given to the location, IAM-IS and link forms and passed to the
        /// view by every DisplayGraphicsEvent, so each redraw uses this same object.
        /// </summary>
        private readonly NewObjectGraphics _newGraphics;
        /// <summary>
        /// Built once in Initialize (for example VisibleId 42 gives "Locate GA_42") and passed as
        /// the subtitle to the location, IAM-IS and link forms.
        /// </summary>
        private string _subtitle;

        /// <summary>
        /// The two locations being moved. The same instances go to the location, IAM-IS and link
        /// forms and into SelectActivityNavParam, and OnSave reads and writes them directly.
        /// </summary>
        private LocationExtended _startLocation;
        private LocationExtended _endLocation;
        /// <summary>
        /// Start and end versions of each form. The PageIndex setter copies one of each pair into
        /// the public Location* properties that the view binds to.
        /// </summary>
        private LocationViewModel _startLocationViewModel;
        private LocationViewModel _endLocationViewModel;
        private LocationFormViewModel _startLocationFormViewModel;
        private LocationFormViewModel _endLocationFormViewModel;
        private LocationIamsViewModel _startLocationIamsFormViewModel;
        private LocationIamsViewModel _endLocationIamsFormViewModel;

        public IMvxCommand ZoomInCommand { get; private set; }
        public IMvxCommand ZoomOutCommand { get; private set; }
        public IMvxAsyncCommand LegendToggleCommand { get; private set; }
        public IMvxAsyncCommand GetLocationCommand { get; private set; }

        // map variables
        public delegate void ZoomInAction();
        /// <summary>
        /// Requests to whatever is bound to the map. The view model holds no map view, so zooming,
        /// showing the GPS point and redrawing graphics are asked for by raising these events; each
        /// raise uses ?. and does nothing when there is no subscriber.
        /// </summary>
        public event ZoomInAction ZoomInEvent;
        public delegate void ZoomOutAction();
        public event ZoomOutAction ZoomOutEvent;
        public delegate void DisplayGpsAction();
        public event DisplayGpsAction DisplayGpsEvent;
        public delegate void DisplayGraphicsAction(NewObjectGraphics graphics);
        public event DisplayGraphicsAction DisplayGraphicsEvent;

        private SimplePoint _currentPoint;
        /// <summary>
        /// The last position read by GetLocationFromGps, set before DisplayGpsEvent is raised; it
        /// does not change the location being edited.
        /// </summary>
        public SimplePoint CurrentPoint
        {
            get => _currentPoint;
            private set => SetProperty(ref _currentPoint, value);
        }

        private Map _map;
        /// <summary>
        /// Assigned several times in ViewAppearing as layers are added; SetProperty raises a change
        /// only when the returned reference differs.
        /// </summary>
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

        private NewGeotechnicalAssetInitialDetailsFormViewModel _geotechnicalAssetInitialDetailsFormViewModel;
        /// <summary>
        /// The page 0 form. It is given the asset instance itself rather than a separate copy of
        /// its fields.
        /// </summary>
        public NewGeotechnicalAssetInitialDetailsFormViewModel GeotechnicalAssetInitialDetailsFormViewModel
        {
            get => _geotechnicalAssetInitialDetailsFormViewModel;
            private set => SetProperty(ref _geotechnicalAssetInitialDetailsFormViewModel, value);
        }

        private LocationExtended _location;
        /// <summary>
        /// Location, LocationViewModel, LocationFormViewModel and LocationIamsViewModel hold the
        /// start or end objects that belong to the current page. Initialize sets them to the start
        /// set, and the PageIndex setter switches them.
        /// </summary>
        public LocationExtended Location
        {
            get => _location;
            private set => SetProperty(ref _location, value);
        }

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

        /// <summary>
        /// Shown only when ShowLinkLocations is true; it works on the same start and end instances
        /// that the location forms edit.
        /// </summary>
        private LinkLocationsFormViewModel _linkLocationsFormViewModel;
        public LinkLocationsFormViewModel LinkLocationsFormViewModel
        {
            get => _linkLocationsFormViewModel;
            private set => SetProperty(ref _linkLocationsFormViewModel, value);
        }

        /// <summary>
        /// Created in ViewAppearing, so DisplayPopup depends on the view having appeared first.
        /// </summary>
        private PopupViewModel _popupViewModel;
        public PopupViewModel PopupViewModel
        {
            get => _popupViewModel;
            private set => SetProperty(ref _popupViewModel, value);
        }

        /// <summary>
        /// Created in ViewAppearing from the map's operational layer collection; LegendToggle only
        /// flips its ShowLegend flag.
        /// </summary>
        private LegendViewModel _legendViewModel;
        public LegendViewModel LegendViewModel
        {
            get => _legendViewModel;
            private set => SetProperty(ref _legendViewModel, value);
        }

        /// <summary>
        /// Read from the asset on every call, not cached, so the page count and the pages that show
        /// location or IAM-IS forms follow the flag as it currently stands.
        /// </summary>
        private bool IsOffNetwork => _geotechnicalAsset.IsOffNetwork;

        private int _pageIndex;
        /// <summary>
        /// The pages of EditInventoryItemLocationsViewModel in start and end mode. On the network:
        /// 0 details, 1 start, 2 start IAM-IS, 3 end, 4 end IAM-IS, 5 link. Off the network: 0
        /// details, 1 start, 2 end, 3 link.
        /// </summary>
        public int PageIndex
        {
            get => _pageIndex;
            private set
            {
                // SetProperty returns false when the value is unchanged, so the form swap and the
                // notifications below run only on a real page change.
                if (SetProperty(ref _pageIndex, value))
                {
                    // End pages begin at 3 on the network (after start and start IAM-IS) and at 2
                    // off it. On the network, page 2 gives isStart true (start IAM-IS) and page 3
                    // gives false (end location).
                    bool isStart = value < (IsOffNetwork ? 2 : 3);
                    // ShowLocation and ShowLocationIams already see the new index, because
                    // SetProperty stored it above. The details and link pages keep the current
                    // forms and layer visibility.
                    if (ShowLocation)
                    {
                        Location = isStart ? _startLocation : _endLocation;
                        LocationViewModel = isStart ? _startLocationViewModel : _endLocationViewModel;
                        LocationFormViewModel = isStart ? _startLocationFormViewModel : _endLocationFormViewModel;
                        // Location pages show the layer named "Road links" and hide "Maintenance
                        // sections"; IAM-IS pages do the opposite.
                        DisplayLayers(true, false);
                    }
                    else if (ShowLocationIams)
                    {
                        Location = isStart ? _startLocation : _endLocation;
                        LocationIamsViewModel = isStart ? _startLocationIamsFormViewModel : _endLocationIamsFormViewModel;
                        DisplayLayers(false, true);
                    }

                    // The Show* properties are computed from PageIndex, so the view learns of
                    // their change only through these explicit notifications.
                    RaisePropertyChanged(nameof(ShowInformationBox));
                    RaisePropertyChanged(nameof(ShowDetails));
                    RaisePropertyChanged(nameof(ShowLocation));
                    RaisePropertyChanged(nameof(ShowLocationIams));
                    RaisePropertyChanged(nameof(ShowLinkLocations));
                }
            }
        }

        /// <summary>
        /// The information box appears exactly on the start and end location pages.
        /// </summary>
        public bool ShowInformationBox => ShowLocation;

        public bool ShowDetails => PageIndex == 0;

        /// <summary>
        /// Off the network this is pages 1 and 2. On the network it is pages 1 and 3, with the
        /// IAM-IS pages 2 and 4 after each.
        /// </summary>
        public bool ShowLocation => PageIndex == 1 || PageIndex == (IsOffNetwork ? 2 : 3);

        /// <summary>
        /// Never true off the network, where there are no IAM-IS pages.
        /// </summary>
        public bool ShowLocationIams => !IsOffNetwork && (PageIndex == 2 || PageIndex == 4);

        /// <summary>
        /// On the network the link page is 5, five NextPage messages after page 0; off the network
        /// it is three.
        /// </summary>
        public bool ShowLinkLocations => PageIndex == (IsOffNetwork ? 3 : 5);

        /// <summary>
        /// Only stores dependencies and subscribes to messages. The per-package services are
        /// created in Initialize, because the package id arrives in Prepare.
        /// </summary>
        public EditGeotechnicalAssetLocationsViewModel(
            IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IInventorySetsServiceFactory inventorySetsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IOffNetworkReasonsServiceFactory offNetworkReasonsServiceFactory,
            ISnapsServiceFactory snapsServiceFactory,
            IOffsetsServiceFactory offsetsServiceFactory,
            IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,
            IPackagePersistenceServiceFactory packagePersistenceServiceFactory,
            IGeometriesService geometriesService,
            IConversionsService conversionsService,
            IGeolocatorService geolocatorService,
            IMvxMessenger messenger)
        {
            _navigationService = navigationService;
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _offNetworkReasonsServiceFactory = offNetworkReasonsServiceFactory;
            _snapsServiceFactory = snapsServiceFactory;
            _offsetsServiceFactory = offsetsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;
            _geometriesService = geometriesService;
            _conversionsService = conversionsService;
            _geolocatorService = geolocatorService;
            _messenger = messenger;

            // set up message tokens
            _displayGraphicsMessageToken = _messenger.Subscribe<DisplayGraphicsMessage>(OnDisplayGraphics);
            _snapMessageToken = _messenger.Subscribe<SnapMessage>(OnSnap);
            _linkLocationsMessageToken = _messenger.Subscribe<LinkLocationsMessage>(OnLinkLocations);
            _previousPageMessageToken = _messenger.Subscribe<PreviousPageMessage>(OnPreviousPage);
            _nextPageMessageToken = _messenger.Subscribe<NextPageMessage>(OnNextPage);
            _saveMessageToken = _messenger.Subscribe<SaveMessage>(OnSave);
            _cancelFormMessageToken = _messenger.Subscribe<CancelFormMessage>(OnCancelForm);

            // Created in the constructor, so every form built in Initialize receives this one
            // instance.
            _newGraphics = new NewObjectGraphics();

            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
            LegendToggleCommand = new MvxAsyncCommand(() => LegendToggle());
            GetLocationCommand = new MvxAsyncCommand(() => GetLocationFromGps());
        }

        /// <summary>
        /// Only keeps the parameter; all loading happens in Initialize.
        /// </summary>
        public override void Prepare(EditGeotechnicalAssetLocationsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        /// <summary>
        /// Loads in a fixed order: services, asset, details form, start forms, end forms, link
        /// form. The asset must have both StartLocation and EndLocation set, because .Value on an
        /// empty one throws.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            // services created using package id
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _offNetworkReasonsService = _offNetworkReasonsServiceFactory.Create(_parameter.PackageId);
            _snapsService = _snapsServiceFactory.Create(_parameter.PackageId);
            _offsetsService = _offsetsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _persistenceService = _packagePersistenceServiceFactory.Create(_parameter.PackageId);

            _geotechnicalAsset = await _assetsService.GetAssetAsync(_parameter.GeotechnicalAssetId);
            _subtitle = "Locate GA_" + _geotechnicalAsset.VisibleId;

            // initial details: asset type (which sets the link buffer) and the off-network flag
            GeotechnicalAssetInitialDetailsFormViewModel = new NewGeotechnicalAssetInitialDetailsFormViewModel(_messenger,
                _picklistsService, _offNetworkReasonsService, _geotechnicalAsset);
            await _geotechnicalAssetInitialDetailsFormViewModel.Initialize();

            // Both locations are edited in place. An editing location form snaps once at load, so
            // the IAM-IS forms are created before it and filled by OnSnap.
            _startLocation = await _locationsService.GetLocationAsync(_geotechnicalAsset.StartLocation.Value);
            _startLocationViewModel = new LocationViewModel(_startLocation) { Type = LocationTypes.START };
            // Built with the current _pageIndex (0 at this point) as its starting page. OnNextPage
            // and OnPreviousPage then move each form's own PageIndex in step with this view
            // model's.
            _startLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger,
                _startLocationViewModel, EntityType.GeotechnicalAsset, _newGraphics, _pageIndex, "Start location", _subtitle,
                null, null, false, IsOffNetwork, true, LocationTypes.START);
            _startLocationIamsFormViewModel = new LocationIamsViewModel(_startLocation, _messenger, _snapsService, _newGraphics,
                _pageIndex, "Start location IAM-IS", _subtitle) { Type = LocationTypes.START };
            // While this runs, _endLocationIamsFormViewModel is still null; OnSnap checks for that
            // on page 0 before using it.
            await _startLocationFormViewModel.Initialize();

            _endLocation = await _locationsService.GetLocationAsync(_geotechnicalAsset.EndLocation.Value);
            _endLocationViewModel = new LocationViewModel(_endLocation) { Type = LocationTypes.END };
            _endLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger,
                _endLocationViewModel, EntityType.GeotechnicalAsset, _newGraphics, _pageIndex, "End location", _subtitle,
                null, null, false, IsOffNetwork, true, LocationTypes.END);
            _endLocationIamsFormViewModel = new LocationIamsViewModel(_endLocation, _messenger, _snapsService, _newGraphics,
                _pageIndex, "End location IAM-IS", _subtitle) { Type = LocationTypes.END };
            // By now both IAM-IS forms exist, so a snap sent during this call refreshes both of
            // them.
            await _endLocationFormViewModel.Initialize();

            // The view starts bound to the start set, even though page 0 shows only the details
            // form.
            Location = _startLocation;
            LocationViewModel = _startLocationViewModel;
            LocationFormViewModel = _startLocationFormViewModel;
            LocationIamsViewModel = _startLocationIamsFormViewModel;

            LinkLocationsFormViewModel = new LinkLocationsFormViewModel(_geometriesService, _offsetsService, _picklistsService, _messenger,
                _startLocation, new LocationExtended(), _endLocation, _newGraphics, EntityType.GeotechnicalAsset,
                "Link locations", _subtitle, _geotechnicalAsset);
            await _linkLocationsFormViewModel.Initialize();
        }

        /// <summary>
        /// Declared async void, so control returns to MvvmCross at the first await.
        /// base.ViewAppearing and the first graphics redraw run only after all layers have loaded.
        /// </summary>
        public override async void ViewAppearing()
        {
            PopupViewModel = new PopupViewModel(_navigationService, _parameter.PackageId);

            // InitialMapGeometryExtent takes the start extent from the asset. It is turned into a
            // polyline and converted to an Esri Geometry through its JSON form.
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
            // The legend receives the operational layer collection before any layer has been added
            // to it.
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);
            // Each helper returns the map it worked on and the result is assigned back, so the
            // bound Map is whatever the last call returned.
            Map = _persistenceService.GetAerialPhotographyLayer(Map);
            Map = await _persistenceService.GetMapLayers(Map);
            // An exception while building the feature collection layers is caught and ignored,
            // which leaves the map without the "Geotechnical" group; DisplayPopup checks for that
            // group before using it.
            try
            {
                await _persistenceService.GenerateFeatureCollectionLayers();
                // The Id "Geotechnical" is the key DisplayPopup uses to find this group again.
                Map.OperationalLayers.Add(new GroupLayer
                {
                    Layers = { _persistenceService.AssetsFeatureCollectionLayer },
                    Id = "Geotechnical",
                    Name = "Geotechnical"
                });
            }
            catch (Exception)
            {
            }

            base.ViewAppearing();
            // Draws the current graphics once the map and its layers are ready.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system back button while this page is shown; the page's own exits are the
            // save and cancel handlers below.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// Also runs when the page moves on to activity selection, which receives the asset and
        /// locations as objects rather than these services.
        /// </summary>
        public override void ViewDisappeared()
        {
            // dispose services
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _slopeGeometriesService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _inventorySetsService.Dispose();
            _conditionSetsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _offNetworkReasonsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _persistenceService.Dispose();
            base.ViewDisappeared();
        }

        /// <summary>
        /// ZoomIn and ZoomOut only raise their events; whatever is bound to the map does the
        /// zooming.
        /// </summary>
        public void ZoomIn()
        {
            ZoomInEvent?.Invoke();
        }

        public void ZoomOut()
        {
            ZoomOutEvent?.Invoke();
        }

        /// <summary>
        /// ShowLegend belongs to LegendViewModel, so the change is also announced from this view
        /// model through the expression overload.
        /// </summary>
        public async Task LegendToggle()
        {
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
            await RaisePropertyChanged(() => LegendViewModel.ShowLegend);
        }

        /// <summary>
        /// Used by GetLocationCommand and only shows where the device is;
        /// OnGetLocationFromGpsClicked is the variant that writes the position into the location
        /// being edited.
        /// </summary>
        public async Task GetLocationFromGps()
        {
            try
            {
                CurrentPoint = await _geolocatorService.GetCurrentPosition();
                DisplayGpsEvent?.Invoke();
            }
            catch (Exception ex)
            {
                // A failure from the geolocator is shown as an information message instead of
                // being thrown further.
                _informationInteraction.Raise(new InformationMessage { Message = ex.Message, Callback = () => { } });
            }
        }

        /// <summary>
        /// Offers a popup for the picked point on each plain feature layer, then on the assets
        /// layer in the "Geotechnical" group if ViewAppearing added that group.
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
            if (Map.OperationalLayers["Geotechnical"] is GroupLayer geotechnicalGroupLayer)
            {
                // The as cast gives null if the "Assets" entry is missing or is not a
                // FeatureCollectionLayer.
                await PopupViewModel.DisplayPopup(pickedPoint, geotechnicalGroupLayer.Layers["Assets"] as FeatureCollectionLayer,
                    EntityType.GeotechnicalAsset, _picklistsService);
            }
        }

        public void OnPickedPointChange(SimplePointGeometry pickedPoint)
        {
            // only the start and end location pages take a picked point
            if (ShowLocation)
            {
                // Rounded to five decimal places, so 452310.1234567 becomes 452310.12346; a null
                // pick clears both coordinates.
                LocationViewModel.GpsEasting = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.x, 5);
                LocationViewModel.GpsNorthing = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.y, 5);
            }
            // The graphics are redrawn even on pages that ignored the pick.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Declared async void. Unlike OnPickedPointChange it does not check ShowLocation, so it
        /// writes into whichever LocationViewModel is current.
        /// </summary>
        public async void OnGetLocationFromGpsClicked()
        {
            try
            {
                var currentPosition = await _geolocatorService.GetCurrentPosition();
                // A null position clears both coordinates, and otherwise each is rounded to five
                // decimals as for a picked point. An empty GpsEasting or GpsNorthing makes .Value
                // throw, which the catch below turns into a message.
                LocationViewModel.GpsEasting = currentPosition == null ? (decimal?)null : Math.Round(currentPosition.GpsEasting.Value, 5);
                LocationViewModel.GpsNorthing = currentPosition == null ? (decimal?)null : Math.Round(currentPosition.GpsNorthing.Value, 5);
                DisplayGraphicsEvent?.Invoke(_newGraphics);
            }
            catch (Exception ex)
            {
                _informationInteraction.Raise(new InformationMessage { Message = ex.Message, Callback = () => { } });
            }
        }

        /// <summary>
        /// Clears the current location's coordinates and turns off snapping for its form.
        /// </summary>
        public void ClearLocation()
        {
            LocationViewModel.GpsEasting = null;
            LocationViewModel.GpsNorthing = null;
            LocationFormViewModel.CanSnap = false;
            LocationFormViewModel.RaisePropertyChanged(nameof(LocationFormViewModel.CanSnap));
        }

        /// <summary>
        /// Lets any form ask for a redraw by publishing DisplayGraphicsMessage; the message content
        /// is not read.
        /// </summary>
        private void OnDisplayGraphics(DisplayGraphicsMessage obj)
        {
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Matches layers by display Name; a layer with neither name is left as it is.
        /// </summary>
        private void DisplayLayers(bool displayOsLayer, bool displayIamsLayer)
        {
            foreach (var layer in Map.OperationalLayers)
            {
                if (layer.Name == "Maintenance sections") layer.IsVisible = displayIamsLayer;
                if (layer.Name == "Road links") layer.IsVisible = displayOsLayer;
            }
        }

        /// <summary>
        /// The load-time snaps (page 0) fill whichever IAM-IS forms exist by then; later snaps
        /// refill the IAM-IS form of the location page they were made on.
        /// </summary>
        private async void OnSnap(SnapMessage msg)
        {
            // Off the network no IAM-IS form is refreshed; only the graphics are redrawn.
            if (!IsOffNetwork)
            {
                // On pages 0 and 1 the start IAM-IS form is initialised again, so a snap made on
                // page 1 refreshes only the start form.
                if (PageIndex == 0 || PageIndex == 1) await _startLocationIamsFormViewModel.Initialize();
                // Here && binds tighter than ||. The end form is refreshed on page 0 once it
                // exists, or on page 3, which is the end location page on the network.
                if (PageIndex == 0 && _endLocationIamsFormViewModel != null || PageIndex == 3)
                    await _endLocationIamsFormViewModel.Initialize();
            }
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// The link form's message only needs a redraw here.
        /// </summary>
        private void OnLinkLocations(LinkLocationsMessage msg)
        {
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Moves back one page and keeps the four child forms' own page indexes in step. On page 0
        /// nothing moves, so the indexes never go below zero.
        /// </summary>
        private void OnPreviousPage(PreviousPageMessage msg)
        {
            if (PageIndex == 0) return;
            PageIndex--;
            _startLocationFormViewModel.PageIndex--;
            _startLocationIamsFormViewModel.PageIndex--;
            _endLocationFormViewModel.PageIndex--;
            _endLocationIamsFormViewModel.PageIndex--;
        }

        /// <summary>
        /// Moves forward one page. When leaving the details page, it first copies the off-network
        /// flag into both location forms.
        /// </summary>
        private void OnNextPage(NextPageMessage msg)
        {
            // The off-network flag may have been changed on the details page.
            if (PageIndex == 0)
            {
                foreach (LocationFormViewModel form in new[] { _startLocationFormViewModel, _endLocationFormViewModel })
                {
                    form.IsOffNetwork = IsOffNetwork;
                    // Snapping is offered only on the network.
                    form.ShowSnap = !IsOffNetwork;
                    form.RaisePropertyChanged(nameof(LocationFormViewModel.ShowSnap));
                }
            }
            // This view model's index moves first, so the PageIndex setter swaps the bound forms
            // before the child forms get their new index.
            PageIndex++;
            _startLocationFormViewModel.PageIndex++;
            _startLocationIamsFormViewModel.PageIndex++;
            _endLocationFormViewModel.PageIndex++;
            _endLocationIamsFormViewModel.PageIndex++;
        }

        /// <summary>
        /// The link form's Save: the asset takes its new ends (and, on the network, the start's
        /// area, road and direction); off the network the locations keep no snapped coordinates.
        /// Then it is saved against an activity.
        /// </summary>
        private async void OnSave(SaveMessage msg)
        {
            // GPS coordinates and carriageway types are copied from both locations onto the asset,
            // on or off the network.
            _geotechnicalAsset.StartEasting = _startLocation.GpsEasting;
            _geotechnicalAsset.StartNorthing = _startLocation.GpsNorthing;
            _geotechnicalAsset.StartCarriagewayType = _startLocation.CarriagewayType;
            _geotechnicalAsset.EndEasting = _endLocation.GpsEasting;
            _geotechnicalAsset.EndNorthing = _endLocation.GpsNorthing;
            _geotechnicalAsset.EndCarriagewayType = _endLocation.CarriagewayType;
            if (IsOffNetwork)
            {
                foreach (LocationExtended location in new[] { _startLocation, _endLocation })
                {
                    location.SnapEastingOS = location.SnapNorthingOS = null;
                    location.SnapEastingIAMS = location.SnapNorthingIAMS = null;
                }
            }
            else
            {
                // Only the start location supplies these three; the end location's area, road and
                // direction are not copied.
                _geotechnicalAsset.Area = _startLocation.Area;
                _geotechnicalAsset.Road = _startLocation.Road;
                _geotechnicalAsset.CarriagewayDirection = _startLocation.CarriagewayDirection;
            }

            // If the user accepts the default activity, the selection page is skipped. Declining
            // it, or having no default, both lead to OpenSelectActivity.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_geotechnicalAsset.Id, EntityType.GeotechnicalAsset);
            if (defaultActivity != null)
            {
                // The activity's type id is resolved to its picklist entry so the message can show
                // its Value. The format receives visible id, type text and date, in that order.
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

        // after ok: save the locations and the asset, recalculate what lies along it, then show it
        private async Task OnOkClicked(Activity defaultActivity)
        {
            // Uses the same parameter object that SelectActivityViewModel receives, so both save
            // paths write the same data.
            await Save(defaultActivity, SelectActivityParameter(), _activitiesService, _assetsService, _locationsService,
                _slopeGeometriesService, _inventoryItemsService, _inventoryItemsServiceFactory, _conditionItemsService,
                _inventorySetsService, _conditionSetsService, _geometryRecalculationsService, _conversionsService);

            // Subscriptions and the map layer connection are released before navigating away, so
            // this view model reacts to no further form messages.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            // Opens the contents page for the same package and asset.
            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAssetId = _geotechnicalAsset.Id
            });
        }

        /// <summary>
        /// The asset is linked to the activity and saved with its two locations (also
        /// SelectActivityViewModel's save on a pick). Then everything positioned along the asset is
        /// snapped again onto its new centre line: slope geometries, inventory items, condition
        /// items (those on an inventory item along the item's new line, run from its lower
        /// chainage, as EditInventoryItemLocationsViewModel does) and the sets. Each recalculated
        /// record is linked to the activity.
        /// </summary>
        internal static async Task Save(Activity activity, SelectActivityNavParam parameter, ActivitiesService activitiesService,
            GeotechnicalAssetsService assetsService, LocationsService locationsService, SlopeGeometriesService slopeGeometriesService,
            InventoryItemsService inventoryItemsService, IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            ConditionItemsService conditionItemsService, InventorySetsService inventorySetsService, ConditionSetsService conditionSetsService,
            GeometryRecalculationsService geometryRecalculationsService, IConversionsService conversionsService)
        {
            // Everything comes from the arguments and none from view model state, which lets this
            // static method run after the editing page has gone.
            GeotechnicalAssetExtended geotechnicalAsset = parameter.GeotechnicalAsset;
            await activitiesService.AddLinkActivityAsync(activity.Id, geotechnicalAsset.Id, EntityType.GeotechnicalAsset);
            // Both locations are written before the asset record, and all three before any
            // dependant is recalculated.
            await locationsService.UpdateLocationAsync(parameter.StartLocation);
            await locationsService.UpdateLocationAsync(parameter.EndLocation);
            await assetsService.UpdateAssetAsync(geotechnicalAsset);

            // Every dependant is recalculated against this one Geometry string taken from the
            // asset.
            string geometry = geotechnicalAsset.Geometry;
            foreach (var slopeGeometry in await slopeGeometriesService.GetSlopeGeometriesAsync(geotechnicalAsset.Id))
            {
                // Slope geometries without a location are neither recalculated nor linked to the
                // activity.
                if (!slopeGeometry.Location.HasValue) continue;
                await geometryRecalculationsService.UpdateSlopeGeometry(slopeGeometry, geometry);
                await activitiesService.AddLinkActivityAsync(activity.Id, slopeGeometry.Id, EntityType.SlopeGeometry);
            }
            // Inventory items are rebuilt before condition items, because a condition item on an
            // inventory item takes its line from that item.
            foreach (var inventoryItem in await inventoryItemsService.GetInventoryItemsAsync(EntityType.GeotechnicalAsset, geotechnicalAsset.Id))
            {
                await geometryRecalculationsService.UpdateItem(inventoryItem.Id, EntityType.InventoryItem, geometry);
                await activitiesService.AddLinkActivityAsync(activity.Id, inventoryItem.Id, EntityType.InventoryItem);
            }
            // The rebuilt item lines are read through a new service, as this one still holds the old items.
            InventoryItemsService newInventoryItemsService = inventoryItemsServiceFactory.Create(parameter.PackageId);
            foreach (var conditionItem in await conditionItemsService.GetConditionItemsAsync(EntityType.GeotechnicalAsset, geotechnicalAsset.Id))
            {
                // Defaults for a condition item placed directly on the asset: the asset's line,
                // with nothing added to its chainage.
                string parentGeometry = geometry;
                int chainageToAdd = 0;
                // A condition item with no asset id is treated as sitting on an inventory item,
                // whose id must then be set, because .Value throws otherwise.
                if (!conditionItem.GeotechnicalAsset.HasValue)
                {
                    var parent = await newInventoryItemsService.GetInventoryItemAsync(conditionItem.InventoryItem.Value);
                    (parentGeometry, chainageToAdd) = EditLocationViewModel.GetItemLine(parent, conversionsService);
                }
                // chainageToAdd comes from GetItemLine for items on an inventory item and stays 0
                // for items on the asset.
                await geometryRecalculationsService.UpdateItem(conditionItem.Id, EntityType.ConditionItem, parentGeometry, chainageToAdd);
                await activitiesService.AddLinkActivityAsync(activity.Id, conditionItem.Id, EntityType.ConditionItem);
            }
            // The extra service is used only by the condition item loop and is disposed right
            // after it.
            newInventoryItemsService.Dispose();
            // Inventory and condition sets are recalculated against the asset's line only.
            foreach (var inventorySet in await inventorySetsService.GetInventorySetsAsync(geotechnicalAsset.Id))
            {
                await geometryRecalculationsService.UpdateInventorySet(inventorySet.Id, geometry);
                await activitiesService.AddLinkActivityAsync(activity.Id, inventorySet.Id, EntityType.InventorySet);
            }
            foreach (var conditionSet in await conditionSetsService.GetConditionSetsAsync(geotechnicalAsset.Id))
            {
                await geometryRecalculationsService.UpdateConditionSet(conditionSet.Id, geometry);
                await activitiesService.AddLinkActivityAsync(activity.Id, conditionSet.Id, EntityType.ConditionSet);
            }
        }

        /// <summary>
        /// Asks before discarding the edits; the dialog's negative button reads "Cancel".
        /// </summary>
        private void OnCancelForm(CancelFormMessage msg)
        {
            _confirmationInteraction.Raise(new ConfirmationMessage
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    // Declining leaves the page and its subscriptions as they were. Accepting
                    // writes nothing, so the in-memory edits are dropped when the page closes.
                    if (!ok) return;
                    DisposeMessageTokens();
                    _persistenceService.CloseMapLayersConnection();
                    await _navigationService.Close(this);
                }
            });
        }

        /// <summary>
        /// Hands the in-memory asset and its two locations to the activity selection, which saves
        /// them as OnOkClicked does.
        /// </summary>
        private async Task OpenSelectActivity()
        {
            // Subscriptions and the map connection are released first, as in OnOkClicked, because
            // the page is left either way.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(SelectActivityParameter());
        }

        /// <summary>
        /// Carries the asset and location instances this page edited, together with the entity type
        /// and ActionType.EditLocations.
        /// </summary>
        private SelectActivityNavParam SelectActivityParameter()
        {
            return new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _geotechnicalAsset,
                StartLocation = _startLocation,
                EndLocation = _endLocation,
                EntityType = EntityType.GeotechnicalAsset,
                ActionType = ActionType.EditLocations
            };
        }

        /// <summary>
        /// Disposes all seven message subscriptions; it is called on each path that leaves the
        /// page.
        /// </summary>
        private void DisposeMessageTokens()
        {
            _displayGraphicsMessageToken.Dispose();
            _snapMessageToken.Dispose();
            _linkLocationsMessageToken.Dispose();
            _previousPageMessageToken.Dispose();
            _nextPageMessageToken.Dispose();
            _saveMessageToken.Dispose();
            _cancelFormMessageToken.Dispose();
        }
    }
}
