/*
 * An MvvmCross wizard that adds an end location to an existing inventory or condition item.
 * Prepare wraps the navigation parameter, and Initialize must run next: it opens package-scoped
 * services, loads the parent item and its asset, and builds child form view models that share one
 * LocationExtended and one NewObjectGraphics. ViewAppearing then builds the map, which the page
 * logic needs before any page change. The child forms drive the wizard through messenger messages
 * for snap, page, save and cancel. A save either applies a confirmed default activity and stores
 * everything through the static Save, or hands the unsaved objects to the activity selection,
 * which stores them the same way.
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
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Locations.NewLocation;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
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
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingLocation;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.App.ViewModels.Shared.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Locations.NewLocation
{
    /// <summary>
    /// Adds an end location to an inventory or condition item that has only a start, turning it
    /// into a linear extent. Pages: end location (0), end IAM-IS (1, on the network only), then
    /// the end slope geometry form, whose Save stores the location against an activity and
    /// rebuilds the item's line from its start and new end.
    /// </summary>
    public class NewLocationViewModel : MvxViewModel<NewLocationNavParam>
    {
        /// <summary>
        /// Factories, not services: each one is turned into a service bound to the package id in
        /// Initialize, because the package is only known once Prepare has run.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly ISnapsServiceFactory _snapsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
        private readonly IConversionsService _conversionsService;
        private readonly IGeolocatorService _geolocatorService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// One token per subscription made in the constructor; disposing a token ends that
        /// subscription, so later messages of that type no longer reach this view model.
        /// </summary>
        private readonly MvxSubscriptionToken _displayGraphicsMessageToken;
        private readonly MvxSubscriptionToken _snapMessageToken;
        private readonly MvxSubscriptionToken _previousPageMessageToken;
        private readonly MvxSubscriptionToken _nextPageMessageToken;
        private readonly MvxSubscriptionToken _saveMessageToken;
        private readonly MvxSubscriptionToken _cancelFormMessageToken;

        /// <summary>
        /// Created in Initialize for the current package and disposed in ViewDisappeared; they are
        /// null before Initialize has run.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private SnapsService _snapsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        private PackagePersistenceService _persistenceService;

        // the item that gets the end location, the asset it lies on, and the line it is measured along
        private InventoryItem _inventoryItem;
        private ConditionItem _conditionItem;
        private GeotechnicalAssetExtended _geotechnicalAsset;
        private string _parentGeometry;
        /// <summary>
        /// Stays 0 unless LoadParent measures a condition item along its inventory item's line,
        /// where GetItemLine supplies it; it reaches both the location form and the static Save.
        /// </summary>
        private int _chainageToAdd;

        /// <summary>
        /// Created empty in Initialize and filled by the slope geometry form; OnSave completes its
        /// asset, type, status, location and chainage only when an end slope geometry was asked
        /// for.
        /// </summary>
        private SlopeGeometryExtended _endSlopeGeometry;
        /// <summary>
        /// Stays null unless OnSave creates it, so SelectActivityParameter passes null when no end
        /// slope geometry is wanted.
        /// </summary>
        private LocationExtended _endSlopeLocation;
        /// <summary>
        /// The same instance goes to the location and IAM-IS forms and to every
        /// DisplayGraphicsEvent, so the view draws whatever those forms have put into it;
        /// LoadParent sets its parent type and parent geometry.
        /// </summary>
        private readonly NewObjectGraphics _newGraphics;

        /// <summary>
        /// The view handles these interactions and shows the dialogs; each message's callback
        /// carries the user's answer back here.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        /// <summary>
        /// Set in Prepare. The slope geometry form receives the same object, which is how its
        /// checkbox reaches OnSave and SelectActivityParameter.
        /// </summary>
        public NewLocationNavParamViewModel ParametersViewModel { get; protected set; }

        private SimplePoint _currentPoint;
        public SimplePoint CurrentPoint
        {
            get => _currentPoint;
            private set => SetProperty(ref _currentPoint, value);
        }

        /// <summary>
        /// The view handles these events, since zooming, centring on GPS and drawing graphics act
        /// on the map control itself.
        /// </summary>
        public delegate void ZoomInAction();
        public event ZoomInAction ZoomInEvent;
        public delegate void ZoomOutAction();
        public event ZoomOutAction ZoomOutEvent;
        public delegate void DisplayGpsAction();
        public event DisplayGpsAction DisplayGpsEvent;
        public delegate void DisplayGraphicsAction(NewObjectGraphics graphics, EntityType entityType);
        public event DisplayGraphicsAction DisplayGraphicsEvent;

        public IMvxCommand ZoomInCommand { get; private set; }
        public IMvxCommand ZoomOutCommand { get; private set; }
        public IMvxAsyncCommand LegendToggleCommand { get; private set; }
        public IMvxAsyncCommand GetLocationCommand { get; private set; }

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

        private LocationExtended _location;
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

        private SlopeGeometryFormViewModel _slopeGeometryFormViewModel;
        public SlopeGeometryFormViewModel SlopeGeometryFormViewModel
        {
            get => _slopeGeometryFormViewModel;
            private set => SetProperty(ref _slopeGeometryFormViewModel, value);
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
        /// The wizard page. Page moves come only through OnNextPage and OnPreviousPage.
        /// </summary>
        private int _pageIndex;
        public int PageIndex
        {
            get => _pageIndex;
            private set
            {
                // Only a real change toggles the map layers and refreshes the Show* bindings.
                // DisplayLayers reads Map, so a page change needs ViewAppearing to have run first.
                if (SetProperty(ref _pageIndex, value))
                {
                    DisplayLayers(ShowLocation, ShowLocationIams);
                    RaisePropertyChanged(() => ShowInformationBox);
                    RaisePropertyChanged(() => ShowLocation);
                    RaisePropertyChanged(() => ShowLocationIams);
                    RaisePropertyChanged(() => ShowSlopeGeometry);
                }
            }
        }

        public bool ShowInformationBox => ShowLocation;

        public bool ShowLocation => PageIndex == 0;

        /// <summary>
        /// Pages are numbered differently on and off the network. On the network: 0 location, 1
        /// IAM-IS, 2 slope geometry. Off the network: 0 location, 1 slope geometry, with no IAM-IS
        /// page. Both properties read _geotechnicalAsset, so they need LoadParent to have finished.
        /// </summary>
        public bool ShowLocationIams => !_geotechnicalAsset.IsOffNetwork && PageIndex == 1;

        public bool ShowSlopeGeometry => PageIndex == (_geotechnicalAsset.IsOffNetwork ? 1 : 2);

        /// <summary>
        /// All collaborators are injected; the constructor subscribes to the form messages at once,
        /// so messages can arrive before Initialize has created the services.
        /// </summary>
        public NewLocationViewModel(IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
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
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _snapsServiceFactory = snapsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;
            _conversionsService = conversionsService;
            _geolocatorService = geolocatorService;
            _messenger = messenger;

            // Disposed in DisposeMessageTokens on every way out of the wizard.
            _displayGraphicsMessageToken = _messenger.Subscribe<DisplayGraphicsMessage>(OnDisplayGraphics);
            _snapMessageToken = _messenger.Subscribe<SnapMessage>(OnSnap);
            _previousPageMessageToken = _messenger.Subscribe<PreviousPageMessage>(OnPreviousPage);
            _nextPageMessageToken = _messenger.Subscribe<NextPageMessage>(OnNextPage);
            _saveMessageToken = _messenger.Subscribe<SaveMessage>(OnSave);
            _cancelFormMessageToken = _messenger.Subscribe<CancelFormMessage>(OnCancelForm);

            // Constructed once and never replaced, so the references handed to the child forms
            // stay valid for the whole wizard.
            _newGraphics = new NewObjectGraphics();

            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
            LegendToggleCommand = new MvxAsyncCommand(LegendToggle);
            GetLocationCommand = new MvxAsyncCommand(GetLocationFromGps);
        }

        /// <summary>
        /// MvvmCross calls this before Initialize, and everything in Initialize reads the parameter
        /// through ParametersViewModel.
        /// </summary>
        public override void Prepare(NewLocationNavParam parameter)
        {
            base.Prepare();
            ParametersViewModel = new NewLocationNavParamViewModel(parameter);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            NewLocationNavParam parameters = ParametersViewModel.Parameters;
            // Every service is scoped to the same package id, so all reads and writes in this
            // wizard go to one package.
            _activitiesService = _activitiesServiceFactory.Create(parameters.PackageId);
            _assetsService = _assetsServiceFactory.Create(parameters.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(parameters.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(parameters.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(parameters.PackageId);
            _locationsService = _locationsServiceFactory.Create(parameters.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(parameters.PackageId);
            _snapsService = _snapsServiceFactory.Create(parameters.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(parameters.PackageId);
            _persistenceService = _packagePersistenceServiceFactory.Create(parameters.PackageId);

            // Must run before the forms are built: it supplies the asset, the parent line and the
            // chainage offset that the location form is given.
            await LoadParent();
            string subtitle = $"Add an end location to {parameters.ParentType} ID {parameters.ParentVisibleId}";

            // The end is snapped onto the parent line, which gives its chainage.
            Location = new LocationExtended();
            // The location view model wraps the shared Location, so the coordinates and chainage
            // the forms write land on the object OnSave stores. Each form gets the current page
            // index by value and then keeps its own copy in step through OnNextPage and
            // OnPreviousPage.
            LocationViewModel = new LocationViewModel(_location) { Type = LocationTypes.END };
            LocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger, _locationViewModel,
                parameters.ParentType, _newGraphics, _pageIndex, "End location", subtitle,
                _parentGeometry, _chainageToAdd, true, _geotechnicalAsset.IsOffNetwork);
            // Not initialised here; OnSnap initialises it after the end has been snapped on the
            // location page, because its content depends on the snapped position.
            LocationIamsViewModel = new LocationIamsViewModel(_location, _messenger, _snapsService, _newGraphics, _pageIndex,
                "End location IAM-IS", subtitle) { Type = LocationTypes.END };
            await _locationFormViewModel.Initialize();

            // Its "Create end slope geometry" box sets ParametersViewModel.CreateSlopeGeometry.
            _endSlopeGeometry = new SlopeGeometryExtended();
            SlopeGeometryFormViewModel = new SlopeGeometryFormViewModel(_messenger, _picklistsService, _endSlopeGeometry,
                parameters.ParentType, SlopeGeometryTypes.END, "End slope geometry", subtitle, null, null, ParametersViewModel, true);
            await _slopeGeometryFormViewModel.Initialize();
        }

        /// <summary>
        /// Runs after Initialize, since it reads the loaded asset and the persistence service. It
        /// opens on the asset's extent: the extent is built as a polyline and converted to an
        /// ArcGIS geometry through its JSON form.
        /// </summary>
        public override async void ViewAppearing()
        {
            PopupViewModel = new PopupViewModel(_navigationService, ParametersViewModel.Parameters.PackageId);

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

            // The legend receives the operational layer collection before the package and
            // geotechnical layers are added to it.
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);

            Map = _persistenceService.GetAerialPhotographyLayer(Map);
            Map = await _persistenceService.GetMapLayers(Map);
            // If generating the feature collection layers fails, the map opens without the
            // Geotechnical group. DisplayPopup then finds no group layer and shows popups for the
            // other layers only.
            try
            {
                await _persistenceService.GenerateFeatureCollectionLayers();
                // The group holds only the layer for the parent's kind. DisplayPopup looks that
                // layer up by the names "Inventory items" and "Condition items", so those names
                // must match the layers the persistence service creates.
                Map.OperationalLayers.Add(new GroupLayer
                {
                    Layers = { _inventoryItem != null ? _persistenceService.InventoryItemsFeatureCollectionLayer : _persistenceService.ConditionItemsFeatureCollectionLayer },
                    Id = "Geotechnical",
                    Name = "Geotechnical"
                });
            }
            catch (Exception)
            {
                // ignored
            }

            base.ViewAppearing();
            // Draws the parent line and any existing new-object graphics once the map view is up.
            DisplayGraphicsEvent?.Invoke(_newGraphics, ParametersViewModel.Parameters.ParentType);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hiding the system back button leaves the wizard only through Cancel or Save. Those
            // paths release the subscriptions and close the map layers connection.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// Releases the package services when the view goes away, including when it navigates on to
        /// the activity selection or the item's contents. Only the objects in the navigation
        /// parameter move on, not these services.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _slopeGeometriesService.Dispose();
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
        /// Flips legend visibility; it is bound through LegendViewModel.ShowLegend.
        /// </summary>
        public async Task LegendToggle()
        {
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
            await RaisePropertyChanged(nameof(LegendViewModel.ShowLegend));
        }

        /// <summary>
        /// Puts the device position in CurrentPoint for the view to show; unlike
        /// OnGetLocationFromGpsClicked, it does not change the location being entered. Any
        /// exception from the geolocator, such as missing permission or no fix, becomes an
        /// information dialog whose callback does nothing.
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
        /// Every top-level FeatureLayer is queried at the tapped point. The Geotechnical group is
        /// not a FeatureLayer, so its feature collection layer is queried separately, with the
        /// parent type and picklists to label the attributes.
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
            // Only runs when the lookup yields a GroupLayer, so a map without the geotechnical
            // group simply skips this step.
            if (Map.OperationalLayers["Geotechnical"] is GroupLayer geotechnicalLayer)
            {
                string layerName = _inventoryItem != null ? "Inventory items" : "Condition items";
                await PopupViewModel.DisplayPopup(pickedPoint, geotechnicalLayer.Layers[layerName] as FeatureCollectionLayer,
                    ParametersViewModel.Parameters.ParentType, _picklistsService);
            }
        }

        /// <summary>
        /// A map tap fills the end coordinates only on the location page; on later pages it just
        /// redraws. Coordinates are rounded to 5 places with the decimal default of rounding half
        /// to even, so 451234.123455 becomes 451234.12346 and 1.234565 becomes 1.23456. A null
        /// point clears both coordinates.
        /// </summary>
        public void OnPickedPointChange(SimplePointGeometry pickedPoint)
        {
            if (ShowLocation)
            {
                LocationViewModel.GpsEasting = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.x, 5);
                LocationViewModel.GpsNorthing = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.y, 5);
            }
            DisplayGraphicsEvent?.Invoke(_newGraphics, ParametersViewModel.Parameters.ParentType);
        }

        /// <summary>
        /// Writes the device position into the location's easting and northing, rounded to 5 places
        /// like a map tap, and redraws. A null position clears both, and a geolocator exception is
        /// shown as an information dialog.
        /// </summary>
        public async void OnGetLocationFromGpsClicked()
        {
            try
            {
                SimplePoint location = await _geolocatorService.GetCurrentPosition();
                LocationViewModel.GpsEasting = location == null ? (decimal?)null : Math.Round((decimal)location.GpsEasting, 5);
                LocationViewModel.GpsNorthing = location == null ? (decimal?)null : Math.Round((decimal)location.GpsNorthing, 5);
                DisplayGraphicsEvent?.Invoke(_newGraphics, ParametersViewModel.Parameters.ParentType);
            }
            catch (Exception e)
            {
                _informationInteraction.Raise(new InformationMessage { Message = e.Message, Callback = () => { } });
            }
        }

        /// <summary>
        /// Clearing the coordinates also turns snapping off. The change is raised on the form by
        /// hand so its binding refreshes.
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
        /// An inventory item lies along its asset. A condition item lies along its asset, or along
        /// its inventory item's line run from the lower chainage, as EditConditionItemLocationsViewModel
        /// measures it.
        /// </summary>
        private async Task LoadParent()
        {
            NewLocationNavParam parameters = ParametersViewModel.Parameters;
            Guid assetId;
            if (parameters.ParentType == EntityType.InventoryItem)
            {
                _inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(parameters.ParentId);
                // An inventory item must reference an asset here; .Value throws
                // InvalidOperationException on an empty Guid?.
                assetId = _inventoryItem.GeotechnicalAsset.Value;
            }
            else
            {
                _conditionItem = await _conditionItemsService.GetConditionItemAsync(parameters.ParentId);
                if (!_conditionItem.GeotechnicalAsset.HasValue)
                {
                    // A condition item without its own asset is taken to belong to an inventory
                    // item, and that item supplies the asset.
                    InventoryItem parent = await _inventoryItemsService.GetInventoryItemAsync(_conditionItem.InventoryItem.Value);
                    (_parentGeometry, _chainageToAdd) = EditLocationViewModel.GetItemLine(parent, _conversionsService);
                    _newGraphics.parentType = EntityType.InventoryItem;
                    _newGraphics.parentGeometry = parent.Offset;
                    assetId = parent.GeotechnicalAsset.Value;
                }
                else
                {
                    assetId = _conditionItem.GeotechnicalAsset.Value;
                }
            }

            _geotechnicalAsset = await _assetsService.GetAssetAsync(assetId);
            // Still null only when no inventory item line was found above, so the asset's geometry
            // becomes the line and the asset the drawn parent.
            if (_parentGeometry == null)
            {
                _parentGeometry = _geotechnicalAsset.Geometry;
                _newGraphics.parentType = EntityType.GeotechnicalAsset;
                _newGraphics.parentGeometry = _geotechnicalAsset.Offset;
            }
        }

        /// <summary>
        /// Lets the child forms ask for a redraw without holding a reference to this view model.
        /// </summary>
        private void OnDisplayGraphics(DisplayGraphicsMessage msg)
        {
            DisplayGraphicsEvent?.Invoke(_newGraphics, ParametersViewModel.Parameters.ParentType);
        }

        /// <summary>
        /// Layers are matched by display name. On the network, going from page 0 to 1 hides "Road
        /// links" and shows "Maintenance sections", and page 2 hides both. Off the network, the
        /// IAM-IS flag is always false, so "Maintenance sections" stays hidden.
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
        /// After a snap on the location page of an on-network asset, the IAM-IS view model is
        /// initialised from the snapped position so page 1 is ready. Off the network there is no
        /// IAM-IS page to prepare.
        /// </summary>
        private async void OnSnap(SnapMessage msg)
        {
            if (!_geotechnicalAsset.IsOffNetwork && PageIndex == 0) await _locationIamsViewModel.Initialize();
            DisplayGraphicsEvent?.Invoke(_newGraphics, ParametersViewModel.Parameters.ParentType);
        }

        private void OnPreviousPage(PreviousPageMessage msg)
        {
            // Page 0 is the floor. Otherwise this view model and both child forms step back
            // together, so their page indices never drift apart.
            if (PageIndex == 0) return;
            PageIndex--;
            _locationFormViewModel.PageIndex--;
            _locationIamsViewModel.PageIndex--;
        }

        private void OnNextPage(NextPageMessage msg)
        {
            // Moves this view model and both child forms forward together, which keeps the Show*
            // properties and the forms' own page logic on the same page.
            PageIndex++;
            _locationFormViewModel.PageIndex++;
            _locationIamsViewModel.PageIndex++;
        }

        /// <summary>
        /// The slope geometry form's Save. The item takes the new end; an inventory item also its
        /// length (a condition item's is set when its line is rebuilt). An end slope geometry, if
        /// asked for, gets a location of its own copied from the end, as new items do.
        /// </summary>
        private async void OnSave(SaveMessage msg)
        {
            NewLocationNavParam parameters = ParametersViewModel.Parameters;
            if (_inventoryItem != null)
            {
                // The item now points at the new location's id, though the location itself is only
                // stored later by Save.
                _inventoryItem.EndLocation = _location.Id;
                // The length is the distance between the two chainages, whichever way it runs:
                // start 120 and end 85 give 35. If either chainage is null the difference is null
                // and the length becomes 0.
                _inventoryItem.ItemLength = Math.Abs((_location.Chainage - _inventoryItem.StartChainage) ?? 0);
            }
            else
            {
                _conditionItem.EndLocation = _location.Id;
            }

            if (parameters.CreateSlopeGeometry)
            {
                // The slope geometry gets its own location record, a copy of the end under a new
                // id and marked local, so the two records are stored separately.
                _endSlopeLocation = new LocationExtended(_location) { Id = Guid.NewGuid(), IsLocal = true };
                _endSlopeGeometry.GeotechnicalAsset = _geotechnicalAsset.Id;
                // Type and status are stored as picklist ids: the END slope geometry type, and
                // Preliminary as the status.
                _endSlopeGeometry.Type = (await _picklistsService.GetPicklistAsync(SlopeGeometryTypes.END)).Id;
                _endSlopeGeometry.Status = (await _picklistsService.GetPicklistAsync(Statuses.Preliminary.ToString())).Id;
                _endSlopeGeometry.Location = _endSlopeLocation.Id;
                _endSlopeGeometry.Chainage = _location.Chainage;
            }

            // If the parent has a default activity, the user confirms it. Yes saves against it
            // straight away; no, like the case with no default, opens the activity selection.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(parameters.ParentId, parameters.ParentType);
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
        /// Stores the change against the confirmed default activity, building the same parameter
        /// object that the activity selection would receive.
        /// </summary>
        private async Task OnOkClicked(Activity activity)
        {
            NewLocationNavParam parameters = ParametersViewModel.Parameters;
            await Save(activity, SelectActivityParameter(), parameters.ParentId, _chainageToAdd, _activitiesService, _locationsService,
                _inventoryItemsService, _conditionItemsService, _slopeGeometriesService, _geometryRecalculationsService);

            // Subscriptions and the map connection are released before leaving, so the next
            // screen's messages no longer reach this view model.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            // Returns to the contents page of whichever kind of item was edited.
            if (_inventoryItem != null)
                await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(
                    new InventoryItemContentsNavParam { PackageId = parameters.PackageId, InventoryItemId = parameters.ParentId });
            else
                await _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(
                    new ConditionItemContentsNavParam { PackageId = parameters.PackageId, ConditionItemId = parameters.ParentId });
        }

        /// <summary>
        /// The end is stored, the item saved with it, and its line and chainages rebuilt from its
        /// start and end along the parent (GeometryRecalculationsService.UpdateItem); then its set
        /// is recalculated. Also SelectActivityViewModel's save on a pick.
        /// </summary>
        internal static async Task Save(Activity activity, SelectActivityNavParam parameter, Guid parentId, int chainageToAdd,
            ActivitiesService activitiesService, LocationsService locationsService, InventoryItemsService inventoryItemsService,
            ConditionItemsService conditionItemsService, SlopeGeometriesService slopeGeometriesService,
            GeometryRecalculationsService geometryRecalculationsService)
        {
            InventoryItem inventoryItem = parameter.InventoryItem;
            await locationsService.AddLocationAsync(parameter.EndLocation);
            if (inventoryItem != null)
                await inventoryItemsService.UpdateInventoryItemAsync(inventoryItem);
            else
                await conditionItemsService.UpdateConditionItemAsync(parameter.ConditionItem);
            // Rebuilds the item's line and chainages along the parent geometry passed in, using
            // the same chainage offset the location form was given.
            await geometryRecalculationsService.UpdateItem(parentId, parameter.EntityType, parameter.ParentGeometry, chainageToAdd);
            await activitiesService.AddLinkActivityAsync(activity.Id, parentId, parameter.EntityType);

            // The slope geometry's location is stored first, since the geometry refers to it by
            // id.
            if (parameter.CreateEndSlopeGeometry)
            {
                await locationsService.AddLocationAsync(parameter.EndSlopeLocation);
                await slopeGeometriesService.AddSlopeGeometryAsync(parameter.EndSlopeGeometry);
                await activitiesService.AddLinkActivityAsync(activity.Id, parameter.EndSlopeGeometry.Id, EntityType.SlopeGeometry);
            }

            // An item outside any set skips this step. A set is recalculated against the asset's
            // geometry, not the item's parent line, and is then linked to the same activity.
            Guid? setId = inventoryItem != null ? inventoryItem.InventorySet : parameter.ConditionItem.ConditionSet;
            if (setId.HasValue)
            {
                if (inventoryItem != null)
                    await geometryRecalculationsService.UpdateInventorySet(setId.Value, parameter.GeotechnicalAsset.Geometry);
                else
                    await geometryRecalculationsService.UpdateConditionSet(setId.Value, parameter.GeotechnicalAsset.Geometry);
                await activitiesService.AddLinkActivityAsync(activity.Id, setId.Value,
                    inventoryItem != null ? EntityType.InventorySet : EntityType.ConditionSet);
            }
        }

        /// <summary>
        /// Nothing is stored yet: the item, its new end and the optional end slope geometry go on
        /// to the activity selection, which saves them as OnOkClicked does.
        /// </summary>
        private async Task OpenSelectActivity()
        {
            // The subscriptions are released before leaving, so messages published while the
            // selection screen is up do not reach this view model.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(SelectActivityParameter());
        }

        /// <summary>
        /// Carries everything still unsaved: the item with its new end id, the end location, the
        /// asset and the parent line. The end slope geometry is passed only when it was asked for,
        /// and its location is null unless OnSave created one.
        /// </summary>
        private SelectActivityNavParam SelectActivityParameter()
        {
            NewLocationNavParam parameters = ParametersViewModel.Parameters;
            return new SelectActivityNavParam
            {
                PackageId = parameters.PackageId,
                GeotechnicalAsset = _geotechnicalAsset,
                InventoryItem = _inventoryItem,
                ConditionItem = _conditionItem,
                EndLocation = _location,
                LocationType = LocationTypes.END,
                ParentGeometry = _parentGeometry,
                CreateEndSlopeGeometry = parameters.CreateSlopeGeometry,
                EndSlopeGeometry = parameters.CreateSlopeGeometry ? _endSlopeGeometry : null,
                EndSlopeLocation = _endSlopeLocation,
                EntityType = parameters.ParentType,
                ActionType = ActionType.CreateLocation
            };
        }

        /// <summary>
        /// Cancel asks before discarding anything; refusing leaves the wizard as it is, and nothing
        /// has been stored at that point.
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
                    // The tokens and the map connection are released before the view model closes,
                    // as on the save paths.
                    await _navigationService.Close(this);
                }
            });
        }

        /// <summary>
        /// Called on every way out: after a direct save, before opening the activity selection, and
        /// on a confirmed cancel.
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
