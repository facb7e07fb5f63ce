/*
 * Runs a multi-page wizard that places a new condition item on a parent geotechnical asset or
 * inventory item, then passes the collected locations and slope geometries to the details screen.
 * Prepare wraps the navigation parameter. Initialize loads the parent and builds start, mid and
 * end sets of location, IAM-IS and slope geometry forms, and ViewAppearing builds the map. Page
 * moves arrive as messenger messages, and the PageIndex setter chooses which set the bound
 * properties point at and which of two named map layers are visible. Picked points and GPS fixes
 * update one NewObjectGraphics that DisplayGraphicsEvent hands to the view, and save or cancel
 * unsubscribes before navigating away.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.Models.Constants;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Offsets;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Shared.LinkLocations;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.App.ViewModels.Shared.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;
using Windows.UI.Core;
using Location = Cydaria.Cobalt.SDK.Models.Network.Locations.Location;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem
{
    /// <summary>
    /// Holds three parallel sets of location, IAM-IS and slope geometry state: start, mid and end.
    /// Only one set is bound to the view at a time, chosen by PageIndex and by whether the item is
    /// located by its mid point.
    /// </summary>
    public class NewConditionItemViewModel : MvxViewModel<NewConditionItemDetailsNavParam>
    {
        /// <summary>
        /// Factories are kept rather than services because the package id is only known after
        /// Prepare; Initialize uses them to create the per-package services below.
        /// </summary>
        private readonly IGeotechnicalAssetsServiceFactory _geotechnicalAssetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly ISnapsServiceFactory _snapsServiceFactory;
        private readonly IOffsetsServiceFactory _offsetsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
        private readonly IMvxNavigationService _navigationService;
        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;
        private readonly IGeolocatorService _geolocatorService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Subscriptions are made in the constructor and kept here so DisposeMessageTokens can end
        /// every one of them before the view model navigates away.
        /// </summary>
        private readonly MvxSubscriptionToken _displayGraphicsMessageToken, _snapMessageToken, _linkLocationsMessageToken,
            _previousPageMessageToken, _nextPageMessageToken, _saveMessageToken, _cancelFormMessageToken;
        /// <summary>
        /// Created for the package id in Initialize; ViewDisappeared disposes five of them.
        /// </summary>
        private GeotechnicalAssetsService _geotechnicalAssetsService;
        private InventoryItemsService _inventoryItemsService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private SnapsService _snapsService;
        private OffsetsService _offsetsService;
        private PackagePersistenceService _persistenceService;
        private NewConditionItemDetailsNavParamViewModel _parametersViewModel;
        private GeotechnicalAsset _geotechnicalAsset;
        private InventoryItem _inventoryItem;
        /// <summary>
        /// String form of the parent's line handed to the location and link forms. For an inventory
        /// item whose chainage runs downward it holds the reversed line, and it stays null when the
        /// parent has no geometry.
        /// </summary>
        private string _parentGeometry;
        /// <summary>
        /// Parent's offset geometry string; this, not _parentGeometry, is what the graphics use as
        /// the parent line.
        /// </summary>
        private string _parentOffset;
        private string _subtitle;
        /// <summary>
        /// One slope geometry record per position, each created with the Intermediate picklist
        /// type; OnSave copies only those whose Create flag is set.
        /// </summary>
        private SlopeGeometryExtended _startSlopeGeometry;
        private SlopeGeometryExtended _midSlopeGeometry;
        private SlopeGeometryExtended _endSlopeGeometry;
        private SlopeGeometryFormViewModel _startSlopeGeometryFormViewModel;
        private SlopeGeometryFormViewModel _midSlopeGeometryFormViewModel;
        private SlopeGeometryFormViewModel _endSlopeGeometryFormViewModel;
        /// <summary>
        /// Each LocationExtended is shared by a LocationViewModel, a LocationIamsViewModel and,
        /// through the view model, a LocationFormViewModel, so the location page and the IAM-IS
        /// page for one position edit the same object.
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
        /// Handed to every location form, IAM-IS form and the link form at construction, and sent
        /// to the view through DisplayGraphicsEvent after each change made here.
        /// </summary>
        private NewObjectGraphics _newGraphics;
        /// <summary>
        /// Raised for the cancel confirmation and for GPS error messages.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        /// <summary>
        /// True when an inventory item parent's StartChainage is greater than its EndChainage;
        /// Initialize then reverses its line.
        /// </summary>
        private bool _isParentStartEndFlipped;
        /// <summary>
        /// Chainage at the low end of an inventory item parent, passed to the location and link
        /// forms; it stays null for a geotechnical asset parent.
        /// </summary>
        private int? _chainageToAdd;

        public NewConditionItemDetailsNavParamViewModel ParametersViewModel
        {
            get => _parametersViewModel;
            protected set => _parametersViewModel = value;
        }
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        /// <summary>
        /// These events are only raised here and handled by the view: zoom in or out, a new GPS
        /// fix, and redrawing the shared graphics.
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
        /// The commands just forward to the public ZoomIn, ZoomOut, LegendToggle and
        /// GetLocationFromGps methods.
        /// </summary>
        public IMvxCommand ZoomInCommand { get; private set; }
        public IMvxCommand ZoomOutCommand { get; private set; }
        public IMvxAsyncCommand LegendToggleCommand { get; private set; }
        public IMvxAsyncCommand GetLocationCommand { get; private set; }

        /// <summary>
        /// Set by GetLocationFromGps just before DisplayGpsEvent is raised.
        /// </summary>
        private SimplePoint _currentPoint;
        public SimplePoint CurrentPoint
        {
            get => _currentPoint;
            private set => SetProperty(ref _currentPoint, value);
        }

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

        private NewConditionItemInitialDetailsFormViewModel _newConditionItemInitialDetailsFormViewModel;
        public NewConditionItemInitialDetailsFormViewModel NewConditionItemInitialDetailsFormViewModel
        {
            get => _newConditionItemInitialDetailsFormViewModel;
            private set => SetProperty(ref _newConditionItemInitialDetailsFormViewModel, value);
        }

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

        private int _pageIndex;

        /// <summary>
        /// Stays true for a geotechnical asset parent; an inventory item parent sets it from
        /// whether it has an end location. The value is passed to every location form, the end
        /// slope form and the link form, and it gates the link page in the start/end flow.
        /// </summary>
        private bool _parentHasEndLocation = true;
        public bool ParentHasEndLocation
        {
            get => _parentHasEndLocation;
            private set => SetProperty(ref _parentHasEndLocation, value);
        }

        /// <summary>
        /// Setting the current value returns before any rebinding or notification. On a real change
        /// it points Location, LocationViewModel, LocationFormViewModel, LocationIamsViewModel and
        /// SlopeGeometryFormViewModel at the start, mid or end set for the new page, and it sets
        /// layer visibility. Pages that have no case, such as the details page or the link page,
        /// keep the previous bindings.
        /// </summary>
        public int PageIndex
        {
            get => _pageIndex;
            private set
            {
                if (!SetProperty(ref _pageIndex, value)) return;

                // Mid-point flow: page 1 is the mid location. On-network, 2 is IAM-IS and 3 is
                // slope geometry; off-network, 2 is slope geometry. The link page follows.
                if (ParametersViewModel.Parameters.IsLocatedByMidPoint)
                {
                    switch (value)
                    {
                        case 1:
                            {
                                Location = _midLocation;
                                LocationViewModel = _midLocationViewModel;
                                LocationFormViewModel = _midLocationFormViewModel;
                                // Location pages show Road links and hide Maintenance sections,
                                // IAM-IS pages do the reverse, and slope pages hide both.
                                DisplayLayers(true, false);
                                break;
                            }
                        case 2:
                            {
                                if (!_geotechnicalAsset.IsOffNetwork)
                                {
                                    Location = _midLocation;
                                    // IAM-IS pages rebind only Location and the IAM-IS form;
                                    // LocationViewModel and LocationFormViewModel keep whatever
                                    // they last held.
                                    LocationIamsViewModel = _midLocationIamsFormViewModel;
                                    DisplayLayers(false, true);
                                }
                                else
                                {
                                    SlopeGeometryFormViewModel = _midSlopeGeometryFormViewModel;
                                    DisplayLayers(false, false);
                                }
                                break;
                            }
                        case 3:
                            {
                                if (!_geotechnicalAsset.IsOffNetwork)
                                {
                                    SlopeGeometryFormViewModel = _midSlopeGeometryFormViewModel;
                                    DisplayLayers(false, false);
                                }
                                break;
                            }
                    }
                }
                else
                {
                    // Start/end flow on-network: 1 start location, 2 start IAM-IS, 3 start slope,
                    // 4 end location, 5 end IAM-IS, 6 end slope, 7 link. Off-network drops both
                    // IAM-IS pages: 1 start location, 2 start slope, 3 end location, 4 end slope,
                    // 5 link.
                    switch (value)
                    {
                        case 1:
                            {
                                Location = _startLocation;
                                LocationViewModel = _startLocationViewModel;
                                LocationFormViewModel = _startLocationFormViewModel;
                                DisplayLayers(true, false);
                                break;
                            }
                        case 2:
                            {
                                if (!_geotechnicalAsset.IsOffNetwork)
                                {
                                    Location = _startLocation;
                                    LocationIamsViewModel = _startLocationIamsFormViewModel;
                                    DisplayLayers(false, true);
                                }
                                else
                                {
                                    SlopeGeometryFormViewModel = _startSlopeGeometryFormViewModel;
                                    DisplayLayers(false, false);
                                }
                                break;
                            }
                        case 3:
                            {
                                // Page 3 is the end location when off-network but the start slope
                                // geometry when on-network; pages 4 and 5 shift the same way.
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
                            }
                        case 4:
                            {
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
                            }
                        case 5:
                            {
                                if (!_geotechnicalAsset.IsOffNetwork)
                                {
                                    Location = _endLocation;
                                    LocationIamsViewModel = _endLocationIamsFormViewModel;
                                    DisplayLayers(false, true);
                                }
                                break;
                            }
                        case 6:
                            {
                                if (!_geotechnicalAsset.IsOffNetwork)
                                {
                                    SlopeGeometryFormViewModel = _endSlopeGeometryFormViewModel;
                                    DisplayLayers(false, false);
                                }
                                break;
                            }
                    }
                }

                // The Show flags are computed from PageIndex rather than stored, so their change
                // notifications must be raised by hand after every page change.
                RaisePropertyChanged(() => ShowInformationBox);
                RaisePropertyChanged(() => ShowDetails);
                RaisePropertyChanged(() => ShowLocation);
                RaisePropertyChanged(() => ShowLocationIams);
                RaisePropertyChanged(() => ShowSlopeGeometry);
                RaisePropertyChanged(() => ShowLinkLocations);
            }
        }

        /// <summary>
        /// True on every location page: page 1 for start or mid, and for the end page either 3
        /// off-network or 4 on-network in the start/end flow. Because &amp;&amp; binds tighter than
        /// ||, the off-network and on-network tests are the two alternatives under the start/end
        /// branch. For example, on-network start/end page 4 gives true and page 3 gives false.
        /// </summary>
        public bool ShowInformationBox =>
            (!ParametersViewModel.Parameters.IsLocatedByMidPoint
            && (_geotechnicalAsset.IsOffNetwork
                && (PageIndex == 1
                || PageIndex == 3)
            || (!_geotechnicalAsset.IsOffNetwork
                && (PageIndex == 1
                || PageIndex == 4))))
            || (ParametersViewModel.Parameters.IsLocatedByMidPoint
            && PageIndex == 1);

        public bool ShowDetails => PageIndex == 0;

        /// <summary>
        /// Covers the same location pages as ShowInformationBox; page 1 needs no flag test because
        /// it is the first location page in both flows.
        /// </summary>
        public bool ShowLocation => PageIndex == 1
            || (!ParametersViewModel.Parameters.IsLocatedByMidPoint
            && ((_geotechnicalAsset.IsOffNetwork && PageIndex == 3)
            || (!_geotechnicalAsset.IsOffNetwork && PageIndex == 4)));

        /// <summary>
        /// No mid-point test is needed because the mid flow's IAM-IS page is 2, the same number as
        /// the start IAM-IS page; the mid flow never reaches page 5.
        /// </summary>
        public bool ShowLocationIams => !_geotechnicalAsset.IsOffNetwork
            && (PageIndex == 2
            || PageIndex == 5);

        /// <summary>
        /// Off-network slope pages are 2 and 4, and on-network slope pages are 3 and 6. In the
        /// mid-point flow, page 2 off-network and page 3 on-network are the mid slope page, so the
        /// same numbers serve both flows.
        /// </summary>
        public bool ShowSlopeGeometry => (_geotechnicalAsset.IsOffNetwork
            && (PageIndex == 2
            || PageIndex == 4))
            || (!_geotechnicalAsset.IsOffNetwork
            && (PageIndex == 3
            || PageIndex == 6));

        /// <summary>
        /// In the start/end flow the link page exists only when the parent has an end location:
        /// page 7 on-network or 5 off-network. In the mid-point flow it is the page after the mid
        /// slope (4 on-network, 3 off-network) whatever ParentHasEndLocation is. So an inventory
        /// item with no end location never shows it in the start/end flow.
        /// </summary>
        public bool ShowLinkLocations => !ParametersViewModel.Parameters.IsLocatedByMidPoint
            && ParentHasEndLocation
            && ((_geotechnicalAsset.IsOffNetwork
                && PageIndex == 5)
            || (!_geotechnicalAsset.IsOffNetwork
                && PageIndex == 7))
            || (ParametersViewModel.Parameters.IsLocatedByMidPoint
            && (_geotechnicalAsset.IsOffNetwork
                && PageIndex == 3
                || (!_geotechnicalAsset.IsOffNetwork
                && PageIndex == 4)));

        /// <summary>
        /// Subscriptions begin here and last until DisposeMessageTokens; the graphics object is
        /// created before Initialize adds parent data to it.
        /// </summary>
        public NewConditionItemViewModel(IGeotechnicalAssetsServiceFactory geotechnicalAssetsServiceFactory, IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory, IPicklistsServiceFactory picklistsServiceFactory, ISnapsServiceFactory snapsServiceFactory,
            IOffsetsServiceFactory offsetsServiceFactory, IPackagePersistenceServiceFactory packagePersistenceServiceFactory, IMvxNavigationService navigationService,
            IGeometriesService geometriesService, IConversionsService conversionsService, IGeolocatorService geolocatorService, IMvxMessenger messenger)
        {
            _geotechnicalAssetsServiceFactory = geotechnicalAssetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _snapsServiceFactory = snapsServiceFactory;
            _offsetsServiceFactory = offsetsServiceFactory;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;
            _navigationService = navigationService;
            _geometriesService = geometriesService;
            _conversionsService = conversionsService;
            _geolocatorService = geolocatorService;
            _messenger = messenger;

            _displayGraphicsMessageToken = _messenger.Subscribe<DisplayGraphicsMessage>(OnDisplayGraphics);
            _snapMessageToken = _messenger.Subscribe<SnapMessage>(OnSnap);
            _linkLocationsMessageToken = _messenger.Subscribe<LinkLocationsMessage>(OnLinkLocations);
            _previousPageMessageToken = _messenger.Subscribe<PreviousPageMessage>(OnPreviousPage);
            _nextPageMessageToken = _messenger.Subscribe<NextPageMessage>(OnNextPage);
            _saveMessageToken = _messenger.Subscribe<SaveMessage>(OnSave);
            _cancelFormMessageToken = _messenger.Subscribe<CancelFormMessage>(OnCancelForm);

            _newGraphics = new NewObjectGraphics();
            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
            LegendToggleCommand = new MvxAsyncCommand(() => LegendToggle());
            GetLocationCommand = new MvxAsyncCommand(() => GetLocationFromGps());
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so ParametersViewModel and its package id are
        /// ready when Initialize creates the services.
        /// </summary>
        public override void Prepare(NewConditionItemDetailsNavParam parameter)
        {
            base.Prepare();

            ParametersViewModel = new NewConditionItemDetailsNavParamViewModel(parameter);
        }

        public override async Task Initialize()
        {
            // Every service is created for the package id carried in the parameters.
            _geotechnicalAssetsService = _geotechnicalAssetsServiceFactory.Create(ParametersViewModel.Parameters.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(ParametersViewModel.Parameters.PackageId);
            _locationsService = _locationsServiceFactory.Create(ParametersViewModel.Parameters.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(ParametersViewModel.Parameters.PackageId);
            _snapsService = _snapsServiceFactory.Create(ParametersViewModel.Parameters.PackageId);
            _offsetsService = _offsetsServiceFactory.Create(ParametersViewModel.Parameters.PackageId);
            _persistenceService = _packagePersistenceServiceFactory.Create(ParametersViewModel.Parameters.PackageId);

            await base.Initialize();

            // _pageIndex is already 0, so this set returns early and does not read
            // _geotechnicalAsset, which is still null at this point.
            PageIndex = 0;

            // Only geotechnical asset and inventory item parents are handled. For an inventory
            // item the owning asset is also loaded, because IsOffNetwork and the initial map
            // extent are read from _geotechnicalAsset.
            switch (_parametersViewModel.Parameters.ParentType)
            {
                case EntityType.GeotechnicalAsset:
                    {
                        _geotechnicalAsset = await _geotechnicalAssetsService.GetAssetAsync(ParametersViewModel.Parameters.ParentId);
                        _parentGeometry = _geotechnicalAsset.Geometry;
                        _parentOffset = _geotechnicalAsset.Offset;
                        _subtitle = $"Locate condition item on GA_{_geotechnicalAsset.VisibleId}";
                        _parametersViewModel.Parameters.ParentVisibleId = _geotechnicalAsset.VisibleId;

                        break;
                    }
                case EntityType.InventoryItem:
                    {
                        _inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(ParametersViewModel.Parameters.ParentId);
                        _parametersViewModel.Parameters.ParentVisibleId = _inventoryItem.VisibleId;

                        // Example: StartChainage 250 and EndChainage 100 give a flip, so the line
                        // is reversed to run from 100 and _chainageToAdd is 100. StartChainage 100
                        // and EndChainage 250 keep the line and also give 100. A null chainage
                        // makes the comparison false, so the start branch runs, and the chainage
                        // it reads must have a value or .Value throws.
                        _isParentStartEndFlipped = _inventoryItem.StartChainage > _inventoryItem.EndChainage;
                        if (_isParentStartEndFlipped)
                        {
                            // The cast requires the stored geometry to parse as a LineString.
                            var inventoryItemLineString = (LineString)_conversionsService.GetGeometryFromString(_inventoryItem.Geometry);
                            _chainageToAdd = (int)_inventoryItem.EndChainage.Value;
                            _parentGeometry = _conversionsService.ReverseLineString(inventoryItemLineString).ToString();
                        }
                        else
                        {
                            _chainageToAdd = (int)_inventoryItem.StartChainage.Value;
                            _parentGeometry = _inventoryItem.Geometry;
                        }
                        _parentOffset = _inventoryItem.Offset;
                        _subtitle = $"Locate condition item on INV_{_inventoryItem.VisibleId}";
                        ParentHasEndLocation = _inventoryItem.EndLocation.HasValue;

                        _geotechnicalAsset = await _geotechnicalAssetsService.GetAssetAsync(_inventoryItem.GeotechnicalAsset.Value);
                        // Inventory item parents also have their asset's offset drawn as
                        // grandParentGeometry.
                        _newGraphics.grandParentGeometry = _geotechnicalAsset.Offset;

                        break;
                    }
            }

            // With no parent geometry, the parent is drawn from its start location instead. This
            // branch reads _inventoryItem, so it relies on an inventory item parent that has a
            // start location.
            if (_parentGeometry == null)
            {
                var parentStartLocation = await _locationsService.GetLocationAsync(_inventoryItem.StartLocation.Value);
                _newGraphics = AssignExistingGraphics(_newGraphics, parentStartLocation);
            }
            else
            {
                // The graphics draw the parent's offset line, not _parentGeometry.
                _newGraphics.parentGeometry = _parentOffset;
            }
            _newGraphics.parentType = _parametersViewModel.Parameters.ParentType;

            _newConditionItemInitialDetailsFormViewModel = new NewConditionItemInitialDetailsFormViewModel(
                _messenger, ParametersViewModel, _subtitle);
            await _newConditionItemInitialDetailsFormViewModel.Initialize();

            // Fetched once to give every new slope geometry the Intermediate picklist id; OnSave
            // sets the id again on the records it keeps.
            var intermediateSlopeType = await _picklistsService.GetPicklistAsync("Intermediate");

            _startLocation = new LocationExtended();
            _startLocationViewModel = new LocationViewModel(_startLocation)
            {
                Type = "Start"
            };

            // All three location forms receive _pageIndex, which is 0 here. After that, OnNextPage
            // and OnPreviousPage move their page index in step with this one.
            _startLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger, _startLocationViewModel,
                EntityType.ConditionItem, _newGraphics, _pageIndex, "Start location", _subtitle, _parentGeometry, _chainageToAdd, false,
                _geotechnicalAsset.IsOffNetwork, ParentHasEndLocation);
            _startLocationIamsFormViewModel = new LocationIamsViewModel(_startLocation, _messenger, _snapsService, _newGraphics, _pageIndex,
                "Start location IAM-IS", _subtitle, false, false)
            {
                Type = "Start"
            };

            // Only the location form is initialised here. Each IAM-IS form is initialised later by
            // InitialiseIamsFormViewModels, after a snap or after a next page when the parent has
            // no end location.
            await _startLocationFormViewModel.Initialize();

            _startSlopeGeometry = new SlopeGeometryExtended
            {
                Type = intermediateSlopeType.Id
            };
            _startSlopeGeometryFormViewModel = new SlopeGeometryFormViewModel(_messenger, _picklistsService, _startSlopeGeometry, EntityType.ConditionItem,
                "Start", $"Start slope geometry ", _subtitle, null, _parametersViewModel, null, true, false);
            await _startSlopeGeometryFormViewModel.Initialize();

            _midLocation = new LocationExtended();
            _midLocationViewModel = new LocationViewModel(_midLocation)
            {
                Type = "Mid"
            };
            _midLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger, _midLocationViewModel,
                EntityType.ConditionItem, _newGraphics, _pageIndex, "Mid location", _subtitle, _parentGeometry, _chainageToAdd, false,
                _geotechnicalAsset.IsOffNetwork, ParentHasEndLocation);
            _midLocationIamsFormViewModel = new LocationIamsViewModel(_midLocation, _messenger, _snapsService, _newGraphics, _pageIndex,
                "Mid location IAM-IS", _subtitle, false, false)
            {
                Type = "Mid"
            };

            await _midLocationFormViewModel.Initialize();

            _midSlopeGeometry = new SlopeGeometryExtended
            {
                Type = intermediateSlopeType.Id
            };
            _midSlopeGeometryFormViewModel = new SlopeGeometryFormViewModel(_messenger, _picklistsService, _midSlopeGeometry, EntityType.ConditionItem,
                "Mid", $"Mid slope geometry ", _subtitle, null, _parametersViewModel, null, false, false);
            await _midSlopeGeometryFormViewModel.Initialize();

            _endLocation = new LocationExtended();
            _endLocationViewModel = new LocationViewModel(_endLocation)
            {
                Type = "End"
            };
            _endLocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger, _endLocationViewModel,
                EntityType.ConditionItem, _newGraphics, _pageIndex, "End location", _subtitle, _parentGeometry, _chainageToAdd, false,
                _geotechnicalAsset.IsOffNetwork, ParentHasEndLocation);
            _endLocationIamsFormViewModel = new LocationIamsViewModel(_endLocation, _messenger, _snapsService, _newGraphics, _pageIndex,
                "End location IAM-IS", _subtitle, false, false)
            {
                Type = "End"
            };

            await _endLocationFormViewModel.Initialize();

            _endSlopeGeometry = new SlopeGeometryExtended
            {
                Type = intermediateSlopeType.Id
            };

            _endSlopeGeometryFormViewModel = new SlopeGeometryFormViewModel(_messenger, _picklistsService, _endSlopeGeometry, EntityType.ConditionItem, 
                "End", $"End slope geometry ", _subtitle, null, _parametersViewModel, null, !ParentHasEndLocation, false);
            await _endSlopeGeometryFormViewModel.Initialize();

            // The start set is bound by default; the PageIndex setter replaces these bindings as
            // pages change.
            Location = _startLocation;
            LocationViewModel = _startLocationViewModel;
            LocationFormViewModel = _startLocationFormViewModel;
            LocationIamsViewModel = _startLocationIamsFormViewModel;
            SlopeGeometryFormViewModel = _startSlopeGeometryFormViewModel;

            // The link form gets the same start, mid and end LocationExtended objects the location
            // forms were built on, together with the shared graphics and the parent line and
            // chainage.
            LinkLocationsFormViewModel = new LinkLocationsFormViewModel(_geometriesService, _offsetsService, _picklistsService, _messenger,
                _startLocation, _midLocation, _endLocation, _newGraphics, EntityType.ConditionItem, "Link locations", _subtitle, null, null,
                _parametersViewModel.Parameters.ConditionItem, _parentGeometry, _chainageToAdd, ParentHasEndLocation);
            await _linkLocationsFormViewModel.Initialize();
        }

        /// <summary>
        /// Builds the map each time the view appears. The steps are: basemap from persistence, an
        /// initial viewpoint from the asset's extent, the aerial and package layers, then a
        /// Geotechnical group layer holding the asset and condition item feature collections.
        /// </summary>
        public override async void ViewAppearing()
        {
            PopupViewModel = new PopupViewModel(_navigationService, ParametersViewModel.Parameters.PackageId);

            // The asset extent becomes a polyline that is round-tripped through JSON to produce an
            // ArcGIS geometry for the viewpoint.
            var initialMapLineStringGeometry = Esri.ArcGISRuntime.Geometry.Geometry.FromJson(new SimpleLineStringGeometry(
                new InitialMapGeometryExtent(_geotechnicalAsset).GeometryExtent).Polyline.ToJson());

            Map = new Map(new Basemap(_persistenceService.GetBaseMap()))
            {
                InitialViewpoint = new Viewpoint(initialMapLineStringGeometry)
            };
            BackgroundGrid = new BackgroundGrid()
            {
                Color = Mapping.BASE_MAP_BACKGROUND_COLOR,
                GridLineColor = Mapping.GRID_LINE_COLOR,
                GridLineWidth = Mapping.GRID_LINE_WIDTH
            };
            // The legend is given the operational layers of the map as it stands before the aerial
            // and package layers are applied.
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);
            // The persistence service returns the map to use, so the property is reassigned after
            // each call.
            Map = _persistenceService.GetAerialPhotographyLayer(Map);
            Map = await _persistenceService.GetMapLayers(Map);

            try
            {
                await _persistenceService.GenerateFeatureCollectionLayers();

                var assetsFeatureCollectionLayer = _persistenceService.AssetsFeatureCollectionLayer;
                var conditionsFeatureCollectionLayer = _persistenceService.ConditionItemsFeatureCollectionLayer;

                var geotechnicalGroupLayer = new GroupLayer()
                {
                    Id = "Geotechnical",
                    Name = "Geotechnical"
                };
                geotechnicalGroupLayer.Layers.Add(assetsFeatureCollectionLayer);
                geotechnicalGroupLayer.Layers.Add(conditionsFeatureCollectionLayer);

                Map.OperationalLayers.Add(geotechnicalGroupLayer);
            }
            catch (Exception)
            {
                /* Bad practise; however, should not be trying to set up 
                    geotechnical layers for an empty map. */
            }

            base.ViewAppearing();

            // Raised last so the view draws the parent graphics prepared in Initialize onto the
            // finished map.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system title-bar back button while this view is shown.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// Disposes the per-package services created in Initialize before the base teardown.
        /// </summary>
        public override void ViewDisappeared()
        {
            _geotechnicalAssetsService.Dispose();
            _inventoryItemsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _persistenceService.Dispose();

            base.ViewDisappeared();
        }

        public void ZoomIn()
        {
            ZoomInEvent?.Invoke();
        }

        public void ZoomOut()
        {
            ZoomOutEvent?.Invoke();
        }

        /// <summary>
        /// Flips the legend flag on LegendViewModel and raises a ShowLegend change notification
        /// from this view model.
        /// </summary>
        public async Task LegendToggle()
        {
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;

            await RaisePropertyChanged("ShowLegend");
        }

        /// <summary>
        /// A GPS failure is reported through InformationInteraction with a do-nothing callback
        /// instead of being thrown back to the command.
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
                var informationMessage = new InformationMessage()
                {
                    Message = e.Message,
                    Callback = () => { }
                };
                _informationInteraction.Raise(informationMessage);
            }
        }

        /// <summary>
        /// Queries the popup view model for each top-level feature layer, then for the Condition
        /// items layer inside the Geotechnical group, which also needs the picklists service.
        /// </summary>
        public async Task DisplayPopup(SimplePointGeometry pickedPoint)
        {
            foreach (var operationalLayer in Map.OperationalLayers)
            {
                if (operationalLayer is FeatureLayer featureLayer)
                {
                    await PopupViewModel.DisplayPopup(pickedPoint, featureLayer);
                }
            }

            if (Map.OperationalLayers["Geotechnical"] is GroupLayer groupLayer)
            {
                var conditionFeatureLayer = groupLayer.Layers["Condition items"] as FeatureCollectionLayer;
                await PopupViewModel.DisplayPopup(pickedPoint, conditionFeatureLayer, EntityType.ConditionItem, _picklistsService);
            }
        }

        /// <summary>
        /// Coordinates are written only on a location page: page 1 for start or mid, or the end
        /// page (4 on-network, 3 off-network) in the start/end flow. They are rounded to 5 decimal
        /// places, so 451234.567891 becomes 451234.56789, and a null point clears them. The
        /// graphics are then rebuilt from Location's coordinates on any page.
        /// </summary>
        public void OnPickedPointChange(SimplePointGeometry pickedPoint)
        {
            if (PageIndex == 1
                || (PageIndex == 4 && !_geotechnicalAsset.IsOffNetwork && !ParametersViewModel.Parameters.IsLocatedByMidPoint)
                || (PageIndex == 3 && _geotechnicalAsset.IsOffNetwork && !ParametersViewModel.Parameters.IsLocatedByMidPoint))
            {
                LocationViewModel.GpsEasting = pickedPoint != null ? Math.Round(pickedPoint.x, 5) : default(decimal?);
                LocationViewModel.GpsNorthing = pickedPoint != null ? Math.Round(pickedPoint.y, 5) : default(decimal?);
            }

            AssignNewConditionItemGraphics(new SimplePoint
            {
                GpsEasting = Location.GpsEasting,
                GpsNorthing = Location.GpsNorthing
            });
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Uses the same rounding as OnPickedPointChange. A returned point must carry both
        /// coordinates, and the unrounded point is what goes into the graphics. The method is async
        /// void, so failures are caught here and shown through InformationInteraction.
        /// </summary>
        public async void OnGetLocationFromGpsClicked()
        {
            try
            {
                var currentPoint = await _geolocatorService.GetCurrentPosition();

                LocationViewModel.GpsEasting = currentPoint != null ? Math.Round(currentPoint.GpsEasting.Value, 5) : default(decimal?);
                LocationViewModel.GpsNorthing = currentPoint != null ? Math.Round(currentPoint.GpsNorthing.Value, 5) : default(decimal?);

                AssignNewConditionItemGraphics(currentPoint);
                DisplayGraphicsEvent?.Invoke(_newGraphics);
            }
            catch (Exception e)
            {
                var informationMessage = new InformationMessage
                {
                    Message = e.Message,
                    Callback = () => { }
                };
                _informationInteraction.Raise(informationMessage);
            }
        }

        /// <summary>
        /// Clearing the coordinates also turns snapping off, and the CanSnap change is raised by
        /// hand.
        /// </summary>
        public void ClearLocation()
        {
            LocationViewModel.GpsEasting = null;
            LocationViewModel.GpsNorthing = null;
            LocationFormViewModel.CanSnap = false;
            LocationFormViewModel.RaisePropertyChanged("CanSnap");
        }

        /// <summary>
        /// Draws a parent that has no geometry as its start location. The picked point is always
        /// set. When both snapped coordinates exist, it also sets a snapped point carrying the
        /// parent's chainage and a line from the snap to the picked point. DistanceOp.NearestPoints
        /// on two points returns those two coordinates, so the line joins them.
        /// </summary>
        private NewObjectGraphics AssignExistingGraphics(NewObjectGraphics newGraphics, Cydaria.Cobalt.SDK.Models.Network.Locations.Location parentStartLocation)
        {
            var parentStartSimplePoint = new SimplePoint()
            {
                GpsEasting = parentStartLocation.GpsEasting,
                GpsNorthing = parentStartLocation.GpsNorthing
            };

            if (parentStartLocation.SnapEastingOS.HasValue && parentStartLocation.SnapNorthingOS.HasValue)
            {
                var parentStartSnappedPoint = new SimplePoint()
                {
                    GpsEasting = parentStartLocation.SnapEastingOS,
                    GpsNorthing = parentStartLocation.SnapNorthingOS
                };

                var parentStartSnapPoint = _conversionsService.GetPointGeometryFromSimplePoint(parentStartSnappedPoint);
                var parentPickedPoint = _conversionsService.GetPointGeometryFromSimplePoint(parentStartSimplePoint);
                var parentLineLineString = new LineString(DistanceOp.NearestPoints(parentStartSnapPoint, parentPickedPoint));

                var newParentStartSnappedPoint = new SnappedPoint
                {
                    GpsEasting = parentStartLocation.SnapEastingOS,
                    GpsNorthing = parentStartLocation.SnapNorthingOS,
                    Chainage = parentStartLocation.Chainage,
                    LinePointGeometry = parentLineLineString
                };

                newGraphics.parentSnappedPoint = newParentStartSnappedPoint;
            }

            newGraphics.parentPickedPoint = parentStartSimplePoint;

            return newGraphics;
        }

        /// <summary>
        /// Puts the picked point in the slot for the current location page and clears the slots of
        /// the other flow. The start/end flow clears the mid points on every call, and the mid page
        /// clears the start and end points. On pages that are not location pages only the offset
        /// changes; it is cleared on every call.
        /// </summary>
        private void AssignNewConditionItemGraphics(SimplePoint pickedPoint)
        {
            if (!_parametersViewModel.Parameters.IsLocatedByMidPoint)
            {
                _newGraphics.midPickedPoint = null;
                _newGraphics.midSnappedPoint = null;
                switch (PageIndex)
                {
                    case 1:
                        {
                            _newGraphics.isStartLocationPage = true;
                            _newGraphics.isEndLocationPage = false;
                            _newGraphics.startPickedPoint = pickedPoint;
                            break;
                        }
                    case 4:
                        {
                            if (!_geotechnicalAsset.IsOffNetwork)
                            {
                                _newGraphics.isStartLocationPage = false;
                                _newGraphics.isEndLocationPage = true;
                                _newGraphics.endPickedPoint = pickedPoint;
                            }
                            break;
                        }
                    case 3:
                        {
                            if (_geotechnicalAsset.IsOffNetwork)
                            {
                                _newGraphics.isStartLocationPage = false;
                                _newGraphics.isEndLocationPage = true;
                                _newGraphics.endPickedPoint = pickedPoint;
                            }
                            break;
                        }
                }
            }
            else
            {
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

            _newGraphics.offset = null;
        }

        private void OnDisplayGraphics(DisplayGraphicsMessage obj)
        {
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Matches top-level operational layers by display name, so layers nested in group layers
        /// or under other names are left unchanged.
        /// </summary>
        private void DisplayLayers(bool displayOsLayer, bool displayIamsLayer)
        {
            foreach (var layer in Map.OperationalLayers)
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
        /// The graphics are redrawn only after the IAM-IS form has been initialised again.
        /// </summary>
        private async void OnSnap(SnapMessage msg)
        {
            await InitialiseIamsFormViewModels();

            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Re-initialises the IAM-IS form for the location just placed; that form's page comes next
        /// (start 1 to 2, end 4 to 5, mid 1 to 2). Off-network items have no IAM-IS page and are
        /// skipped.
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
                        {
                            if (!_geotechnicalAsset.IsOffNetwork)
                            {
                                await _startLocationIamsFormViewModel.Initialize();
                            }
                            break;
                        }
                    case 4:
                        {
                            if (!_geotechnicalAsset.IsOffNetwork)
                            {
                                await _endLocationIamsFormViewModel.Initialize();
                            }
                            break;
                        }
                }
            }
        }

        private void OnLinkLocations(LinkLocationsMessage msg)
        {
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Stops at page 0. The six location and IAM-IS forms are moved back with it so their page
        /// index stays in step with this one.
        /// </summary>
        private void OnPreviousPage(PreviousPageMessage msg)
        {
            if (PageIndex != 0)
            {
                PageIndex--;

                _startLocationFormViewModel.PageIndex--;
                _startLocationIamsFormViewModel.PageIndex--;

                _midLocationFormViewModel.PageIndex--;
                _midLocationIamsFormViewModel.PageIndex--;

                _endLocationFormViewModel.PageIndex--;
                _endLocationIamsFormViewModel.PageIndex--;
            }
        }

        /// <summary>
        /// Runs with the page being left, before the increment. So when the parent has no end
        /// location, this initialises the IAM-IS form for that page, as OnSnap does.
        /// </summary>
        private async void OnNextPage(NextPageMessage msg)
        {
            if (!ParentHasEndLocation)
            {
                await InitialiseIamsFormViewModels();

                DisplayGraphicsEvent?.Invoke(_newGraphics);
            }

            PageIndex++;

            _startLocationFormViewModel.PageIndex++;
            _startLocationIamsFormViewModel.PageIndex++;
            // IsLocatedByMidPoint lives on the ParametersViewModel that the details form was also
            // given, so each advance re-raises it on the location forms.
            await _startLocationFormViewModel.RaisePropertyChanged("IsLocatedByMidPoint");

            _midLocationFormViewModel.PageIndex++;
            _midLocationIamsFormViewModel.PageIndex++;
            await _midLocationFormViewModel.RaisePropertyChanged("IsLocatedByMidPoint");

            _endLocationFormViewModel.PageIndex++;
            _endLocationIamsFormViewModel.PageIndex++;
            await _endLocationFormViewModel.RaisePropertyChanged("IsLocatedByMidPoint");

            // Linking is offered only in the start/end flow, and the link form is also given the
            // flag itself.
            _linkLocationsFormViewModel.CanLink = !_parametersViewModel.IsLocatedByMidPoint;
            await _linkLocationsFormViewModel.RaisePropertyChanged("CanLink");
            _linkLocationsFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            await _linkLocationsFormViewModel.RaisePropertyChanged("IsLocatedByMidPoint");
        }

        /// <summary>
        /// Copies the wizard's results into the shared navigation parameters, then submits. Start
        /// fields go into the condition item unless the item is mid-located and the parent lacks an
        /// end location. End fields go in when CreateEnd is set, or when the item is mid-located
        /// and the parent has an end location.
        /// </summary>
        private async void OnSave(SaveMessage msg)
        {
            var intermediateType = await _picklistsService.GetPicklistAsync("Intermediate");
            var statusType = await _picklistsService.GetPicklistAsync(Statuses.Entered.ToString());

            if (!_parametersViewModel.IsLocatedByMidPoint || ParentHasEndLocation)
            {
                _parametersViewModel.Parameters.ConditionItem.StartLocation = _startLocation.Id;
                _parametersViewModel.Parameters.ConditionItem.StartEasting = _startLocation.GpsEasting;
                _parametersViewModel.Parameters.ConditionItem.StartNorthing = _startLocation.GpsNorthing;
                _parametersViewModel.Parameters.ConditionItem.StartChainage = _startLocation.Chainage;
            }

            // CreateEnd is read before the mid-point block resets it, so the reset only affects
            // later readers of the parameters.
            if (_parametersViewModel.CreateEnd)
            {
                _parametersViewModel.Parameters.ConditionItem.EndLocation = _endLocation.Id;
                _parametersViewModel.Parameters.ConditionItem.EndEasting = _endLocation.GpsEasting;
                _parametersViewModel.Parameters.ConditionItem.EndNorthing = _endLocation.GpsNorthing;
                _parametersViewModel.Parameters.ConditionItem.EndChainage = _endLocation.Chainage;
            }

            // Example: mid-located on a parent with an end location copies the start and end
            // fields, stores MidLocation and clears CreateEnd. With no parent end location the
            // start fields are skipped, and the end fields are copied only if CreateEnd was set.
            if (_parametersViewModel.IsLocatedByMidPoint)
            {
                if (ParentHasEndLocation)
                {
                    _parametersViewModel.Parameters.ConditionItem.EndLocation = _endLocation.Id;
                    _parametersViewModel.Parameters.ConditionItem.EndEasting = _endLocation.GpsEasting;
                    _parametersViewModel.Parameters.ConditionItem.EndNorthing = _endLocation.GpsNorthing;
                    _parametersViewModel.Parameters.ConditionItem.EndChainage = _endLocation.Chainage;
                }

                _parametersViewModel.Parameters.MidLocation = _midLocation;
                if (_parametersViewModel.CreateMidSlopeGeometry)
                {
                    _parametersViewModel.Parameters.MidSlopeGeometry = _midSlopeGeometry;
                    _parametersViewModel.Parameters.MidSlopeGeometry.Type = intermediateType.Id;
                    _parametersViewModel.Parameters.MidSlopeGeometry.Status = statusType.Id;
                    _parametersViewModel.Parameters.MidSlopeGeometry.Chainage = _midLocation.Chainage;
                }

                _parametersViewModel.CreateEnd = false;
            }

            // The start and end location objects are attached in every case, including the
            // mid-point flow where their pages are never shown.
            _parametersViewModel.Parameters.StartLocation = _startLocation;
            _parametersViewModel.Parameters.EndLocation = _endLocation;

            // Each kept slope geometry is stamped with the Intermediate type, the Entered status
            // and the chainage of its own location.
            if (_parametersViewModel.CreateStartSlopeGeometry)
            {
                _parametersViewModel.Parameters.StartSlopeGeometry = _startSlopeGeometry;
                _parametersViewModel.Parameters.StartSlopeGeometry.Type = intermediateType.Id;
                _parametersViewModel.Parameters.StartSlopeGeometry.Status = statusType.Id;
                _parametersViewModel.Parameters.StartSlopeGeometry.Chainage = _startLocation.Chainage;
            }

            if (_parametersViewModel.CreateEndSlopeGeometry)
            {
                _parametersViewModel.Parameters.EndSlopeGeometry = _endSlopeGeometry;
                _parametersViewModel.Parameters.EndSlopeGeometry.Type = intermediateType.Id;
                _parametersViewModel.Parameters.EndSlopeGeometry.Status = statusType.Id;
                _parametersViewModel.Parameters.EndSlopeGeometry.Chainage = _endLocation.Chainage;
            }

            // Passed on so the details screen receives the same ParentHasEndLocation value used
            // here.
            _parametersViewModel.Parameters.ParentHasEndLocation = ParentHasEndLocation;
            await SubmitAsync();
        }

        /// <summary>
        /// Asks the user to confirm losing changes. Only on confirmation does it unsubscribe, close
        /// the map layer connection, close this view and open the condition items list for the same
        /// parent; declining leaves the wizard untouched.
        /// </summary>
        private void OnCancelForm(CancelFormMessage msg)
        {
            ConfirmationMessage confirmationMessage = new ConfirmationMessage()
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async (bool ok) =>
                {
                    if (ok)
                    {
                        DisposeMessageTokens();
                        _persistenceService.CloseMapLayersConnection();
                        // This view is closed before the list is opened.
                        await _navigationService.Close(this);
                        await _navigationService.Navigate<ConditionItemsViewModel, Models.ConditionItems.ConditionItemsNavParam>
                           (new Models.ConditionItems.ConditionItemsNavParam
                           {
                               PackageId = _parametersViewModel.Parameters.PackageId,
                               ParentId = _parametersViewModel.Parameters.ParentId,
                               ParentVisibleId = _parametersViewModel.Parameters.ParentVisibleId,
                               ParentType = _parametersViewModel.Parameters.ParentType
                           });
                    }
                }
            };
            _confirmationInteraction.Raise(confirmationMessage);
        }

        /// <summary>
        /// Unsubscribes before navigating, so messages raised from the details screen no longer
        /// reach this instance. The same Parameters object is passed on with everything OnSave
        /// filled in.
        /// </summary>
        public async Task SubmitAsync()
        {
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            await _navigationService.Navigate<NewConditionItemDetailsViewModel, NewConditionItemDetailsNavParam>(ParametersViewModel.Parameters);
        }

        /// <summary>
        /// Called from both exits, save and cancel, to end every subscription made in the
        /// constructor.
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
