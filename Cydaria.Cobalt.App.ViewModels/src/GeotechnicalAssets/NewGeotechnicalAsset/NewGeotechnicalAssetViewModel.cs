/*
 * Runs a paged map wizard that places a new geotechnical asset. Child forms report their Next,
 * Previous, Snap, Save and Cancel through the messenger. This class then steps its own PageIndex
 * and the separate counter of each location and IAM-IS form, and swaps the shared Location
 * properties between the start and end instances. Prepare must run before Initialize, which reads
 * the package id from the parameter, and the page steps touch Map layers that ViewAppearing
 * builds. On Save the located values are copied onto the asset and parameter, every subscription
 * is disposed, and control passes to the details screen.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.NewGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.OffNetworkReasons;
using Cydaria.Cobalt.App.Services.Offsets;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.LinkLocations;
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.App.ViewModels.Shared.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.NewGeotechnicalAsset
{
    /// <summary>
    /// Map wizard that locates a new geotechnical asset, as NewInventoryItemViewModel locates an
    /// item, then hands the filled parameters on to NewGeotechincalAssetDetailsViewModel. Pages on
    /// the network: initial details (0), start location (1), start IAM-IS (2), start slope
    /// geometry (3), end location (4), end IAM-IS (5), link locations (6). Off the network the
    /// IAM-IS pages are skipped: details, start location, start slope geometry, end location, link.
    /// These numbers are the ones the location, IAM-IS and link forms test.
    /// </summary>
    public class NewGeotechnicalAssetViewModel : MvxViewModel<NewGeotechnicalAssetDetailsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Used only in Initialize to build services for the parameter's package; the resulting
        /// instances live in the non-readonly fields further down.
        /// </summary>
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IOffNetworkReasonsServiceFactory _offNetworkReasonsServiceFactory;
        private readonly ISnapsServiceFactory _snapsServiceFactory;
        private readonly IOffsetsServiceFactory _offsetsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
        private readonly IPackagesService _packagesService;
        private readonly IGeometriesService _geometriesService;
        private readonly IGeolocatorService _geolocatorService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// The fields keep the tokens for the view model's lifetime, which the MvvmCross messenger
        /// needs to keep each subscription alive; DisposeMessageTokens disposes all seven.
        /// </summary>
        private readonly MvxSubscriptionToken _displayGraphicsMessageToken;
        private readonly MvxSubscriptionToken _snapMessageToken;
        private readonly MvxSubscriptionToken _linkLocationsMessageToken;
        private readonly MvxSubscriptionToken _previousPageMessageToken;
        private readonly MvxSubscriptionToken _nextPageMessageToken;
        private readonly MvxSubscriptionToken _saveMessageToken;
        private readonly MvxSubscriptionToken _cancelFormMessageToken;

        /// <summary>
        /// Created in Initialize for the package in the parameter, so they are null until
        /// Initialize has run.
        /// </summary>
        private PicklistsService _picklistsService;
        private OffNetworkReasonsService _offNetworkReasonsService;
        private SnapsService _snapsService;
        private OffsetsService _offsetsService;
        private PackagePersistenceService _persistenceService;

        /// <summary>
        /// Set in Prepare; OnSave writes the start and end locations and the start slope geometry
        /// onto it before passing it to the details screen.
        /// </summary>
        private NewGeotechnicalAssetDetailsNavParam _parameter;
        /// <summary>
        /// Taken from the parameter; its IsOffNetwork flag, set on page 0, decides the whole page
        /// numbering below.
        /// </summary>
        private GeotechnicalAssetExtended _geotechnicalAsset;
        /// <summary>
        /// Filled by the slope geometry form; OnSave adds its type, location and chainage.
        /// </summary>
        private SlopeGeometryExtended _startSlopeGeometry;

        /// <summary>
        /// Each location object is shared by its LocationViewModel, its IAM-IS form and the link
        /// form, so values entered on one page are what the later pages and OnSave read.
        /// </summary>
        private LocationExtended _startLocation;
        private LocationExtended _endLocation;
        /// <summary>
        /// Start and end instances kept side by side; the PageIndex setter copies one set into the
        /// public properties the view binds to.
        /// </summary>
        private LocationViewModel _startLocationViewModel;
        private LocationViewModel _endLocationViewModel;
        private LocationFormViewModel _startLocationFormViewModel;
        private LocationFormViewModel _endLocationFormViewModel;
        private LocationIamsViewModel _startLocationIamsFormViewModel;
        private LocationIamsViewModel _endLocationIamsFormViewModel;

        /// <summary>
        /// One graphics object is passed to every location, IAM-IS and link form and handed to the
        /// view on each DisplayGraphicsEvent, so a redraw shows what all the forms have drawn.
        /// </summary>
        private readonly NewObjectGraphics _newGraphics;
        /// <summary>
        /// Passed to every child form so they all show the same subtitle.
        /// </summary>
        private string _subtitle;

        /// <summary>
        /// Raised by OnCancelForm; the view answers through the callback in the message.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        /// <summary>
        /// Shows GPS errors from GetLocationFromGps and OnGetLocationFromGpsClicked.
        /// </summary>
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        /// <summary>
        /// Set by GetLocationFromGps just before DisplayGpsEvent, so the view reads it when
        /// handling that event.
        /// </summary>
        private SimplePoint _currentPoint;
        public SimplePoint CurrentPoint
        {
            get => _currentPoint;
            private set => SetProperty(ref _currentPoint, value);
        }

        /// <summary>
        /// The map work is left to the view through these events; each is raised with a
        /// null-conditional call, so with no handler attached nothing happens.
        /// </summary>
        public delegate void ZoomInAction();
        public event ZoomInAction ZoomInEvent;
        public delegate void ZoomOutAction();
        public event ZoomOutAction ZoomOutEvent;
        public delegate void DisplayGpsAction();
        public event DisplayGpsAction DisplayGpsEvent;
        public delegate void DisplayGraphicsAction(NewObjectGraphics graphics);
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

        private NewGeotechnicalAssetInitialDetailsFormViewModel _newGeotechnicalAssetInitialDetailsFormViewModel;
        public NewGeotechnicalAssetInitialDetailsFormViewModel NewGeotechnicalAssetInitialDetailsFormViewModel
        {
            get => _newGeotechnicalAssetInitialDetailsFormViewModel;
            private set => SetProperty(ref _newGeotechnicalAssetInitialDetailsFormViewModel, value);
        }

        /// <summary>
        /// Location and the three form properties below hold whichever of the start or end
        /// instances the current page uses.
        /// </summary>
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

        private LinkLocationsFormViewModel _linkLocationsFormViewModel;
        public LinkLocationsFormViewModel LinkLocationsFormViewModel
        {
            get => _linkLocationsFormViewModel;
            private set => SetProperty(ref _linkLocationsFormViewModel, value);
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
        /// Read from the asset on every call, so the page tests follow the choice made on page 0.
        /// </summary>
        private bool IsOffNetwork => _geotechnicalAsset.IsOffNetwork;

        private int _pageIndex;
        /// <summary>
        /// Setting the page swaps the shared Location, LocationViewModel, LocationFormViewModel and
        /// LocationIamsViewModel to the start or end instance and toggles the map layers: location
        /// pages show the road links, IAM-IS pages the maintenance sections, other pages neither.
        /// </summary>
        public int PageIndex
        {
            get => _pageIndex;
            private set
            {
                // SetProperty returns false when the value does not change, so nothing is swapped
                // or raised then.
                if (SetProperty(ref _pageIndex, value))
                {
                    // Pages before the end location page count as start. On the network pages 1 to
                    // 3 are start and 4 and 5 are end; off the network pages 1 and 2 are start and
                    // 3 is end.
                    bool isStart = value < (IsOffNetwork ? 3 : 4);
                    // _pageIndex is already updated, so ShowLocation and ShowLocationIams test the
                    // new page.
                    if (ShowLocation)
                    {
                        Location = isStart ? _startLocation : _endLocation;
                        LocationViewModel = isStart ? _startLocationViewModel : _endLocationViewModel;
                        LocationFormViewModel = isStart ? _startLocationFormViewModel : _endLocationFormViewModel;
                        DisplayLayers(true, false);
                    }
                    else if (ShowLocationIams)
                    {
                        Location = isStart ? _startLocation : _endLocation;
                        LocationIamsViewModel = isStart ? _startLocationIamsFormViewModel : _endLocationIamsFormViewModel;
                        DisplayLayers(false, true);
                    }
                    else if (value != 0)
                    {
                        DisplayLayers(false, false);
                    }

                    // All the Show flags derive from PageIndex, so each is raised by hand for the
                    // view to re-evaluate.
                    RaisePropertyChanged(() => ShowInformationBox);
                    RaisePropertyChanged(() => ShowDetails);
                    RaisePropertyChanged(() => ShowLocation);
                    RaisePropertyChanged(() => ShowLocationIams);
                    RaisePropertyChanged(() => ShowSlopeGeometry);
                    RaisePropertyChanged(() => ShowLinkLocations);
                }
            }
        }

        /// <summary>
        /// The information box shows on exactly the same pages as the location form.
        /// </summary>
        public bool ShowInformationBox => ShowLocation;

        public bool ShowDetails => PageIndex == 0;

        /// <summary>
        /// Page 1 is the start location; the end location is page 4 on the network or page 3 off
        /// it.
        /// </summary>
        public bool ShowLocation => PageIndex == 1 || PageIndex == (IsOffNetwork ? 3 : 4);

        /// <summary>
        /// Off the network there is no IAM-IS page, so this is false on every page.
        /// </summary>
        public bool ShowLocationIams => !IsOffNetwork && (PageIndex == 2 || PageIndex == 5);

        /// <summary>
        /// Page 3 on the network, page 2 off it.
        /// </summary>
        public bool ShowSlopeGeometry => PageIndex == (IsOffNetwork ? 2 : 3);

        /// <summary>
        /// The last page: 6 on the network, 4 off it.
        /// </summary>
        public bool ShowLinkLocations => PageIndex == (IsOffNetwork ? 4 : 6);

        public NewGeotechnicalAssetViewModel(IMvxNavigationService navigationService,
            IPicklistsServiceFactory picklistsServiceFactory,
            IOffNetworkReasonsServiceFactory offNetworkReasonsServiceFactory,
            ISnapsServiceFactory snapsServiceFactory,
            IOffsetsServiceFactory offsetsServiceFactory,
            IPackagePersistenceServiceFactory packagePersistenceServiceFactory,
            IPackagesService packagesService,
            IGeometriesService geometriesService, IGeolocatorService geolocatorService, IMvxMessenger messenger)
        {
            // Nothing here depends on the package; the package-specific services wait for
            // Initialize.
            _navigationService = navigationService;
            _picklistsServiceFactory = picklistsServiceFactory;
            _offNetworkReasonsServiceFactory = offNetworkReasonsServiceFactory;
            _snapsServiceFactory = snapsServiceFactory;
            _offsetsServiceFactory = offsetsServiceFactory;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;
            _packagesService = packagesService;
            _geometriesService = geometriesService;
            _geolocatorService = geolocatorService;
            _messenger = messenger;

            // Disposed in DisposeMessageTokens before leaving through save or cancel, so this
            // instance stops reacting to the messages of later forms.
            _displayGraphicsMessageToken = _messenger.Subscribe<DisplayGraphicsMessage>(OnDisplayGraphics);
            _snapMessageToken = _messenger.Subscribe<SnapMessage>(OnSnap);
            _linkLocationsMessageToken = _messenger.Subscribe<LinkLocationsMessage>(OnLinkLocations);
            _previousPageMessageToken = _messenger.Subscribe<PreviousPageMessage>(OnPreviousPage);
            _nextPageMessageToken = _messenger.Subscribe<NextPageMessage>(OnNextPage);
            _saveMessageToken = _messenger.Subscribe<SaveMessage>(OnSave);
            _cancelFormMessageToken = _messenger.Subscribe<CancelFormMessage>(OnCancelForm);

            _newGraphics = new NewObjectGraphics();

            // The commands wrap public methods, so the view can bind to the command or call the
            // method directly.
            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
            LegendToggleCommand = new MvxAsyncCommand(LegendToggle);
            GetLocationCommand = new MvxAsyncCommand(GetLocationFromGps);
        }

        public override void Prepare(NewGeotechnicalAssetDetailsNavParam parameter)
        {
            base.Prepare();
            // Initialize reads PackageId from this field, so Prepare has to run first.
            _parameter = parameter;
            // The new asset is created with the parameter, local and Open.
            _geotechnicalAsset = parameter.GeotechnicalAsset;
            // Ties the new asset to the package the wizard works in.
            _geotechnicalAsset.Package = parameter.PackageId;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Each service is bound to the parameter's package id.
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _offNetworkReasonsService = _offNetworkReasonsServiceFactory.Create(_parameter.PackageId);
            _snapsService = _snapsServiceFactory.Create(_parameter.PackageId);
            _offsetsService = _offsetsServiceFactory.Create(_parameter.PackageId);
            _persistenceService = _packagePersistenceServiceFactory.Create(_parameter.PackageId);

            _subtitle = "Locate new geotechnical asset";

            // Page 0: asset type and off-network flag. Its Next and Cancel come back as messages.
            NewGeotechnicalAssetInitialDetailsFormViewModel = new NewGeotechnicalAssetInitialDetailsFormViewModel(_messenger,
                _picklistsService, _offNetworkReasonsService, _geotechnicalAsset);
            // Page 0 is made ready first because it is the page shown on opening.
            await _newGeotechnicalAssetInitialDetailsFormViewModel.Initialize();

            // Off-network is only known after page 0, so OnNextPage passes it on to the location
            // forms. _pageIndex is passed by value: every child keeps its own counter, stepped
            // together with this one.
            _startLocation = new LocationExtended();
            // Type marks which end of the asset this location is.
            _startLocationViewModel = new LocationViewModel(_startLocation) { Type = LocationTypes.START };
            _startLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger,
                _startLocationViewModel, EntityType.GeotechnicalAsset, _newGraphics, _pageIndex, "Start location", _subtitle);
            // The IAM-IS form takes the location itself rather than its view model, and is not
            // initialized here; OnSnap initializes it after a snap on the matching location page.
            _startLocationIamsFormViewModel = new LocationIamsViewModel(_startLocation, _messenger, _snapsService, _newGraphics, _pageIndex,
                "Start location IAM-IS", _subtitle) { Type = LocationTypes.START };
            // Only the location forms are initialized during Initialize; the IAM-IS forms wait for
            // a snap.
            await _startLocationFormViewModel.Initialize();

            // The only slope geometry the wizard collects; OnSave turns it into the "Start" entry.
            _startSlopeGeometry = new SlopeGeometryExtended();
            SlopeGeometryFormViewModel = new SlopeGeometryFormViewModel(_messenger, _picklistsService, _startSlopeGeometry,
                EntityType.GeotechnicalAsset, SlopeGeometryTypes.START, "Start slope geometry", _subtitle);
            await _slopeGeometryFormViewModel.Initialize();

            _endLocation = new LocationExtended();
            // Built the same way as the start location, with Type set to END.
            _endLocationViewModel = new LocationViewModel(_endLocation) { Type = LocationTypes.END };
            _endLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger,
                _endLocationViewModel, EntityType.GeotechnicalAsset, _newGraphics, _pageIndex, "End location", _subtitle);
            _endLocationIamsFormViewModel = new LocationIamsViewModel(_endLocation, _messenger, _snapsService, _newGraphics, _pageIndex,
                "End location IAM-IS", _subtitle) { Type = LocationTypes.END };
            await _endLocationFormViewModel.Initialize();

            // The wizard opens with the start instances in the shared properties, matching the
            // isStart rule for pages 0 and 1.
            Location = _startLocation;
            LocationViewModel = _startLocationViewModel;
            LocationFormViewModel = _startLocationFormViewModel;
            LocationIamsViewModel = _startLocationIamsFormViewModel;

            // Linking writes the asset's centre line, buffer and start and end chainages.
            LinkLocationsFormViewModel = new LinkLocationsFormViewModel(_geometriesService, _offsetsService, _picklistsService, _messenger,
                _startLocation, new LocationExtended(), _endLocation, _newGraphics, EntityType.GeotechnicalAsset,
                "Link locations", _subtitle, _geotechnicalAsset);
            // Initialized last, after the start and end locations it reads are created.
            await _linkLocationsFormViewModel.Initialize();
        }

        /// <summary>
        /// async void, as in the other map wizards. A new asset has no extent yet, so the map opens
        /// on the package extents.
        /// </summary>
        public override async void ViewAppearing()
        {
            // Created here rather than in Initialize, so it is rebuilt each time the view appears.
            PopupViewModel = new PopupViewModel(_navigationService, _parameter.PackageId);

            // The package extents are stored as a polygon string; it is turned into JSON and read
            // back as an Esri geometry for the viewpoint.
            Models.Packages.Package package = await _packagesService.GetPackageAsync(_parameter.PackageId);
            Esri.ArcGISRuntime.Geometry.Geometry extent = Esri.ArcGISRuntime.Geometry.Geometry.FromJson(
                new SimplePolygonStringGeometry(package.Extents).Polygon.ToJson());

            // The basemap comes from the persistence service; the initial viewpoint frames the
            // whole package.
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

            // Built from the operational layers of the map as it is at this point, before the
            // aerial and package layers are added on the next lines.
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);

            // Each call returns a map that is assigned back to the Map property, so property
            // change fires once per step.
            Map = _persistenceService.GetAerialPhotographyLayer(Map);
            Map = await _persistenceService.GetMapLayers(Map);
            try
            {
                // If generating the collections throws, the group layer is not added and the map
                // opens without it; the type test in DisplayPopup then skips the group.
                await _persistenceService.GenerateFeatureCollectionLayers();
                // DisplayPopup looks the group up by the "Geotechnical" id.
                Map.OperationalLayers.Add(new GroupLayer
                {
                    Layers = { _persistenceService.AssetsFeatureCollectionLayer },
                    Id = "Geotechnical",
                    Name = "Geotechnical"
                });
            }
            catch (Exception)
            {
                // ignored
            }

            // Called only after the awaited map setup, so the base step runs once the map is
            // complete.
            base.ViewAppearing();
            // Draws any graphics the forms already hold, such as locations entered before the view
            // was shown again.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system back button, so the wizard's own Previous and Cancel are the way
            // back.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            // Disposes the picklists, off-network reasons and persistence services that Initialize
            // created for this package.
            _picklistsService.Dispose();
            _offNetworkReasonsService.Dispose();
            _persistenceService.Dispose();
            base.ViewDisappeared();
        }

        // View Model functions

        public void ZoomIn()
        {
            // The view does the zoom; with no handler the command does nothing.
            ZoomInEvent?.Invoke();
        }

        public void ZoomOut()
        {
            ZoomOutEvent?.Invoke();
        }

        public async Task LegendToggle()
        {
            // Flips the legend's own flag, so pressing twice returns it to where it started.
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
            await RaisePropertyChanged(nameof(LegendViewModel.ShowLegend));
        }

        public async Task GetLocationFromGps()
        {
            try
            {
                // On success the view is told to show the GPS position; any exception, including
                // one from the geolocator, becomes an information message whose callback does
                // nothing.
                CurrentPoint = await _geolocatorService.GetCurrentPosition();
                DisplayGpsEvent?.Invoke();
            }
            catch (Exception e)
            {
                _informationInteraction.Raise(new InformationMessage { Message = e.Message, Callback = () => { } });
            }
        }

        public async Task DisplayPopup(SimplePointGeometry pickedPoint)
        {
            // Top-level FeatureLayers are queried one by one; the geotechnical group is handled
            // after the loop because its assets sit in a FeatureCollectionLayer with the asset
            // entity type and picklists.
            foreach (Layer layer in Map.OperationalLayers)
            {
                if (layer is FeatureLayer featureLayer)
                {
                    await PopupViewModel.DisplayPopup(pickedPoint, featureLayer);
                }
            }
            // The type test skips this step when no layer with that id exists, for example when
            // ViewAppearing could not add the group.
            if (Map.OperationalLayers["Geotechnical"] is GroupLayer geotechnicalLayer)
            {
                await PopupViewModel.DisplayPopup(pickedPoint, geotechnicalLayer.Layers["Assets"] as FeatureCollectionLayer,
                    EntityType.GeotechnicalAsset, _picklistsService);
            }
        }

        /// <summary>
        /// A picked point is written, rounded to 5 decimals, only on the start and end location
        /// pages. The location form redraws its own graphics from the new coordinates.
        /// </summary>
        public void OnPickedPointChange(SimplePointGeometry pickedPoint)
        {
            // On every other page a map click only redraws. Math.Round rounds a midpoint to the
            // even digit, so 531234.123456 becomes 531234.12346.
            if (ShowLocation)
            {
                // A null point clears both coordinates instead of leaving the previous ones.
                LocationViewModel.GpsEasting = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.x, 5);
                LocationViewModel.GpsNorthing = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.y, 5);
            }
            // Raised on every page, so the view always redraws after a click.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// async void, so every exception is caught inside; the result goes to whichever
        /// LocationViewModel the current page has swapped in.
        /// </summary>
        public async void OnGetLocationFromGpsClicked()
        {
            try
            {
                SimplePoint location = await _geolocatorService.GetCurrentPosition();
                // The GPS values are cast to decimal before rounding to 5 places; a null position
                // clears the coordinates.
                LocationViewModel.GpsEasting = location == null ? (decimal?)null : Math.Round((decimal)location.GpsEasting, 5);
                LocationViewModel.GpsNorthing = location == null ? (decimal?)null : Math.Round((decimal)location.GpsNorthing, 5);
                DisplayGraphicsEvent?.Invoke(_newGraphics);
            }
            catch (Exception e)
            {
                _informationInteraction.Raise(new InformationMessage { Message = e.Message, Callback = () => { } });
            }
        }

        /// <summary>
        /// Clears the coordinates of the location currently swapped in, start or end according to
        /// the page.
        /// </summary>
        public void ClearLocation()
        {
            LocationViewModel.GpsEasting = null;
            LocationViewModel.GpsNorthing = null;
            // Snapping needs coordinates, so clearing them also turns snapping off.
            LocationFormViewModel.CanSnap = false;
            // Raised explicitly so bindings on CanSnap pick up the change.
            LocationFormViewModel.RaisePropertyChanged(nameof(LocationFormViewModel.CanSnap));
        }

        // private event handlers

        private void OnDisplayGraphics(DisplayGraphicsMessage msg)
        {
            // Any child form can ask for a redraw with this message.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Only top-level layers are matched, by Name; layers with other names keep their
        /// visibility.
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
        /// After a snap on a location page, the IAM-IS form of that location is filled from the
        /// snapped position. Off the network nothing is snapped.
        /// </summary>
        private async void OnSnap(SnapMessage msg)
        {
            // Page 1 is the start location page and 4 the end location page on the network; at
            // most one of the two tests matches.
            if (!IsOffNetwork && PageIndex == 1) await _startLocationIamsFormViewModel.Initialize();
            if (!IsOffNetwork && PageIndex == 4) await _endLocationIamsFormViewModel.Initialize();
            // Redraws after the snap whether or not an IAM-IS form was refreshed.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        private void OnLinkLocations(LinkLocationsMessage msg)
        {
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        private void OnPreviousPage(PreviousPageMessage msg)
        {
            // Page 0 is the first page, so Previous there does nothing.
            if (PageIndex == 0) return;
            // Goes through the setter, so the start or end instances and the layers are swapped
            // for the new page.
            PageIndex--;
            // Each child started at 0, the value passed in Initialize, and is stepped with this
            // one; going back from page 4 on the network leaves all five counters at 3.
            _startLocationFormViewModel.PageIndex--;
            _startLocationIamsFormViewModel.PageIndex--;
            _endLocationFormViewModel.PageIndex--;
            _endLocationIamsFormViewModel.PageIndex--;
        }

        private void OnNextPage(NextPageMessage msg)
        {
            // Leaving the details page: the off-network choice decides whether the location forms
            // snap to the network or go on without a snap.
            if (PageIndex == 0)
            {
                // Both location forms get the flag now, because the page 0 form has just set it on
                // the asset.
                foreach (LocationFormViewModel form in new[] { _startLocationFormViewModel, _endLocationFormViewModel })
                {
                    form.IsOffNetwork = IsOffNetwork;
                    form.ShowSnap = !IsOffNetwork;
                    // ShowSnap is raised by hand so the view shows or hides the snap control;
                    // IsOffNetwork is only set.
                    form.RaisePropertyChanged(nameof(LocationFormViewModel.ShowSnap));
                }
            }
            // The flags are set before the step, so page 1 opens with the right snap setting.
            PageIndex++;
            _startLocationFormViewModel.PageIndex++;
            _startLocationIamsFormViewModel.PageIndex++;
            _endLocationFormViewModel.PageIndex++;
            _endLocationIamsFormViewModel.PageIndex++;
        }

        /// <summary>
        /// The link form's Save: the asset takes its start and end from the two locations, and, on
        /// the network, its area, road and direction from the start location's IAM-IS snap. The
        /// first slope geometry is the "Start" one at the start location. Nothing is stored here;
        /// the details screen saves it all.
        /// </summary>
        private async void OnSave(SaveMessage msg)
        {
            // The START picklist entry is fetched first; its Id becomes the slope geometry's type.
            var startSlopeType = await _picklistsService.GetPicklistAsync(SlopeGeometryTypes.START);

            // Start and end values are copied from the shared location objects the forms filled.
            _geotechnicalAsset.StartLocation = _startLocation.Id;
            _geotechnicalAsset.StartEasting = _startLocation.GpsEasting;
            _geotechnicalAsset.StartNorthing = _startLocation.GpsNorthing;
            _geotechnicalAsset.StartCarriagewayType = _startLocation.CarriagewayType;
            _geotechnicalAsset.EndLocation = _endLocation.Id;
            _geotechnicalAsset.EndEasting = _endLocation.GpsEasting;
            _geotechnicalAsset.EndNorthing = _endLocation.GpsNorthing;
            _geotechnicalAsset.EndCarriagewayType = _endLocation.CarriagewayType;
            // Off the network the asset's area, road and direction are left as they were.
            if (!IsOffNetwork)
            {
                _geotechnicalAsset.Area = _startLocation.Area;
                _geotechnicalAsset.Road = _startLocation.Road;
                _geotechnicalAsset.CarriagewayDirection = _startLocation.CarriagewayDirection;
            }

            // The slope geometry is tied to the start location and its chainage.
            _startSlopeGeometry.Type = startSlopeType.Id;
            _startSlopeGeometry.Location = _startLocation.Id;
            _startSlopeGeometry.Chainage = _startLocation.Chainage;

            // The details screen receives the same location objects the forms edited.
            _parameter.StartLocation = _startLocation;
            _parameter.EndLocation = _endLocation;
            _parameter.StartSlopeGeometry = _startSlopeGeometry;

            // Done before the awaited navigation, so messages raised by the details screen's forms
            // no longer reach these handlers.
            DisposeMessageTokens();
            // Closes the persistence service's map-layer connection before leaving the map.
            _persistenceService.CloseMapLayersConnection();
            await _navigationService.Navigate<NewGeotechincalAssetDetailsViewModel, NewGeotechnicalAssetDetailsNavParam>(_parameter);
        }

        private void OnCancelForm(CancelFormMessage msg)
        {
            // Nothing has been stored, so after the user confirms the screen is simply closed and
            // the asset list shows again.
            _confirmationInteraction.Raise(new ConfirmationMessage
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    // On "No" the wizard stays open with its subscriptions still in place.
                    if (!ok) return;
                    // Same teardown as in OnSave, then the wizard is closed.
                    DisposeMessageTokens();
                    _persistenceService.CloseMapLayersConnection();
                    await _navigationService.Close(this);
                }
            });
        }

        /// <summary>
        /// Called on both exits, Save and confirmed Cancel; each of the seven subscriptions stops
        /// reaching this instance.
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
