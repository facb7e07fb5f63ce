/*
 * Drives a multi-page wizard that places a new inventory item on a geotechnical asset by capturing
 * start, mid or end locations, IAM-IS location details and slope geometries over a map. Prepare
 * stores the navigation parameters, and Initialize then loads the asset and builds one location
 * form, IAM-IS form and slope-geometry form each for start, mid and end. All of these share one
 * NewObjectGraphics instance. Pages change only through PreviousPage and NextPage messenger
 * messages, and the PageIndex setter swaps the current sub-view-models and map layers. Save copies
 * the captured data into the parameters and navigates to the details page. Cancel asks for
 * confirmation and returns to the asset's inventory item list.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.Offsets;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.LinkLocations;
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.App.ViewModels.Shared.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem
{
    /// <summary>
    /// The view must call ViewAppearing after Initialize has completed, because ViewAppearing reads
    /// the loaded asset and the persistence service.
    /// </summary>
    public class NewInventoryItemViewModel : MvxViewModel<NewInventoryItemDetailsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISnapsServiceFactory _snapsServiceFactory;
        private readonly IOffsetsServiceFactory _offsetsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
        private readonly IGeometriesService _geometriesService;
        private readonly IGeolocatorService _geolocatorService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// The tokens are kept in fields because an MvvmCross messenger subscription stays active
        /// only while its token is referenced. DisposeMessageTokens unsubscribes all seven before
        /// this view model navigates away.
        /// </summary>
        private readonly MvxSubscriptionToken _displayGraphicsMessageToken;
        private readonly MvxSubscriptionToken _snapMessageToken;
        private readonly MvxSubscriptionToken _linkLocationsMessageToken;
        private readonly MvxSubscriptionToken _previousPageMessageToken;
        private readonly MvxSubscriptionToken _nextPageMessageToken;
        private readonly MvxSubscriptionToken _saveMessageToken;
        private readonly MvxSubscriptionToken _cancelFormMessageToken;

        /// <summary>
        /// These are created per package in Initialize, which makes them null before it runs.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private PicklistsService _picklistsService;
        private SnapsService _snapsService;
        private OffsetsService _offsetsService;
        private PackagePersistenceService _persistenceService;

        /// <summary>
        /// This wraps the navigation parameter given to Prepare. OnSave writes every captured
        /// location and slope geometry into its Parameters object, which is then passed on to the
        /// details page.
        /// </summary>
        private NewInventoryItemDetailsNavParamViewModel _parametersViewModel;
        public NewInventoryItemDetailsNavParamViewModel ParametersViewModel
        {
            get => _parametersViewModel;
            protected set => _parametersViewModel = value;
        }
        
        /// <summary>
        /// This is loaded in Initialize. Its IsOffNetwork flag decides whether the IAM-IS pages are
        /// part of the page sequence, so the Show* properties and the PageIndex switch need it to
        /// be non-null.
        /// </summary>
        private SDK.Models.Geotechnical.Assets.GeotechnicalAsset _geotechnicalAsset;

        /// <summary>
        /// Every one of these is created with the intermediate slope type. OnSave copies one to the
        /// parameters only when the matching Create*SlopeGeometry flag is set.
        /// </summary>
        private SlopeGeometryExtended _startSlopeGeometry;
        private SlopeGeometryExtended _midSlopeGeometry;
        private SlopeGeometryExtended _endSlopeGeometry;

        private SlopeGeometryFormViewModel _startSlopeGeometryFormViewModel;
        private SlopeGeometryFormViewModel _midSlopeGeometryFormViewModel;
        private SlopeGeometryFormViewModel _endSlopeGeometryFormViewModel;

        /// <summary>
        /// The three location models are passed into the location forms, the IAM-IS forms and the
        /// link locations form, so data entered on one page is visible to the others.
        /// </summary>
        private LocationExtended _startLocation;
        private LocationExtended _midLocation;
        private LocationExtended _endLocation;

        private LocationViewModel _startLocationViewModel;
        private LocationViewModel _midLocationViewModel;
        private LocationViewModel _endLocationViewModel;

        private LocationFormViewModel _startLocationFormViewModel;
        private LocationFormViewModel _midLocationFormViewModel;
        private LocationFormViewModel _endLocationFormViewModel;

        private LocationIamsViewModel _startLocationIamsFormViewModel;
        private LocationIamsViewModel _midLocationIamsFormViewModel;
        private LocationIamsViewModel _endLocationIamsFormViewModel;

        /// <summary>
        /// This single instance is shared with every location form, IAM-IS form and the link
        /// locations form. Changes any of them make are what the view draws when
        /// DisplayGraphicsEvent fires.
        /// </summary>
        private readonly NewObjectGraphics _newGraphics;

        /// <summary>
        /// This is built in Initialize as "Locate inventory item on GA_" followed by the asset's
        /// visible id. For example, visible id 42 gives "Locate inventory item on GA_42". Every
        /// sub-form receives it as its subtitle.
        /// </summary>
        private string _subtitle;

        /// <summary>
        /// The view handles these interactions. The confirmation is used by cancel, and the
        /// information message reports geolocation failures.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        /// <summary>
        /// This holds the last position returned by GetLocationFromGps, which the view reads when
        /// DisplayGpsEvent fires.
        /// </summary>
        private SimplePoint _currentPoint;
        public SimplePoint CurrentPoint
        {
            get => _currentPoint;
            private set => SetProperty(ref _currentPoint, value);
        }

        /// <summary>
        /// These events let the view model ask the view to zoom, to centre on GPS or to redraw
        /// graphics without holding a reference to the map view.
        /// </summary>
        public delegate void ZoomInAction();
        public event ZoomInAction ZoomInEvent;
        public delegate void ZoomOutAction();
        public event ZoomOutAction ZoomOutEvent;
        public delegate void DisplayGpsAction();
        public event DisplayGpsAction DisplayGpsEvent;
        public delegate void DisplayGraphicsAction(NewObjectGraphics graphics);
        public event DisplayGraphicsAction DisplayGraphicsEvent;

        /// <summary>
        /// ViewAppearing creates this and then replaces it with the maps returned by the
        /// persistence service as layers are added.
        /// </summary>
        private Esri.ArcGISRuntime.Mapping.Map _map;
        public Esri.ArcGISRuntime.Mapping.Map Map
        {
            get => _map;
            private set => SetProperty(ref _map, value);
        }

        public IMvxCommand ZoomInCommand { get; private set; }
        public IMvxCommand ZoomOutCommand { get; private set; }

        public IMvxAsyncCommand LegendToggleCommand { get; private set; }
        public IMvxAsyncCommand GetLocationCommand { get; private set; }

        private BackgroundGrid _backgroundGrid;
        public BackgroundGrid BackgroundGrid
        {
            get => _backgroundGrid;
            private set => SetProperty(ref _backgroundGrid, value);
        }

        private NewInventoryItemInitialDetailsFormViewModel _newInventoryItemInitialDetailsFormViewModel;
        public NewInventoryItemInitialDetailsFormViewModel NewInventoryItemInitialDetailsFormViewModel
        {
            get => _newInventoryItemInitialDetailsFormViewModel;
            private set => SetProperty(ref _newInventoryItemInitialDetailsFormViewModel, value);
        }

        /// <summary>
        /// Location, LocationViewModel, LocationFormViewModel, LocationIamsViewModel and
        /// SlopeGeometryFormViewModel are the current selections. Initialize points them at the
        /// start set, and the PageIndex setter repoints them at the start, mid or end set for each
        /// page.
        /// </summary>
        private Location _location;
        public Location Location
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
        /// Child location forms keep their own copies of the page number, so OnPreviousPage and
        /// OnNextPage must change this value and each of theirs together.
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// The page sequence depends on two flags. When the item is not located by mid point and is
        /// on network, the pages are 0 details, 1 start location, 2 start IAM-IS, 3 start slope, 4
        /// end location, 5 end IAM-IS, 6 end slope and 7 link. Off network the IAM-IS pages are
        /// dropped, giving 0, 1 start location, 2 start slope, 3 end location, 4 end slope and 5
        /// link. When located by mid point, the pages are 1 mid location, 2 mid IAM-IS (on network
        /// only), then mid slope, then link.
        /// </summary>
        public int PageIndex
        {
            get => _pageIndex;
            private set
            {
                // SetProperty returns false when the value is unchanged, so setting the same page
                // again swaps nothing and raises no Show* notifications.
                if (SetProperty(ref _pageIndex, value))
                {
                    // Pages not listed in a switch, such as 0 and the link page, leave the current
                    // selections and layer visibility as they were and only raise the Show*
                    // notifications below.
                    if (ParametersViewModel.Parameters.IsLocatedByMidPoint)
                    {
                        // For example, with mid point on network, value 2 selects the mid IAM-IS
                        // form and shows only the maintenance sections layer.
                        switch (value)
                        {
                            case 1:
                                Location = _midLocation;
                                LocationViewModel = _midLocationViewModel;
                                LocationFormViewModel = _midLocationFormViewModel;
                                DisplayLayers(true, false);
                                break;
                            case 2:
                                // Off network there is no IAM-IS page, so page 2 is already the
                                // slope geometry page.
                                if (_geotechnicalAsset.IsOffNetwork)
                                {
                                    SlopeGeometryFormViewModel = _midSlopeGeometryFormViewModel;
                                    DisplayLayers(false, false);
                                }
                                else
                                {
                                    Location = _midLocation;
                                    LocationIamsViewModel = _midLocationIamsFormViewModel;
                                    DisplayLayers(false, true);
                                }
                                break;
                            case 3:
                                // Off network, mid-point page 3 is the link page, so nothing is
                                // swapped.
                                if (_geotechnicalAsset.IsOffNetwork) break;
                                SlopeGeometryFormViewModel = _midSlopeGeometryFormViewModel;
                                DisplayLayers(false, false);
                                break;
                        }
                    }
                    else
                    {
                        // For example, with no mid point on network, value 4 selects the end
                        // location, its view model and its form, and it shows the road links layer
                        // while hiding maintenance sections.
                        switch (value)
                        {
                            case 1:
                                Location = _startLocation;
                                LocationViewModel = _startLocationViewModel;
                                LocationFormViewModel = _startLocationFormViewModel;
                                DisplayLayers(true, false);
                                break;
                            case 2:
                                if (_geotechnicalAsset.IsOffNetwork)
                                {
                                    SlopeGeometryFormViewModel = _startSlopeGeometryFormViewModel;
                                    DisplayLayers(false, false);
                                }
                                else
                                {
                                    Location = _startLocation;
                                    LocationIamsViewModel = _startLocationIamsFormViewModel;
                                    DisplayLayers(false, true);
                                }
                                break;
                            // Page 3 is the end location off network but the start slope geometry
                            // on network, because on network the start IAM-IS page comes before
                            // it.
                            case 3:
                                if (_geotechnicalAsset.IsOffNetwork)
                                {
                                    Location = _endLocation;
                                    LocationViewModel = _endLocationViewModel;
                                    LocationFormViewModel = _endLocationFormViewModel;
                                    DisplayLayers(true, false);
                                }
                                else
                                {
                                    SlopeGeometryFormViewModel = _startSlopeGeometryFormViewModel;
                                    DisplayLayers(false, false);                                    
                                }
                                break;
                            case 4:
                                if (_geotechnicalAsset.IsOffNetwork)
                                {
                                    SlopeGeometryFormViewModel = _endSlopeGeometryFormViewModel;
                                    DisplayLayers(false, false);
                                }
                                else
                                {
                                    Location = _endLocation;
                                    LocationViewModel = _endLocationViewModel;
                                    LocationFormViewModel = _endLocationFormViewModel;
                                    DisplayLayers(true, false);
                                }
                                break;
                            case 5:
                                // Off network, pages 5 and 6 do not hold IAM-IS or slope forms, so
                                // they leave the selections unchanged.
                                if (_geotechnicalAsset.IsOffNetwork) break;
                                Location = _endLocation;
                                LocationIamsViewModel = _endLocationIamsFormViewModel;
                                DisplayLayers(false, true);
                                break;
                            case 6:
                                if (_geotechnicalAsset.IsOffNetwork) break;
                                SlopeGeometryFormViewModel = _endSlopeGeometryFormViewModel;
                                DisplayLayers(false, false);
                                break;
                        }
                    }
                    
                    // The Show* properties are computed from PageIndex and the two flags, so they
                    // must be re-notified on every page change for the view to switch panels.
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
        /// This is true on location-entry pages: page 1 in every sequence, plus the end location
        /// page (3 off network, 4 on network) when not located by mid point.
        /// </summary>
        public bool ShowInformationBox
            => !ParametersViewModel.Parameters.IsLocatedByMidPoint && 
               (_geotechnicalAsset.IsOffNetwork && (PageIndex == 1 || PageIndex == 3) || !_geotechnicalAsset.IsOffNetwork && (PageIndex == 1 || PageIndex == 4)) 
               || ParametersViewModel.Parameters.IsLocatedByMidPoint && PageIndex == 1;

        public bool ShowDetails
            => PageIndex == 0;

        /// <summary>
        /// This matches the same pages as ShowInformationBox: page 1, or the end location page when
        /// not located by mid point.
        /// </summary>
        public bool ShowLocation
            => PageIndex == 1 || 
               !ParametersViewModel.Parameters.IsLocatedByMidPoint && 
               (_geotechnicalAsset.IsOffNetwork && PageIndex == 3 || !_geotechnicalAsset.IsOffNetwork && PageIndex == 4);

        /// <summary>
        /// This does not check the mid-point flag. With mid point on network, page 2 is the mid
        /// IAM-IS page, and page 5 is never reached in that sequence.
        /// </summary>
        public bool ShowLocationIams
            => !_geotechnicalAsset.IsOffNetwork && (PageIndex == 2 || PageIndex == 5);

        /// <summary>
        /// The slope pages are 2 and 4 off network and 3 and 6 on network. With mid point, only the
        /// first of each pair occurs, because the sequence ends sooner.
        /// </summary>
        public bool ShowSlopeGeometry
            => _geotechnicalAsset.IsOffNetwork && (PageIndex == 2 || PageIndex == 4) ||
               !_geotechnicalAsset.IsOffNetwork && (PageIndex == 3 || PageIndex == 6);

        /// <summary>
        /// The link page is the last page of each sequence. Without mid point it is 5 off network
        /// and 7 on network, and with mid point it is 3 off network and 4 on network.
        /// </summary>
        public bool ShowLinkLocations
            => !ParametersViewModel.Parameters.IsLocatedByMidPoint &&
                (_geotechnicalAsset.IsOffNetwork && PageIndex == 5 || !_geotechnicalAsset.IsOffNetwork && PageIndex == 7)
            || ParametersViewModel.Parameters.IsLocatedByMidPoint && 
                (_geotechnicalAsset.IsOffNetwork && PageIndex == 3 || !_geotechnicalAsset.IsOffNetwork && PageIndex == 4);

        /// <summary>
        /// The constructor only stores dependencies, subscribes to messages and builds commands.
        /// Package-specific services wait for Initialize, because the package id arrives in
        /// Prepare.
        /// </summary>
        public NewInventoryItemViewModel(IMvxNavigationService navigationService,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            ISnapsServiceFactory snapsServiceFactory,
            IOffsetsServiceFactory offsetsServiceFactory,
            IPackagePersistenceServiceFactory packagePersistenceServiceFactory,
            IGeometriesService geometriesService, IGeolocatorService geolocatorService, IMvxMessenger messenger)
        {
            _navigationService = navigationService;
            _assetsServiceFactory = assetsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _snapsServiceFactory = snapsServiceFactory;
            _offsetsServiceFactory = offsetsServiceFactory;
            _geometriesService = geometriesService;
            _geolocatorService = geolocatorService;
            _messenger = messenger;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;

            // The handlers are attached here, before any page exists, so a message arriving before
            // Initialize finishes would reach handlers whose fields are still null.
            _displayGraphicsMessageToken = _messenger.Subscribe<DisplayGraphicsMessage>(OnDisplayGraphics);
            _snapMessageToken = _messenger.Subscribe<SnapMessage>(OnSnap);
            _linkLocationsMessageToken = _messenger.Subscribe<LinkLocationsMessage>(OnLinkLocations);
            _previousPageMessageToken = _messenger.Subscribe<PreviousPageMessage>(OnPreviousPage);
            _nextPageMessageToken = _messenger.Subscribe<NextPageMessage>(OnNextPage);
            _saveMessageToken = _messenger.Subscribe<SaveMessage>(OnSave);
            _cancelFormMessageToken = _messenger.Subscribe<CancelFormMessage>(OnCancelForm);

            // This instance is created once here and never replaced, which is why child forms can
            // hold a reference to it.
            _newGraphics = new NewObjectGraphics();

            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
            LegendToggleCommand = new MvxAsyncCommand(LegendToggle);
            GetLocationCommand = new MvxAsyncCommand(GetLocationFromGps);
        }

        public override void Prepare(NewInventoryItemDetailsNavParam parameter)
        {
            base.Prepare();
            // This only wraps the parameter. Every service and form is built later in Initialize.
            ParametersViewModel = new NewInventoryItemDetailsNavParamViewModel(parameter);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Every per-package service must exist before any sub-form is built, because the
            // sub-forms receive them in their constructors.
            _assetsService = _assetsServiceFactory.Create(_parametersViewModel.Parameters.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parametersViewModel.Parameters.PackageId);
            _snapsService = _snapsServiceFactory.Create(ParametersViewModel.Parameters.PackageId);
            _offsetsService = _offsetsServiceFactory.Create(ParametersViewModel.Parameters.PackageId);
            _persistenceService = _packagePersistenceServiceFactory.Create(ParametersViewModel.Parameters.PackageId);

            // Page 0 is not handled by either switch in the setter, so this sets the details page
            // without needing the asset or the map.
            PageIndex = 0;

            // The asset must be loaded before any sub-form is built, because its geometry and
            // IsOffNetwork flag are passed to the location forms and read by the page logic.
            _geotechnicalAsset = await _assetsService.GetAssetAsync(_parametersViewModel.Parameters.GeotechnicalAssetId);
            _parametersViewModel.Parameters.GeotechnicalAssetVisibleId = _geotechnicalAsset.VisibleId;

            // The asset's offset becomes the parent geometry the shared graphics draw against.
            _newGraphics.parentGeometry = _geotechnicalAsset.Offset;
            _subtitle = "Locate inventory item on GA_" + _geotechnicalAsset.VisibleId;

            _newInventoryItemInitialDetailsFormViewModel = new NewInventoryItemInitialDetailsFormViewModel(_messenger, ParametersViewModel, _subtitle);
            await _newInventoryItemInitialDetailsFormViewModel.Initialize();
            
            // One intermediate slope type picklist entry is fetched once and its id stamped on all
            // three slope geometries. OnSave fetches it again and reassigns it.
            Picklist intermediateSlopeType = await _picklistsService.GetPicklistAsync(SlopeGeometryTypes.INTERMEDIATE);

            _startLocation = new LocationExtended();
            _startLocationViewModel = new LocationViewModel(_startLocation) { Type = LocationTypes.START };
            // _pageIndex is an int and is passed by value, so each location form and IAM-IS form
            // starts with its own copy (0 here) that OnPreviousPage and OnNextPage keep in step.
            _startLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger,
                _startLocationViewModel, EntityType.InventoryItem, _newGraphics, _pageIndex, "Start location", _subtitle,
                _geotechnicalAsset.Geometry, isOffNetwork: _geotechnicalAsset.IsOffNetwork);
            _startLocationIamsFormViewModel = new LocationIamsViewModel(_startLocation, _messenger, _snapsService, _newGraphics, _pageIndex,
                "Start location IAM-IS", _subtitle) { Type = LocationTypes.START };

            await _startLocationFormViewModel.Initialize();

            // Each start, mid and end group follows the same order: a fresh location model, the
            // view model wrapping it, a location form, an IAM-IS form over the same model, then
            // the slope geometry and its form. Each form is awaited before the next is built.
            _startSlopeGeometry = new SlopeGeometryExtended { Type = intermediateSlopeType.Id };
            _startSlopeGeometryFormViewModel = new SlopeGeometryFormViewModel(_messenger, _picklistsService, _startSlopeGeometry,
                EntityType.InventoryItem, LocationTypes.START, "Start slope geometry ", _subtitle, _parametersViewModel);
            await _startSlopeGeometryFormViewModel.Initialize();

            _midLocation = new LocationExtended();
            _midLocationViewModel = new LocationViewModel(_midLocation) { Type = LocationTypes.MID };
            _midLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger,
                _midLocationViewModel, EntityType.InventoryItem, _newGraphics, _pageIndex, "Mid location", _subtitle,
                _geotechnicalAsset.Geometry, isOffNetwork: _geotechnicalAsset.IsOffNetwork);
            _midLocationIamsFormViewModel = new LocationIamsViewModel(_midLocation, _messenger, _snapsService, _newGraphics, _pageIndex,
                "Mid location IAM-IS", _subtitle) { Type = LocationTypes.MID };

            await _midLocationFormViewModel.Initialize();

            _midSlopeGeometry = new SlopeGeometryExtended { Type = intermediateSlopeType.Id };
            _midSlopeGeometryFormViewModel = new SlopeGeometryFormViewModel(_messenger, _picklistsService, _midSlopeGeometry,
                EntityType.InventoryItem, LocationTypes.MID, "Mid slope geometry ", _subtitle, _parametersViewModel);
            await _midSlopeGeometryFormViewModel.Initialize();

            _endLocation = new LocationExtended();
            _endLocationViewModel = new LocationViewModel(_endLocation) { Type = LocationTypes.END };
            _endLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger,
                _endLocationViewModel, EntityType.InventoryItem, _newGraphics, _pageIndex, "End location", _subtitle,
                _geotechnicalAsset.Geometry, isOffNetwork: _geotechnicalAsset.IsOffNetwork);
            _endLocationIamsFormViewModel = new LocationIamsViewModel(_endLocation, _messenger, _snapsService, _newGraphics, _pageIndex,
                "End location IAM-IS", _subtitle) { Type = LocationTypes.END };

            await _endLocationFormViewModel.Initialize();

            _endSlopeGeometry = new SlopeGeometryExtended { Type = intermediateSlopeType.Id };
            _endSlopeGeometryFormViewModel = new SlopeGeometryFormViewModel(_messenger, _picklistsService, _endSlopeGeometry,
                EntityType.InventoryItem, LocationTypes.END, "End slope geometry ", _subtitle, _parametersViewModel);
            await _endSlopeGeometryFormViewModel.Initialize();

            // The start set is selected first. The PageIndex setter later switches to the mid set
            // on page 1 when the item is located by mid point.
            Location = _startLocation;
            LocationViewModel = _startLocationViewModel;
            LocationFormViewModel = _startLocationFormViewModel;
            LocationIamsViewModel = _startLocationIamsFormViewModel;
            SlopeGeometryFormViewModel = _startSlopeGeometryFormViewModel;

            // The link form receives all three location models and the shared graphics, so it can
            // link whatever the earlier pages captured. It also receives the asset geometry as the
            // parent.
            LinkLocationsFormViewModel = new LinkLocationsFormViewModel(_geometriesService, _offsetsService, _picklistsService, _messenger,
                _startLocation, _midLocation, _endLocation, _newGraphics, EntityType.InventoryItem,
                "Link locations", _subtitle, inventoryItem: _parametersViewModel.Parameters.InventoryItem,
                parentGeometry: _geotechnicalAsset.Geometry);
            await _linkLocationsFormViewModel.Initialize();
        }

        /// <summary>
        /// This builds the map each time the view appears. The initial viewpoint is an extent
        /// derived from the asset, turned into a polyline and round-tripped through JSON into an
        /// ArcGIS geometry.
        /// </summary>
        public override async void ViewAppearing()
        {
            PopupViewModel = new PopupViewModel(_navigationService, ParametersViewModel.Parameters.PackageId);

            // initial extent
            Esri.ArcGISRuntime.Geometry.Geometry extent = Esri.ArcGISRuntime.Geometry.Geometry.FromJson(
                new SimpleLineStringGeometry(new InitialMapGeometryExtent(_geotechnicalAsset).GeometryExtent).Polyline.ToJson()
            );

            // Set up a map

            Map = new Esri.ArcGISRuntime.Mapping.Map(new Esri.ArcGISRuntime.Mapping.Basemap(_persistenceService.GetBaseMap()))
            {
                InitialViewpoint = new Esri.ArcGISRuntime.Mapping.Viewpoint(extent)
            };

            // The grid colours and line width come from shared mapping constants.
            BackgroundGrid = new BackgroundGrid
            {
                Color = Models.Constants.Mapping.BASE_MAP_BACKGROUND_COLOR,
                GridLineColor = Models.Constants.Mapping.GRID_LINE_COLOR,
                GridLineWidth = Models.Constants.Mapping.GRID_LINE_WIDTH
            };

            // The legend is built over the map's operational layer collection.
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);

            // Each persistence call returns a Map that replaces the property, so the bound view is
            // notified through SetProperty at each step.
            Map = _persistenceService.GetAerialPhotographyLayer(Map);
            Map = await _persistenceService.GetMapLayers(Map);
            // load composite layers and add them after the initial, online layers
            try
            {
                // If generating the feature collection layers throws, the exception is discarded
                // and the map keeps only the layers added above. In that case there is no
                // "Geotechnical" group for DisplayPopup to find.
                await _persistenceService.GenerateFeatureCollectionLayers();
                Map.OperationalLayers.Add(
                    new Esri.ArcGISRuntime.Mapping.GroupLayer
                    {
                        Layers = { _persistenceService.InventoryItemsFeatureCollectionLayer },
                        Id = "Geotechnical",
                        Name = "Geotechnical"
                    });
            }
            catch (Exception)
            {
                // ignored
            }

            // The shared graphics are redrawn once the map is set up, so points captured before
            // the view reappeared become visible again.
            base.ViewAppearing();
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // This collapses the system back button for the current view, so the page is left
            // through the cancel or save flows instead.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            // These three services are disposed here, while the message tokens are released only
            // by save or cancel.
            _assetsService.Dispose();
            _picklistsService.Dispose();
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

        public async Task LegendToggle()
        {
            // This toggles legend visibility and raises a notification named "ShowLegend" from
            // this view model.
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
            await RaisePropertyChanged(nameof(LegendViewModel.ShowLegend));
        }

        /// <summary>
        /// On success the position is stored in CurrentPoint before the view is told to show it.
        /// Any failure, including one from the geolocator, is shown as an information message whose
        /// callback does nothing.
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
                _informationInteraction.Raise(new InformationMessage
                {
                    Message = e.Message,
                    Callback = () => { }
                });
            }
        }

        /// <summary>
        /// This asks the popup view model to check every top-level feature layer at the picked
        /// point. It then checks the inventory items layer inside the "Geotechnical" group that
        /// ViewAppearing adds.
        /// </summary>
        public async Task DisplayPopup(SimplePointGeometry pickedPoint)
        {
            foreach (Esri.ArcGISRuntime.Mapping.Layer layer in Map.OperationalLayers)
            {
                if (layer is Esri.ArcGISRuntime.Mapping.FeatureLayer featureLayer)
                {
                    await PopupViewModel.DisplayPopup(pickedPoint, featureLayer);
                }
            }
            if (Map.OperationalLayers["Geotechnical"] is Esri.ArcGISRuntime.Mapping.GroupLayer geotechnicalLayer)
            {
                // The as cast yields null when the group has no "Inventory items" layer of the
                // feature collection type, and that null is passed on to the popup.
                Esri.ArcGISRuntime.Mapping.FeatureCollectionLayer inventoryItemLayer = geotechnicalLayer.Layers["Inventory items"] as Esri.ArcGISRuntime.Mapping.FeatureCollectionLayer;
                await PopupViewModel.DisplayPopup(pickedPoint, inventoryItemLayer, EntityType.InventoryItem, _picklistsService);
            }
        }

        /// <summary>
        /// This runs when the user picks a point on the map. Coordinates are written only on
        /// location-entry pages, which are page 1, the on-network end page 4 or the off-network end
        /// page 3 when not located by mid point.
        /// </summary>
        public void OnPickedPointChange(SimplePointGeometry pickedPoint)
        {
            if (PageIndex == 1 ||
                (PageIndex == 4 && !_geotechnicalAsset.IsOffNetwork && !ParametersViewModel.Parameters.IsLocatedByMidPoint) ||
                (PageIndex == 3 && _geotechnicalAsset.IsOffNetwork && !ParametersViewModel.Parameters.IsLocatedByMidPoint))
            {
                // Coordinates are rounded to five decimal places. For example, 523456.1234567
                // becomes 523456.12346, and a null point clears both values.
                LocationViewModel.GpsEasting = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.x, 5);
                LocationViewModel.GpsNorthing = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.y, 5);
            }

            // The graphic point is built from Location's easting and northing rather than from
            // pickedPoint, and it is refreshed on every page, including pages where the
            // coordinates were not updated.
            AssignNewInventoryItemGraphics(
                new SimplePoint
                {
                    GpsEasting = Location.GpsEasting,
                    GpsNorthing = Location.GpsNorthing
                }
            );
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// This is the button version of GPS capture. It writes the position into the current
        /// location view model and draws it, and on failure it shows the error the same way
        /// GetLocationFromGps does.
        /// </summary>
        public async void OnGetLocationFromGpsClicked()
        {
            try
            {
                SimplePoint location = await _geolocatorService.GetCurrentPosition();
                // A null position clears both coordinates. Otherwise each value is cast to decimal
                // and rounded to five places.
                LocationViewModel.GpsEasting = location == null ? (decimal?)null : Math.Round((decimal)location.GpsEasting, 5);
                LocationViewModel.GpsNorthing = location == null ? (decimal?)null : Math.Round((decimal)location.GpsNorthing, 5);
                AssignNewInventoryItemGraphics(location);
                DisplayGraphicsEvent?.Invoke(_newGraphics);
            }
            catch (Exception e)
            {
                _informationInteraction.Raise(new InformationMessage
                {
                    Message = e.Message,
                    Callback = () => { }
                });
            }
        }

        /// <summary>
        /// This clears the current location's coordinates and disables snapping on the current
        /// form, raising CanSnap because the form is not notified otherwise.
        /// </summary>
        public void ClearLocation()
        {
            LocationViewModel.GpsEasting = null;
            LocationViewModel.GpsNorthing = null;
            LocationFormViewModel.CanSnap = false;
            LocationFormViewModel.RaisePropertyChanged(nameof(LocationFormViewModel.CanSnap));
        }

        // private functions

        private void AssignNewInventoryItemGraphics(SimplePoint pickedPoint)
        {
            // Without mid point, any mid markers are cleared, and the start or end picked point is
            // set depending on the page. Pages outside 1 and the matching end page leave the page
            // flags and points as they were.
            if (!_parametersViewModel.Parameters.IsLocatedByMidPoint)
            {
                _newGraphics.midPickedPoint = null;
                _newGraphics.midSnappedPoint = null;
                switch (PageIndex)
                {
                    case 1:
                        _newGraphics.isStartLocationPage = true;
                        _newGraphics.isEndLocationPage = false;
                        _newGraphics.startPickedPoint = pickedPoint;
                        break;
                    // Page 4 is the end location only on network, and page 3 only off network, so
                    // each case exits when the other network mode applies.
                    case 4:
                        if (_geotechnicalAsset.IsOffNetwork) break;
                        _newGraphics.isStartLocationPage = false;
                        _newGraphics.isEndLocationPage = true;
                        _newGraphics.endPickedPoint = pickedPoint;
                        break;
                    case 3:
                        if (!_geotechnicalAsset.IsOffNetwork) break;
                        _newGraphics.isStartLocationPage = false;
                        _newGraphics.isEndLocationPage = true;
                        _newGraphics.endPickedPoint = pickedPoint;
                        break;
                }
            }
            else
            {
                // With mid point, only page 1 changes anything. It clears start and end points and
                // flags the mid page, so only the mid marker is drawn.
                if (PageIndex == 1)
                {
                    _newGraphics.startPickedPoint = null;
                    _newGraphics.startSnappedPoint = null;
                    _newGraphics.endPickedPoint = null;
                    _newGraphics.endSnappedPoint = null;
                    _newGraphics.isStartLocationPage = false;
                    _newGraphics.isMidLocationPage = true;
                    _newGraphics.isEndLocationPage = false;
                    _newGraphics.midPickedPoint = pickedPoint;
                }
            }
            // Every call resets offset, whatever the page or mode.
            _newGraphics.offset = null;
        }

        // private event handlers

        private void OnDisplayGraphics(DisplayGraphicsMessage obj)
        {
            // The view is asked to redraw the shared graphics, which a child form has already
            // updated.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        private void DisplayLayers(bool displayOsLayer, bool displayIamsLayer)
        {
            // Only top-level layers named "Maintenance sections" (the IAM-IS layer) and "Road
            // links" (the OS layer) are toggled. Other layers, and layers nested in groups, are
            // left as they are.
            foreach (Esri.ArcGISRuntime.Mapping.Layer layer in Map.OperationalLayers)
            {
                if (layer.Name == "Maintenance sections")
                {
                    layer.IsVisible = displayIamsLayer;
                }
                if (layer.Name == "Road links")
                {
                    layer.IsVisible = displayOsLayer;
                }
            }
        }

        /// <summary>
        /// After a snap, the IAM-IS form for the current location is reinitialised so it reflects
        /// the snapped location, and then the graphics are redrawn.
        /// </summary>
        private async void OnSnap(SnapMessage msg)
        {
            await InitialiseIamsFormViewModels();
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// This runs only on location pages whose IAM-IS page follows: mid page 1 on network, or
        /// start page 1 and end page 4 on network. Off network there are no IAM-IS forms to
        /// refresh.
        /// </summary>
        private async Task InitialiseIamsFormViewModels()
        {
            if (ParametersViewModel.Parameters.IsLocatedByMidPoint)
            {
                if (PageIndex == 1 && !_geotechnicalAsset.IsOffNetwork)
                {
                    await _midLocationIamsFormViewModel.Initialize();
                }
            }
            else
            {
                switch (PageIndex)
                {
                    case 1:
                        if (_geotechnicalAsset.IsOffNetwork) break;
                        await _startLocationIamsFormViewModel.Initialize();
                        break;
                    case 4:
                        if (!_geotechnicalAsset.IsOffNetwork)
                        {
                            await _endLocationIamsFormViewModel.Initialize();
                        }
                        break;
                }
            }
        }

        private void OnLinkLocations(LinkLocationsMessage msg)
        {
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Page 0 is the lower bound, so a previous message on the details page changes nothing.
        /// </summary>
        private void OnPreviousPage(PreviousPageMessage msg)
        {
            if (PageIndex != 0)
            {
                PageIndex--;
                // All six child page counters are moved together with PageIndex to stay aligned
                // with the page sequence. The slope and link forms are not given a page number, so
                // they are left alone.
                _startLocationFormViewModel.PageIndex--;
                _startLocationIamsFormViewModel.PageIndex--;
                _midLocationFormViewModel.PageIndex--;
                _midLocationIamsFormViewModel.PageIndex--;
                _endLocationFormViewModel.PageIndex--;
                _endLocationIamsFormViewModel.PageIndex--;
            }
        }

        /// <summary>
        /// Unlike OnPreviousPage, this has no bound check, so PageIndex rises with every NextPage
        /// message received.
        /// </summary>
        private void OnNextPage(NextPageMessage msg)
        {
            // PageIndex is raised first, so by the time the children update, the setter has
            // already swapped the current forms and layers for the new page.
            PageIndex++;
            _startLocationFormViewModel.PageIndex++;
            _startLocationIamsFormViewModel.PageIndex++;
            _startLocationFormViewModel.RaisePropertyChanged(nameof(LocationFormViewModel.IsLocatedByMidPoint));
            _midLocationFormViewModel.PageIndex++;
            _midLocationIamsFormViewModel.PageIndex++;
            _midLocationFormViewModel.RaisePropertyChanged(nameof(LocationFormViewModel.IsLocatedByMidPoint));
            _endLocationFormViewModel.PageIndex++;
            _endLocationIamsFormViewModel.PageIndex++;
            _endLocationFormViewModel.RaisePropertyChanged(nameof(LocationFormViewModel.IsLocatedByMidPoint));
            // Linking is offered only when the item is not located by mid point. The mid-point
            // flag is also pushed to the link form, which can change between pages on the details
            // form.
            _linkLocationsFormViewModel.CanLink = !_parametersViewModel.IsLocatedByMidPoint;
            _linkLocationsFormViewModel.RaisePropertyChanged(nameof(LinkLocationsFormViewModel.CanLink));
            _linkLocationsFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            _linkLocationsFormViewModel.RaisePropertyChanged(nameof(LinkLocationsFormViewModel.IsLocatedByMidPoint));
        }

        /// <summary>
        /// This copies captured data into the navigation parameters and moves to the details page.
        /// </summary>
        private async void OnSave(SaveMessage msg)
        {
            // The status entry is looked up by the name "Entered", taken from nameof.
            Picklist intermediateType = await _picklistsService.GetPicklistAsync(SlopeGeometryTypes.INTERMEDIATE);
            Picklist status = await _picklistsService.GetPicklistAsync(nameof(Statuses.Entered));

            // The start location is always copied into the inventory item, whatever the mode or
            // flags.
            _parametersViewModel.Parameters.InventoryItem.StartLocation = _startLocation.Id;
            _parametersViewModel.Parameters.InventoryItem.StartEasting = _startLocation.GpsEasting;
            _parametersViewModel.Parameters.InventoryItem.StartNorthing = _startLocation.GpsNorthing;
            _parametersViewModel.Parameters.InventoryItem.StartChainage = _startLocation.Chainage;

            // The end location is copied here only when an end was requested.
            if (_parametersViewModel.CreateEnd)
            {
                _parametersViewModel.Parameters.InventoryItem.EndLocation = _endLocation.Id;
                _parametersViewModel.Parameters.InventoryItem.EndEasting = _endLocation.GpsEasting;
                _parametersViewModel.Parameters.InventoryItem.EndNorthing = _endLocation.GpsNorthing;
                _parametersViewModel.Parameters.InventoryItem.EndChainage = _endLocation.Chainage;
            }

            // With mid point, the end values are copied whatever CreateEnd says, and the mid
            // location and optional mid slope are attached. CreateEnd is then cleared.
            if (_parametersViewModel.IsLocatedByMidPoint)
            {
                _parametersViewModel.Parameters.InventoryItem.EndLocation = _endLocation.Id;
                _parametersViewModel.Parameters.InventoryItem.EndEasting = _endLocation.GpsEasting;
                _parametersViewModel.Parameters.InventoryItem.EndNorthing = _endLocation.GpsNorthing;
                _parametersViewModel.Parameters.InventoryItem.EndChainage = _endLocation.Chainage;
                _parametersViewModel.Parameters.MidLocation = _midLocation;
                if (_parametersViewModel.CreateMidSlopeGeometry)
                {
                    _parametersViewModel.Parameters.MidSlopeGeometry = _midSlopeGeometry;
                    _parametersViewModel.Parameters.MidSlopeGeometry.Type = intermediateType.Id;
                    _parametersViewModel.Parameters.MidSlopeGeometry.Status = status.Id;
                    _parametersViewModel.Parameters.MidSlopeGeometry.Chainage = _midLocation.Chainage;
                }

                _parametersViewModel.CreateEnd = false;
            }

            // All three start, mid and end models are passed on. The end model is included even
            // when its values were not copied into the inventory item.
            _parametersViewModel.Parameters.StartLocation = _startLocation;
            _parametersViewModel.Parameters.EndLocation = _endLocation;
            
            // Each requested slope geometry gets the intermediate type, the Entered status and the
            // chainage of its own location. For example, the start slope takes
            // _startLocation.Chainage.
            if (_parametersViewModel.CreateStartSlopeGeometry)
            {
                _parametersViewModel.Parameters.StartSlopeGeometry = _startSlopeGeometry;
                _parametersViewModel.Parameters.StartSlopeGeometry.Type = intermediateType.Id;
                _parametersViewModel.Parameters.StartSlopeGeometry.Status = status.Id;
                _parametersViewModel.Parameters.StartSlopeGeometry.Chainage = _startLocation.Chainage;
            }

            if (_parametersViewModel.CreateEndSlopeGeometry)
            {
                _parametersViewModel.Parameters.EndSlopeGeometry = _endSlopeGeometry;
                _parametersViewModel.Parameters.EndSlopeGeometry.Type = intermediateType.Id;
                _parametersViewModel.Parameters.EndSlopeGeometry.Status = status.Id;
                _parametersViewModel.Parameters.EndSlopeGeometry.Chainage = _endLocation.Chainage;
            }
            
            // Subscriptions are dropped before navigating, so messages sent by the next page are
            // not handled here.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            // The parameters object carrying everything captured is handed to the details view
            // model.
            await _navigationService.Navigate<NewInventoryItemDetailsViewModel, NewInventoryItemDetailsNavParam>(_parametersViewModel.Parameters);
        }

        /// <summary>
        /// This asks for confirmation before discarding entered data. On "Cancel" nothing happens
        /// and the wizard stays open.
        /// </summary>
        private void OnCancelForm(CancelFormMessage msg)
        {
            _confirmationInteraction.Raise(new ConfirmationMessage
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    // Once confirmed, this unsubscribes and closes the map layer connection, just
                    // as save does before leaving.
                    if (!ok) return;
                    DisposeMessageTokens();
                    _persistenceService.CloseMapLayersConnection();
                    // This view model is closed first, and then the list for the parent
                    // geotechnical asset is opened using the package and asset ids.
                    await _navigationService.Close(this);
                    await _navigationService.Navigate<InventoryItemsViewModel, InventoryItemsNavParam>(
                        new InventoryItemsNavParam
                        {
                            PackageId = _parametersViewModel.Parameters.PackageId,
                            ParentType = EntityType.GeotechnicalAsset,
                            ParentVisibleId = _geotechnicalAsset.VisibleId,
                            ParentId = _parametersViewModel.Parameters.GeotechnicalAssetId
                        });
                }
            });
        }

        /// <summary>
        /// Disposing each MvvmCross token ends its subscription. This is called only from save and
        /// from confirmed cancel.
        /// </summary>
        void DisposeMessageTokens()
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
