/*
 * Lets the user move an existing inventory item's start, mid and end locations through a paged
 * wizard over a map, then saves the result or hands it on to activity selection. Initialize loads
 * the item, its parent asset and its stored locations, then builds a location form and an IAM-IS
 * form for each of the three locations, plus a link-locations form, all drawing into one shared
 * NewObjectGraphics object. Child forms report back through messenger messages (next, previous,
 * snap, save, cancel), and PageIndex decides which location and form are current and which map
 * layers are visible. Every exit path disposes the message tokens and closes the map-layer
 * connection before navigating.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.Constants;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Offsets;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.LinkLocations;
 using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Cydaria.Cobalt.App.Models.Geometries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Geometry;
using NetTopologySuite.Geometries;
using Esri.ArcGISRuntime.UI;
using CobaltSimplePoint = Cydaria.Cobalt.SDK.Models.Network.Points.SimplePoint;

namespace Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItem
{
    /*
     * This class is a modified version of NewInventoryItemViewModel where user can edit inventory item locations.
     */
    public class EditInventoryItemLocationsViewModel : MvxViewModel<EditInventoryItemLocationsNavParam>
    {
        // After this user is navigated away from this view. Therefore messages must be disposed in this class
        // confirmation
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();

        /// <summary>
        /// Raised by OnSave to offer the default activity and by OnCancelForm to confirm discarding
        /// changes; the view answers through the message's ConfirmationCallback with a bool.
        /// </summary>
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        // information
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();

        /// <summary>
        /// Used to show GPS errors; the callback is empty because the message only informs and
        /// needs no follow-up.
        /// </summary>
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        // Navigation service : Navigate from one view to another view
        private readonly IMvxNavigationService _navigationService;

        // service factories : create services that will be used in this view model 
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly ISnapsServiceFactory _snapsServiceFactory;
        private readonly IOffsetsServiceFactory _offsetsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        /// <summary>
        /// The persistence service built from this factory supplies the basemap, the map layers and
        /// the feature collection layers, and its map-layer connection is closed before each
        /// navigation away from this view.
        /// </summary>
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;

        // services : they are created using thier respective factories
        private ActivitiesService _activitiesService;
        /// <summary>
        /// These stay null until Initialize creates them for the package id from the navigation
        /// parameter, so no handler that uses them can run before Initialize.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private SnapsService _snapsService;
        private OffsetsService _offsetsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        private PackagePersistenceService _persistenceService;

        //Services 
        private readonly IGeometriesService _geometriesService;
        /// <summary>
        /// Used only in OnOkClicked, to parse the item's geometry string into a LineString and to
        /// reverse it.
        /// </summary>
        private readonly IConversionsService _conversionsService;
        private readonly IGeolocatorService _geolocatorService;
        private readonly IMvxMessenger _messenger;
        // used to dispose messages
        private readonly MvxSubscriptionToken _displayGraphicsMessageToken;
        /// <summary>
        /// The tokens are kept in fields because an MvvmCross messenger subscription lasts only as
        /// long as its token is alive; DisposeMessageTokens ends all seven explicitly so that
        /// messages sent after navigation no longer reach this instance.
        /// </summary>
        private readonly MvxSubscriptionToken _snapMessageToken;
        private readonly MvxSubscriptionToken _linkLocationsMessageToken;
        private readonly MvxSubscriptionToken _previousPageMessageToken;
        private readonly MvxSubscriptionToken _nextPageMessageToken;
        private readonly MvxSubscriptionToken _saveMessageToken;
        private readonly MvxSubscriptionToken _cancelFormMessageToken;

        // navigation parameter
        private EditInventoryItemLocationsNavParam _parameter;

        // data used to display map graphics
        private readonly NewObjectGraphics _newGraphics;

        // Command : command to execute when map or button get tapped on UI
        public IMvxCommand ZoomInCommand { get; private set; }
        /// <summary>
        /// ZoomIn and ZoomOut only raise events for the view to act on; LegendToggle and
        /// GetLocation are async because they await property-change notification and the
        /// geolocator.
        /// </summary>
        public IMvxCommand ZoomOutCommand { get; private set; }
        public IMvxAsyncCommand LegendToggleCommand { get; private set; }
        public IMvxAsyncCommand GetLocationCommand { get; private set; }
        

        // map variables
        public delegate void ZoomInAction();
        /// <summary>
        /// All of these events are invoked with ?.Invoke, so raising one with no subscriber does
        /// nothing.
        /// </summary>
        public event ZoomInAction ZoomInEvent;
        public delegate void ZoomOutAction();
        public event ZoomOutAction ZoomOutEvent;
        public delegate void DisplayGpsAction();
        public event DisplayGpsAction DisplayGpsEvent;
        public delegate void DisplayGraphicsAction(NewObjectGraphics graphics);
        /// <summary>
        /// Each invocation passes the same _newGraphics instance, so a subscriber always receives
        /// whatever the forms and AssignNewInventoryItemGraphics last wrote into it.
        /// </summary>
        public event DisplayGraphicsAction DisplayGraphicsEvent;
        /// <summary>
        /// Set only by GetLocationFromGps, just before DisplayGpsEvent is raised.
        /// </summary>
        private CobaltSimplePoint _currentPoint;
        public CobaltSimplePoint CurrentPoint
        {
            get { return _currentPoint; }
            private set => SetProperty(ref _currentPoint, value);
        }

        /// <summary>
        /// Rebuilt on every ViewAppearing, together with its basemap, operational layers and
        /// legend.
        /// </summary>
        private Map _map;
        public Map Map
        {
            get { return _map; }
            private set => SetProperty(ref _map, value);
        }

        private BackgroundGrid _backgroundGrid;
        public BackgroundGrid BackgroundGrid
        {
            get { return _backgroundGrid; }
            private set => SetProperty(ref _backgroundGrid, value);
        }

        /// <summary>
        /// Assigned once in Initialize; the Show* properties and the PageIndex setter dereference
        /// it and _parentGeotechnicalAsset, so they depend on Initialize having run.
        /// </summary>
        private NewInventoryItemDetailsNavParamViewModel _parametersViewModel;
        public NewInventoryItemDetailsNavParamViewModel ParametersViewModel
        {
            get { return _parametersViewModel; }
            protected set { _parametersViewModel = value; }
        }

        /// <summary>
        /// Receives the same ParametersViewModel, so edits on the details page act on the very item
        /// object this view model later saves.
        /// </summary>
        private NewInventoryItemInitialDetailsFormViewModel _inventoryItemInitialDetailsFormViewModel;
        public NewInventoryItemInitialDetailsFormViewModel InventoryItemInitialDetailsFormViewModel
        {
            get => _inventoryItemInitialDetailsFormViewModel;
            private set => SetProperty(ref _inventoryItemInitialDetailsFormViewModel, value);
        }


        /// <summary>
        /// Built in Initialize from the parent asset's VisibleId and handed to every form as its
        /// subtitle.
        /// </summary>
        private string _subtitle;
        /// <summary>
        /// Its IsOffNetwork flag decides the page layout, which IAM-IS forms are initialised and
        /// whether snap coordinates are cleared on save.
        /// </summary>
        private GeotechnicalAssetExtended _parentGeotechnicalAsset;
        private SDK.Models.Network.Locations.Location _location;
        /// <summary>
        /// The location model of the current page; OnPickedPointChange reads its coordinates to
        /// place the picked-point graphic.
        /// </summary>
        public SDK.Models.Network.Locations.Location Location
        {
            get => _location;
            private set => SetProperty(ref _location, value);
        }
        /// <summary>
        /// The three stored location models that OnSave copies into the item and OnOkClicked writes
        /// back; the mid model is a new empty LocationExtended when the item had no mid location.
        /// </summary>
        private Models.Locations.LocationExtended _startLocationExtended;
        private Models.Locations.LocationExtended _midLocationExtended;
        private Models.Locations.LocationExtended _endLocationExtended;

        #region Location
        /// <summary>
        /// The current location view model; OnPickedPointChange, OnGetLocationFromGpsClicked and
        /// ClearLocation write to whichever one PageIndex has made current.
        /// </summary>
        private LocationViewModel _locationViewModel;
        public LocationViewModel LocationViewModel
        {
            get => _locationViewModel;
            private set => SetProperty(ref _locationViewModel, value);
        }

        /// <summary>
        /// Held privately so the PageIndex setter can swap the matching one into the public
        /// property when the page changes.
        /// </summary>
        private LocationViewModel _startLocationViewModel;
        private LocationViewModel _midLocationViewModel;
        private LocationViewModel _endLocationViewModel;

        private LocationFormViewModel _locationFormViewModel;
        public LocationFormViewModel LocationFormViewModel
        {
            get => _locationFormViewModel;
            private set => SetProperty(ref _locationFormViewModel, value);
        }

        private LocationFormViewModel _startLocationFormViewModel;
        private LocationFormViewModel _midLocationFormViewModel;
        private LocationFormViewModel _endLocationFormViewModel;

        /// <summary>
        /// Swapped by the PageIndex setter onto the IAM-IS page of the start, mid or end location.
        /// </summary>
        private LocationIamsViewModel _locationIamsViewModel;
        public LocationIamsViewModel LocationIamsViewModel
        {
            get => _locationIamsViewModel;
            private set => SetProperty(ref _locationIamsViewModel, value);
        }

        private LocationIamsViewModel _startLocationIamsFormViewModel;
        private LocationIamsViewModel _midLocationIamsFormViewModel;
        private LocationIamsViewModel _endLocationIamsFormViewModel;
        #endregion

        /// <summary>
        /// Created in Initialize with all three location models and the item, so linking sees the
        /// same objects the location pages edit.
        /// </summary>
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

        /// <summary>
        /// Recreated in ViewAppearing for each new Map; LegendToggle flips its ShowLegend flag.
        /// </summary>
        private LegendViewModel _legendViewModel;
        public LegendViewModel LegendViewModel
        {
            get => _legendViewModel;
            private set => SetProperty(ref _legendViewModel, value);
        }

        /// <summary>
        /// Never changed after Initialize; OnOkClicked uses it to decide whether the mid location
        /// is updated, added or deleted, and OpenSelectActivity passes it on.
        /// </summary>
        private bool _isLocatedByMidPointInitial; // was the inventory item originally located by a mid point
        /// <summary>
        /// Page layout by mode: on network without a mid point it is 0 details, 1 start, 2 start
        /// IAM-IS, 3 end, 4 end IAM-IS, 5 link; off network without a mid point it is 0 details, 1
        /// start, 2 end, 3 link; with a mid point it is 0 details, 1 mid, then 2 mid IAM-IS and 3
        /// link on network, or 2 link off network.
        /// </summary>
        private int _pageIndex;
        public int PageIndex
        {
            get => _pageIndex;
            private set
            {
                // SetProperty returns false when the value does not change, so the swap and the
                // notifications below run only on a real page change. Pages with no case here,
                // such as details and link locations, keep the previous Location and form view
                // models.
                if (SetProperty(ref _pageIndex, value))  // set _pageIndex once navigation is done
                {
                    // In mid-point mode only pages 1 and 2 change the current objects; the start
                    // and end view models are never made current.
                    if (ParametersViewModel.Parameters.IsLocatedByMidPoint)
                    {
                        switch (value)
                        {
                            case 1: //mid location
                                Location = _midLocationExtended;
                                LocationViewModel = _midLocationViewModel;
                                LocationFormViewModel = _midLocationFormViewModel;
                                DisplayLayers(true, false); // display OS layer only
                                break;
                            case 2: // link locations or mid location iams
                                // Off network with a mid point, page 2 is link locations, so no
                                // location objects are swapped.
                                if (_parentGeotechnicalAsset.IsOffNetwork) break;
                                Location = _midLocationExtended;
                                LocationIamsViewModel = _midLocationIamsFormViewModel;
                                DisplayLayers(false, true); // display IAMS layer only
                                break;
                        }
                    }
                    else
                    {
                        switch (value)
                        {
                            case 1: //start location
                                Location = _startLocationExtended;
                                LocationViewModel = _startLocationViewModel;
                                LocationFormViewModel = _startLocationFormViewModel;
                                DisplayLayers(true, false); // display OS layer only
                                break;
                            case 2: // start location IAM-IS if not off network, end location if off network
                                // Off network, the IAM-IS pages are left out of the sequence, so
                                // page 2 is already the end location page.
                                if (_parentGeotechnicalAsset.IsOffNetwork)
                                {
                                    if (_parentGeotechnicalAsset.IsOffNetwork)
                                    {
                                        Location = _endLocationExtended;
                                        LocationViewModel = _endLocationViewModel;
                                        LocationFormViewModel = _endLocationFormViewModel;
                                        DisplayLayers(true, false); // display OS layer only
                                    }
                                }
                                else
                                {
                                    Location = _startLocationExtended;
                                    LocationIamsViewModel = _startLocationIamsFormViewModel;
                                    DisplayLayers(false, true); // display IAMS layer only
                                }
                                break;
                            case 3: // if not off network it would be end location or if off net then Link locations
                                if (_parentGeotechnicalAsset.IsOffNetwork) break;
                                Location = _endLocationExtended;
                                LocationViewModel = _endLocationViewModel;
                                LocationFormViewModel = _endLocationFormViewModel;
                                DisplayLayers(true, false); // display OS layer only
                                break;
                            case 4: // if not off network then end location iams will display or else link locations
                                if (!_parentGeotechnicalAsset.IsOffNetwork)
                                {
                                    Location = _endLocationExtended;
                                    LocationIamsViewModel = _endLocationIamsFormViewModel;
                                    DisplayLayers(false, true); // display IAMS layer only
                                }
                                break;
                        }
                    }

                    // Each Show* flag is computed from PageIndex, so all five are re-raised on
                    // every page change to let the view switch panels.
                    RaisePropertyChanged(nameof(ShowInformationBox));
                    RaisePropertyChanged(nameof(ShowDetails));
                    RaisePropertyChanged(nameof(ShowLocation));
                    RaisePropertyChanged(nameof(ShowLocationIams));
                    RaisePropertyChanged(nameof(ShowLinkLocations));
                }
            }
        }

        /// <summary>
        /// True on the pages where a location is entered on the map: for example, on network
        /// without a mid point, pages 1 and 3 (start and end); with a mid point, only page 1.
        /// </summary>
        public bool ShowInformationBox
        {
            get => !ParametersViewModel.Parameters.IsLocatedByMidPoint && (
                (_parentGeotechnicalAsset.IsOffNetwork && (PageIndex == 1 || PageIndex == 2)) ||
                (!_parentGeotechnicalAsset.IsOffNetwork && (PageIndex == 1 || PageIndex == 3))) ||
                ParametersViewModel.Parameters.IsLocatedByMidPoint && PageIndex == 1;
        }

        /// <summary>
        /// Page 0 is the details page in every mode.
        /// </summary>
        public bool ShowDetails
        {
            get => PageIndex == 0;
        }

        /// <summary>
        /// Matches the pages on which the PageIndex setter assigns LocationFormViewModel; for
        /// example, off network without a mid point, page 2 (end location) is true.
        /// </summary>
        public bool ShowLocation
        {
            get => (PageIndex == 1 ||
                (!ParametersViewModel.Parameters.IsLocatedByMidPoint && ((_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 2) ||(!_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 3))));
        }

        /// <summary>
        /// With a mid point on network, page 2 is the mid IAM-IS page; page 4 is used only in the
        /// on-network layout without a mid point.
        /// </summary>
        public bool ShowLocationIams
        {
            get => (!_parentGeotechnicalAsset.IsOffNetwork && (PageIndex == 2 || PageIndex == 4));
        }

        /// <summary>
        /// True on the last page of each layout: 5 or 3 without a mid point (on or off network),
        /// and 3 or 2 with one.
        /// </summary>
        public bool ShowLinkLocations
        {
            get => (!ParametersViewModel.Parameters.IsLocatedByMidPoint && ((_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 3) || (!_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 5))) || ParametersViewModel.Parameters.IsLocatedByMidPoint && ((_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 2) || (!_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 3));
        }

        /// <summary>
        /// Dependencies are injected here, and the messenger subscriptions are made at once so that
        /// the child forms created later in Initialize can report back; the services themselves
        /// wait for the package id that Prepare provides.
        /// </summary>
        public EditInventoryItemLocationsViewModel(
            IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            ISnapsServiceFactory snapsServiceFactory,
            IOffsetsServiceFactory offsetsServiceFactory,
            IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,
            IGeometriesService geometriesService,
            IConversionsService conversionsService,
            IGeolocatorService geolocatorService,
            IMvxMessenger messenger,
            IPackagePersistenceServiceFactory packagePersistenceServiceFactory)
        {
            _navigationService = navigationService;
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _snapsServiceFactory = snapsServiceFactory;
            _offsetsServiceFactory = offsetsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _geometriesService = geometriesService;
            _conversionsService = conversionsService;
            _geolocatorService = geolocatorService;
            _messenger = messenger;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;

            // set up message tokens
            _displayGraphicsMessageToken = _messenger.Subscribe<DisplayGraphicsMessage>(OnDisplayGraphics);
            _snapMessageToken = _messenger.Subscribe<SnapMessage>(OnSnap);
            _linkLocationsMessageToken = _messenger.Subscribe<LinkLocationsMessage>(OnLinkLocations);
            _previousPageMessageToken = _messenger.Subscribe<PreviousPageMessage>(OnPreviousPage);
            _nextPageMessageToken = _messenger.Subscribe<NextPageMessage>(OnNextPage);
            _saveMessageToken = _messenger.Subscribe<SaveMessage>(OnSave);
            _cancelFormMessageToken = _messenger.Subscribe<CancelFormMessage>(OnCancelForm);

            // A single instance that Initialize fills with the parent geometry and passes to every
            // form, so all forms draw into the same graphics state.
            _newGraphics = new NewObjectGraphics();

            // Each command only wraps the matching public method, so the view can bind to the
            // command or call the method directly with the same effect.
            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
            LegendToggleCommand = new MvxAsyncCommand(() => LegendToggle());
            GetLocationCommand = new MvxAsyncCommand(() => GetLocationFromGps());
        }

        // The prepare event happens just before each view is created.
        // We can use parameters passed from this viewModel
        public override void Prepare(EditInventoryItemLocationsNavParam parameter)
        {
            // Stores the parameter for Initialize, which reads PackageId and InventoryItemId from
            // it, and for the later navigations that reuse PackageId.
            base.Prepare();
            _parameter = parameter;
        }

        public async override Task Initialize()
        {
            // MvvmCross calls Initialize after Prepare, so _parameter is set when the services
            // below are created.
            await base.Initialize();
            // services created using package id
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _snapsService = _snapsServiceFactory.Create(_parameter.PackageId);
            _offsetsService = _offsetsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _persistenceService = _packagePersistenceServiceFactory.Create(_parameter.PackageId);

            // create new params and set the page index to start, set located by mid point from the item
            var newParams = new NewInventoryItemDetailsNavParam
            {
                InventoryItem= await _inventoryItemsService.GetInventoryItemAsync(_parameter.InventoryItemId)
            };
            // The fetched item is the object that the rest of this view model edits and finally
            // saves.
            ParametersViewModel = new NewInventoryItemDetailsNavParamViewModel(newParams);
            // Both flags start from MidLocation.HasValue; the initial copy stays fixed, while
            // Parameters.IsLocatedByMidPoint can change afterwards, which is why OnNextPage
            // re-reads it.
            _isLocatedByMidPointInitial = ParametersViewModel.Parameters.InventoryItem.MidLocation.HasValue;
            ParametersViewModel.Parameters.IsLocatedByMidPoint = ParametersViewModel.Parameters.InventoryItem.MidLocation.HasValue;
            // _pageIndex already defaults to 0, so this assignment changes nothing and the
            // setter's swap and notifications do not run, which matters because
            // _parentGeotechnicalAsset is not loaded yet.
            PageIndex = 0;

            // get the parent asset
            _parentGeotechnicalAsset = await _assetsService.GetAssetAsync(ParametersViewModel.Parameters.InventoryItem.GeotechnicalAsset.Value);

            // set up graphics
            _newGraphics.parentGeometry = _parentGeotechnicalAsset.Offset;
            // The same subtitle string is passed to every form created below.
            _subtitle = "Locate inventory item on GA_" + _parentGeotechnicalAsset.VisibleId;

            // initial details
            _inventoryItemInitialDetailsFormViewModel = new NewInventoryItemInitialDetailsFormViewModel(
                _messenger,
                ParametersViewModel,
                _subtitle);
            // The details form is ready before any location form, since page 0 is shown first.
            await _inventoryItemInitialDetailsFormViewModel.Initialize();

            #region Start location setup
            // StartLocation.Value throws if the item has no start location id, so an existing item
            // must have one.
            _startLocationExtended = await _locationsService.GetLocationAsync(ParametersViewModel.Parameters.InventoryItem.StartLocation.Value);
            _startLocationViewModel = new LocationViewModel(_startLocationExtended) { Type = "Start" };
            // The form receives _pageIndex by value, 0 at this point, and from then on OnNextPage
            // and OnPreviousPage step its own PageIndex in lockstep with this view model.
            _startLocationFormViewModel = new LocationFormViewModel(
                   _snapsService,
                   _picklistsService,
                   _messenger,
                   _startLocationViewModel,
                   EntityType.InventoryItem,
                   _newGraphics,
                   _pageIndex,
                   pageTitle: "Start location",
                   _subtitle,
                   geometry: _parentGeotechnicalAsset.Geometry,
                   isOffNetwork: _parentGeotechnicalAsset.IsOffNetwork,
                   canSnap: true,
                   editingLocation: "Start")
            {
                IsLocatedByMidPoint = ParametersViewModel.Parameters.IsLocatedByMidPoint
            };
            // IsLocatedByMidPoint is set in the object initializer, and its change is raised
            // explicitly so bindings pick up the starting mode.
            await _startLocationFormViewModel.RaisePropertyChanged(nameof(_startLocationFormViewModel.IsLocatedByMidPoint));
            // The IAM-IS form is created here but initialised only by
            // InitialiseIamsFormViewModels, which runs after a snap.
            _startLocationIamsFormViewModel = new LocationIamsViewModel(
                _startLocationExtended,
                _messenger,
                _snapsService,
                _newGraphics,
                _pageIndex,
                pageTitle: "Start location IAM-IS", // will only show on off network
                _subtitle,
                false)
            { Type = "Start" };
            await _startLocationFormViewModel.Initialize();
            #endregion

            #region Mid location setup
            // Without a mid point, an empty LocationExtended is created; if the user switches to
            // mid-point locating, OnOkClicked adds it with AddLocationAsync, because
            // _isLocatedByMidPointInitial is false.
            _midLocationExtended = ParametersViewModel.IsLocatedByMidPoint ? await _locationsService.GetLocationAsync(ParametersViewModel.Parameters.InventoryItem.MidLocation.Value) : new LocationExtended();
            _midLocationViewModel = new LocationViewModel(_midLocationExtended) { Type = "Mid" };
            _midLocationFormViewModel = new LocationFormViewModel(
                   _snapsService,
                   _picklistsService,
                   _messenger,
                   _midLocationViewModel,
                   EntityType.InventoryItem,
                   _newGraphics,
                   _pageIndex,
                   pageTitle: "Mid location",
                   _subtitle,
                   geometry: _parentGeotechnicalAsset.Geometry,
                   isOffNetwork: _parentGeotechnicalAsset.IsOffNetwork,
                   canSnap: true,
                   editingLocation: "Mid")
            {
                IsLocatedByMidPoint = ParametersViewModel.Parameters.IsLocatedByMidPoint
            };
            await _midLocationFormViewModel.RaisePropertyChanged(nameof(_midLocationFormViewModel.IsLocatedByMidPoint));
            _midLocationIamsFormViewModel = new LocationIamsViewModel(
                _midLocationExtended,
                _messenger,
                _snapsService,
                _newGraphics,
                _pageIndex,
                pageTitle: "Mid location IAM-IS", // will only show on off network
                _subtitle,
                false)
            { Type = "Mid" };
            await _midLocationFormViewModel.Initialize();
            #endregion

            #region End location setup
            // EndLocation.Value throws if the item has no end location id, just as the start
            // location load does.
            _endLocationExtended = await _locationsService.GetLocationAsync(ParametersViewModel.Parameters.InventoryItem.EndLocation.Value);
            _endLocationViewModel = new LocationViewModel(_endLocationExtended) { Type = "End" };
            _endLocationFormViewModel = new LocationFormViewModel(
                   _snapsService,
                   _picklistsService,
                   _messenger,
                   _endLocationViewModel,
                   EntityType.InventoryItem,
                   _newGraphics,
                   _pageIndex,
                   pageTitle: "End location",
                   _subtitle,
                   geometry: _parentGeotechnicalAsset.Geometry,
                   isOffNetwork: _parentGeotechnicalAsset.IsOffNetwork,
                   canSnap: true,
                   editingLocation: "End")
            {
                IsLocatedByMidPoint = ParametersViewModel.Parameters.IsLocatedByMidPoint
            };
            await _endLocationFormViewModel.RaisePropertyChanged(nameof(_endLocationFormViewModel.IsLocatedByMidPoint));
            _endLocationIamsFormViewModel = new LocationIamsViewModel(
                _endLocationExtended,
                _messenger,
                _snapsService,
                _newGraphics,
                _pageIndex,
                pageTitle: "End location IAM-IS", // will only show on off network
                _subtitle,
                false)
            { Type = "End" };
            await _endLocationFormViewModel.Initialize();

            #endregion

            // The start objects are the default current selection; in mid-point mode page 1
            // replaces them with the mid objects.
            Location = _startLocationExtended;
            LocationViewModel = _startLocationViewModel;
            LocationFormViewModel = _startLocationFormViewModel;
            LocationIamsViewModel = _startLocationIamsFormViewModel;

            // The link form gets all three location models, the item and the parent asset
            // geometry, so it works on the same instances the location pages edit.
            LinkLocationsFormViewModel = new LinkLocationsFormViewModel(
                _geometriesService,
                _offsetsService,
                _picklistsService,
                _messenger,
                _startLocationExtended,
                _midLocationExtended,
                _endLocationExtended,
                _newGraphics,
                EntityType.InventoryItem,
                pageTitle: "Link locations",
                _subtitle,
                null,
                _parametersViewModel.Parameters.InventoryItem,
                null,
                parentGeometry: _parentGeotechnicalAsset.Geometry);

            await _linkLocationsFormViewModel.Initialize();
        }

        // The ViewAppearing() method is called every time the user displays this view.
        public override async void ViewAppearing()
        {
            // A new popup view model is created each time the view appears, bound to the
            // navigation service and the package.
            PopupViewModel = new PopupViewModel(_navigationService, _parameter.PackageId);

            // Set up map
            var initialExtentPolyline = new SimpleLineStringGeometry(new InitialMapGeometryExtent(_parentGeotechnicalAsset).GeometryExtent).Polyline;
            // The extent polyline is round-tripped through JSON to turn it into an ArcGIS Runtime
            // geometry that Viewpoint accepts.
            Esri.ArcGISRuntime.Geometry.Geometry startViewpoint = Esri.ArcGISRuntime.Geometry.Geometry.FromJson(initialExtentPolyline.ToJson());
            // The basemap comes from the persistence service, and the initial viewpoint frames the
            // parent asset's extent.
            Map = new Map(new Basemap(_persistenceService.GetBaseMap()))
            {
                InitialViewpoint = new Viewpoint(startViewpoint)
            };
            BackgroundGrid = new BackgroundGrid()
            {
                Color = Models.Constants.Mapping.BASE_MAP_BACKGROUND_COLOR,
                GridLineColor = Models.Constants.Mapping.GRID_LINE_COLOR,
                GridLineWidth = Models.Constants.Mapping.GRID_LINE_WIDTH
            };
            // The legend receives the OperationalLayers collection of the map built just above,
            // before the persistence calls reassign Map.
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);
            Map = _persistenceService.GetAerialPhotographyLayer(Map);
            Map = await _persistenceService.GetMapLayers(Map);
            try
            {
                // The inventory items layer is wrapped in a group with id "Geotechnical", the same
                // string DisplayPopup uses to look it up; if any step in this block throws, the
                // map is still shown without that group.
                await _persistenceService.GenerateFeatureCollectionLayers();
                Esri.ArcGISRuntime.Mapping.FeatureCollectionLayer inventoryItemsFeatureCollectionLayer = _persistenceService.InventoryItemsFeatureCollectionLayer;
                GroupLayer geotechnicalGroupLayer = new GroupLayer() { Id = "Geotechnical", Name = "Geotechnical" };
                geotechnicalGroupLayer.Layers.Add(inventoryItemsFeatureCollectionLayer);
                Map.OperationalLayers.Add(geotechnicalGroupLayer);
            }
            catch (Exception)
            {
            }

            // Graphics are raised after base.ViewAppearing so the view draws the shared graphics
            // state onto the new map.
            base.ViewAppearing();
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        // The ViewAppeared() method is called after the view has animated on screen.
        // While calling the replace contentView the view will be superimposed on the content view, making it hard to see the layout.
        // Therefore contentView needs to be displayed after the ViewAppeared in our case
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hide back button
            Windows.UI.Core.SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = Windows.UI.Core.AppViewBackButtonVisibility.Collapsed;

        }

        // The ViewDisappeared() method is called when the user has navigated to another view
        public override void ViewDisappeared()
        {
            // dispose services
            _activitiesService.Dispose();
            // These services were created in Initialize for the package and are released when the
            // view leaves the screen.
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _persistenceService.Dispose();
            base.ViewDisappeared();
        }

        public void ZoomIn()
        {
            // Raises an event only; the view performs the actual zoom.
            ZoomInEvent?.Invoke();
        }

        public void ZoomOut()
        {
            ZoomOutEvent?.Invoke();
        }
        public async Task LegendToggle()
        {
            // Flips the flag and raises the change through this view model, so the legend's
            // visibility bindings refresh.
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
            await RaisePropertyChanged(() => LegendViewModel.ShowLegend);
        }

        public async Task GetLocationFromGps()
        {
            try
            {
                // CurrentPoint is set before DisplayGpsEvent, so a handler of the event can read
                // the new position.
                CurrentPoint = await _geolocatorService.GetCurrentPosition();
                DisplayGpsEvent?.Invoke();
            }
            catch (Exception ex)
            {
                // Any failure from the geolocator is reported as an information message carrying
                // the exception text.
                InformationMessage message = new InformationMessage()
                {
                    Message = ex.Message,
                    Callback = () => { return; }
                };
                _informationInteraction.Raise(message);
            }
        }

        /// <summary>
        /// Shows popups for features at the picked point in each top-level FeatureLayer first, and
        /// then in the inventory items layer inside the Geotechnical group.
        /// </summary>
        public async Task DisplayPopup(SimplePointGeometry pickedPoint)
        {
            // display popup for selected section
            foreach (var layer in Map.OperationalLayers)
            {
                if (layer is FeatureLayer)
                {
                    await PopupViewModel.DisplayPopup(pickedPoint, layer as FeatureLayer);
                }
            }
            //display popup for selected inventory item
            GroupLayer geotechnicalGroupLayer = Map.OperationalLayers["Geotechnical"] as GroupLayer;
            // The group is missing when ViewAppearing failed to build the feature collection
            // layers; then only the top-level popups are shown.
            if (geotechnicalGroupLayer != null)
            {
                // Inventory items are shown with EntityType.GeotechnicalAsset and the picklists
                // service, so the popup can turn picklist ids into values.
                FeatureCollectionLayer featureLayer = geotechnicalGroupLayer.Layers["Inventory items"] as FeatureCollectionLayer;
                await PopupViewModel.DisplayPopup(pickedPoint, featureLayer, EntityType.GeotechnicalAsset, _picklistsService);
            }
        }

        /// <summary>
        /// Coordinates are written only on the pages where a location is entered, the same pages
        /// ShowLocation covers; on other pages only the graphic is refreshed.
        /// </summary>
        public void OnPickedPointChange(SimplePointGeometry pickedPoint)
        {
            // only when start, mid or end step display popup
            if (PageIndex == 1 ||
                !ParametersViewModel.Parameters.IsLocatedByMidPoint && PageIndex == 3 && !_parentGeotechnicalAsset.IsOffNetwork ||
                !ParametersViewModel.Parameters.IsLocatedByMidPoint && PageIndex == 2 && _parentGeotechnicalAsset.IsOffNetwork)
            {
                // Rounds to five decimal places, for example 452123.1234567 to 452123.12346; a
                // null picked point clears both coordinates.
                LocationViewModel.GpsEasting = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.x, 5);
                LocationViewModel.GpsNorthing = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.y, 5);
            }
            // display robot as it indicates picked point
            AssignNewInventoryItemGraphics(new CobaltSimplePoint
            {
                GpsEasting = Location.GpsEasting,
                GpsNorthing = Location.GpsNorthing
            });
            // Raised after AssignNewInventoryItemGraphics so the view draws the updated picked
            // point.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Unlike GetLocationFromGps, which only sets CurrentPoint, this writes the position into
        /// the current location and the graphics.
        /// </summary>
        public async void OnGetLocationFromGpsClicked()
        {
            try
            {
                var currentPosition = await _geolocatorService.GetCurrentPosition();
                // GpsEasting.Value throws when the position has no easting; the catch below turns
                // that into an information message.
                LocationViewModel.GpsEasting = currentPosition == null ? (decimal?)null : Math.Round(currentPosition.GpsEasting.Value, 5);
                LocationViewModel.GpsNorthing = currentPosition == null ? (decimal?)null : Math.Round(currentPosition.GpsNorthing.Value, 5);
                // The graphics receive the unrounded position, while the location view model
                // receives the five-decimal values.
                AssignNewInventoryItemGraphics(currentPosition);
                DisplayGraphicsEvent?.Invoke(_newGraphics);
            }
            catch (Exception ex)
            {
                InformationMessage message = new InformationMessage()
                {
                    Message = ex.Message,
                    Callback = () => { return; }
                };
                _informationInteraction.Raise(message);
            }
        }

        // Called by form view model
        public void ClearLocation()
        {
            // Clears both coordinates of the current location, sets CanSnap false and raises that
            // change explicitly so the form's snap control updates.
            LocationViewModel.GpsEasting = null;
            LocationViewModel.GpsNorthing = null;
            LocationFormViewModel.CanSnap = false;
            LocationFormViewModel.RaisePropertyChanged(nameof(LocationFormViewModel.CanSnap));
        }

        /// <summary>
        /// Writes the picked point into the shared graphics slot for the current page and clears
        /// that slot's snapped point, because a new pick invalidates any earlier snap.
        /// </summary>
        private void AssignNewInventoryItemGraphics(CobaltSimplePoint pickedPoint)
        {
            if (!ParametersViewModel.Parameters.IsLocatedByMidPoint)
            {
                //clear mid location
                _newGraphics.midPickedPoint = null;
                _newGraphics.midSnappedPoint = null;
                // The cases follow the no-mid-point layout: page 1 is the start, page 3 the end on
                // network and page 2 the end off network; other pages leave the page flags
                // unchanged.
                switch (PageIndex)
                {
                    // start location page
                    case 1:
                        _newGraphics.isStartLocationPage = true;
                        _newGraphics.isEndLocationPage = false;
                        _newGraphics.startPickedPoint = pickedPoint;
                        _newGraphics.startSnappedPoint = null;
                        break;
                    // end location page if not off network
                    case 3:
                        if (_parentGeotechnicalAsset.IsOffNetwork) break;
                        _newGraphics.isStartLocationPage = false;
                        _newGraphics.isEndLocationPage = true;
                        _newGraphics.endPickedPoint = pickedPoint;
                        _newGraphics.endSnappedPoint = null;
                        break;
                    // end location page if off network
                    case 2:
                        if (!_parentGeotechnicalAsset.IsOffNetwork) break;
                        _newGraphics.isStartLocationPage = false;
                        _newGraphics.isEndLocationPage = true;
                        _newGraphics.endPickedPoint = pickedPoint;
                        _newGraphics.endSnappedPoint = null;
                        break;
                }
            }
            else // located by mid footage
            {
                // In mid-point mode only page 1 is a location page, so the start and end points
                // are cleared and only the mid slot is set.
                if (PageIndex == 1)
                {
                    //clear start & end location
                    _newGraphics.startPickedPoint = null;
                    _newGraphics.startSnappedPoint = null;
                    _newGraphics.endPickedPoint = null;
                    _newGraphics.endSnappedPoint = null;
                    //mid location page
                    _newGraphics.isStartLocationPage = false;
                    _newGraphics.isMidLocationPage = true;
                    _newGraphics.isEndLocationPage = false;
                    _newGraphics.midPickedPoint = pickedPoint;
                    _newGraphics.midSnappedPoint = null;
                }
            }
            // The offset is cleared after every pick, since it was derived from the earlier point.
            _newGraphics.offset = null;
        }

        // this method is triggered when message sent to all view models
        private void OnDisplayGraphics(DisplayGraphicsMessage obj)
        {
            // Lets any form that sends DisplayGraphicsMessage trigger a redraw of the shared
            // graphics.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Shows or hides top-level operational layers by their Name; layers with other names and
        /// layers nested in groups are left as they are.
        /// </summary>
        private void DisplayLayers(bool displayOsLayer, bool displayIamsLayer)
        {
            //display IAMs layers for maintenance sections
            foreach (var featureLayer in Map.OperationalLayers)
            {
                if (featureLayer.Name == "Maintenance sections") featureLayer.IsVisible = displayIamsLayer;
                if (featureLayer.Name == "Road links") featureLayer.IsVisible = displayOsLayer;
            }
        }

        // IAMS message when snapped
        private async void OnSnap(SnapMessage msg)
        {
            // A snap can change the location an IAM-IS page depends on, so the relevant IAM-IS
            // form is initialised again before the graphics are redrawn.
            await InitialiseIamsFormViewModels();
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        // IAMS message when next button pressed
        private async Task InitialiseIamsFormViewModels()
        {
            // Chooses the IAM-IS form by the page the snap came from: a snap on page 1 prepares
            // the start or mid IAM-IS form, and a snap on page 3 prepares the end one; off network
            // nothing is initialised.
            switch (PageIndex)
            {
                // On the details page every IAM-IS form for the current mode is initialised: start
                // and end without a mid point, mid with one.
                case 0:
                    // for start location navigation is -> location -> location IAMS (only for off network) -> link locations
                    if (!_parentGeotechnicalAsset.IsOffNetwork)
                    {
                        if (_startLocationIamsFormViewModel != null && !ParametersViewModel.Parameters.IsLocatedByMidPoint)
                            await _startLocationIamsFormViewModel.Initialize();
                        if (_midLocationIamsFormViewModel !=null && ParametersViewModel.Parameters.IsLocatedByMidPoint)
                            await _midLocationIamsFormViewModel.Initialize();
                        if (_endLocationIamsFormViewModel != null && !ParametersViewModel.Parameters.IsLocatedByMidPoint)
                            await _endLocationIamsFormViewModel.Initialize();
                    }
                    break;
                // The mid form is chosen when locating by mid point, otherwise the start form, and
                // only on network.
                case 1:
                    // for start location IAM-IS navigation is -> location -> location IAMS (only for off network) -> link locations
                    if (!_parentGeotechnicalAsset.IsOffNetwork && ParametersViewModel.Parameters.IsLocatedByMidPoint)
                    {
                        await _midLocationIamsFormViewModel.Initialize();
                    }
                    else if(!_parentGeotechnicalAsset.IsOffNetwork)
                        await _startLocationIamsFormViewModel.Initialize();
                    
                    break;
                // Page 3 is the end location only when on network without a mid point; with a mid
                // point on network this still initialises the end IAM-IS form.
                case 3:
                    if (!_parentGeotechnicalAsset.IsOffNetwork)
                    {
                        // not off network page index = 3 is end location 
                        await _endLocationIamsFormViewModel.Initialize();
                    }
                    break;
            }
        }

        // message to display link locations working
        private void OnLinkLocations(LinkLocationsMessage msg)
        {
            // Linking only needs a redraw of the shared graphics.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        // previous page button message
        private void OnPreviousPage(PreviousPageMessage msg)
        {
            // The guard keeps PageIndex at 0 or above; the six child forms step back with it so
            // their own indices stay equal.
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

        // next page button message
        private void OnNextPage(NextPageMessage msg)
        {
            // Every form's PageIndex moves with this one; the mid-point mode is pushed into the
            // three location forms and the link form because it may have changed on the details
            // page.
            PageIndex++;
            _startLocationFormViewModel.PageIndex++;
            _startLocationIamsFormViewModel.PageIndex++;
            _startLocationFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            _startLocationFormViewModel.RaisePropertyChanged(nameof(_startLocationFormViewModel.IsLocatedByMidPoint));
            _midLocationFormViewModel.PageIndex++;
            _midLocationIamsFormViewModel.PageIndex++;
            _midLocationFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            _midLocationFormViewModel.RaisePropertyChanged(nameof(_midLocationFormViewModel.IsLocatedByMidPoint));
            _endLocationFormViewModel.PageIndex++;
            _endLocationIamsFormViewModel.PageIndex++;
            _endLocationFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            _endLocationFormViewModel.RaisePropertyChanged(nameof(_endLocationFormViewModel.IsLocatedByMidPoint));
            // Linking is enabled only when locating by start and end, not by mid point.
            _linkLocationsFormViewModel.CanLink = !_parametersViewModel.IsLocatedByMidPoint;
            _linkLocationsFormViewModel.RaisePropertyChanged(nameof(_linkLocationsFormViewModel.CanLink));
            _linkLocationsFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            _linkLocationsFormViewModel.RaisePropertyChanged(nameof(_linkLocationsFormViewModel.IsLocatedByMidPoint));
        }

        // Save button message
        private async void OnSave(SaveMessage msg)
        {
            //status is always set to proposed
            var statusProposed = await _picklistsService.GetPicklistAsync(Statuses.Proposed.ToString());
            // Each save sets the item's status to the Proposed picklist entry, whatever the status
            // was before.
            ParametersViewModel.Parameters.InventoryItem.Status = statusProposed.Id;
            // Coordinates and chainages are copied from the start and end models, which the
            // location pages edited.
            ParametersViewModel.Parameters.InventoryItem.StartEasting = _startLocationExtended.GpsEasting;
            ParametersViewModel.Parameters.InventoryItem.StartNorthing = _startLocationExtended.GpsNorthing;
            ParametersViewModel.Parameters.InventoryItem.StartChainage = _startLocationExtended.Chainage;
            ParametersViewModel.Parameters.InventoryItem.EndEasting = _endLocationExtended.GpsEasting;
            ParametersViewModel.Parameters.InventoryItem.EndNorthing = _endLocationExtended.GpsNorthing;
            ParametersViewModel.Parameters.InventoryItem.EndChainage = _endLocationExtended.Chainage;
            // Off network there are no snapped positions, so all snap values on the three
            // locations are cleared before anything is written.
            if (_parentGeotechnicalAsset.IsOffNetwork) // clear snap EN values
            {
                _startLocationExtended.SnapEastingOS = null;
                _startLocationExtended.SnapNorthingOS = null;
                _startLocationExtended.SnapEastingIAMS = null;
                _startLocationExtended.SnapNorthingIAMS = null;
                _midLocationExtended.SnapEastingOS = null;
                _midLocationExtended.SnapNorthingOS = null;
                _midLocationExtended.SnapEastingIAMS = null;
                _midLocationExtended.SnapNorthingIAMS = null;
                _endLocationExtended.SnapEastingOS = null;
                _endLocationExtended.SnapNorthingOS = null;
                _endLocationExtended.SnapEastingIAMS = null;
                _endLocationExtended.SnapNorthingIAMS = null;
            }
            if (ParametersViewModel.IsLocatedByMidPoint)
            {
                ParametersViewModel.Parameters.InventoryItem.MidLocation = _midLocationExtended.Id;
            }
            else
            {
                // Length is the absolute chainage difference, for example start 120 and end 45
                // give 75; .Value throws if either chainage is missing.
                ParametersViewModel.Parameters.InventoryItem.ItemLength = Math.Abs(ParametersViewModel.Parameters.InventoryItem.EndChainage.Value - ParametersViewModel.Parameters.InventoryItem.StartChainage.Value);
                ParametersViewModel.Parameters.InventoryItem.MidLocation = null;
            }

            // Check for a default activity and ask user if they want to apply it
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(ParametersViewModel.Parameters.InventoryItem.Id, EntityType.InventoryItem);

            // With a default activity the user is asked whether to apply it; without one the
            // select activity page opens directly.
            if (defaultActivity != null)
            {
                var activityType = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                var message = new ConfirmationMessage()
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, activityType.Value, defaultActivity.Date),
                    ConfirmationCallback = async (ok) =>
                    {
                        // Confirming links the activity to the item and saves via OnOkClicked;
                        // declining falls back to choosing an activity.
                        if (ok)
                        {
                            // Link activity
                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, ParametersViewModel.Parameters.InventoryItem.Id, EntityType.InventoryItem);
                            await OnOkClicked(defaultActivity);
                        }
                        else
                        {
                            await OpenSelectActivity();
                        }
                    }
                };
                // The view shows the prompt, and the callback runs after the user answers, once
                // OnSave has already returned.
                _confirmationInteraction.Raise(message);
            }
            else
            {
                await OpenSelectActivity();
            }
        }

        // after clicked ok we have to add/update all locations, recalculate geometries and finally update item
        private async Task OnOkClicked(SDK.Models.Geotechnical.Activities.Activity defaultActivity)
        {
            // Start and end locations are always updated; the mid location is updated, added or
            // deleted depending on whether the item had one at load and has one now.
            await _locationsService.UpdateLocationAsync(_startLocationExtended);
            await _locationsService.UpdateLocationAsync(_endLocationExtended);
            if (ParametersViewModel.IsLocatedByMidPoint)
            {
                // For example, an item loaded without a mid point but saved with one gets its mid
                // location added; the reverse case deletes it.
                if (_isLocatedByMidPointInitial)
                    await _locationsService.UpdateLocationAsync(_midLocationExtended);
                else
                    await _locationsService.AddLocationAsync(_midLocationExtended);
            }
            else
            {
                if (_isLocatedByMidPointInitial)
                    await _locationsService.DeleteLocationAsync(_midLocationExtended);
            }
            // recalculate set and condition geometries
            if (ParametersViewModel.Parameters.InventoryItem.InventorySet.HasValue)
            {
                // The inventory set geometry is recalculated against the parent asset geometry and
                // the default activity is linked to the set.
                await _geometryRecalculationsService.UpdateInventorySet(ParametersViewModel.Parameters.InventoryItem.InventorySet.Value, _parentGeotechnicalAsset.Geometry);
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, ParametersViewModel.Parameters.InventoryItem.InventorySet.Value, EntityType.InventorySet);
            }
            var conditionItems = await _conditionItemsService.GetConditionItemsAsync(EntityType.InventoryItem, ParametersViewModel.Parameters.InventoryItem.Id);
            int chainageToAdd;
            string parentGeometry;
            // When the chainages run backwards, for example start 200 and end 150, the item's line
            // is reversed and 150 becomes the base chainage, so condition items are measured from
            // the lower end.
            if (ParametersViewModel.Parameters.InventoryItem.StartChainage > ParametersViewModel.Parameters.InventoryItem.EndChainage)
            {
                var lineString = (LineString)_conversionsService.GetGeometryFromString(ParametersViewModel.Parameters.InventoryItem.Geometry);
                // The cast truncates, so an end chainage of 150.7 gives 150.
                chainageToAdd = (int)ParametersViewModel.Parameters.InventoryItem.EndChainage;
                parentGeometry = _conversionsService.ReverseLineString(lineString).ToString();
            }
            else
            {
                chainageToAdd = (int)ParametersViewModel.Parameters.InventoryItem.StartChainage;
                parentGeometry = ParametersViewModel.Parameters.InventoryItem.Geometry;
            }

            List<Guid> conditionSetsIds = new List<Guid>();
            foreach (var item in conditionItems)
            {
                await _geometryRecalculationsService.UpdateItem(item.Id, EntityType.ConditionItem, parentGeometry, chainageToAdd);
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, item.Id, EntityType.ConditionItem);
                // Set ids are collected while items are updated, so each condition set can be
                // recalculated after its members.
                if (item.ConditionSet.HasValue)
                    conditionSetsIds.Add(item.ConditionSet.Value);
            }
            // remove duplicate conditionSetIds if any and loop through grouped set of conditions
            foreach (var setId in conditionSetsIds.Distinct())
            {
                // Distinct makes each condition set recalculate and link once, even when several
                // of its items were updated.
                await _geometryRecalculationsService.UpdateConditionSet(setId, _parentGeotechnicalAsset.Geometry);
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, setId, EntityType.ConditionSet);
            }
            // The item is saved last, after its locations and dependent geometries are written.
            await _inventoryItemsService.UpdateInventoryItemAsync(ParametersViewModel.Parameters.InventoryItem,true);


            // Tokens are disposed and the map connection closed before navigating, so this
            // instance stops handling messages.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            // this will navigate back to inventory item contents page
            await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam
                {
                    PackageId = _parameter.PackageId,
                    InventoryItemId = ParametersViewModel.Parameters.InventoryItem.Id
                }
            );
        }

        // cancel button pressed
        private void OnCancelForm(CancelFormMessage msg)
        {
            // Set a confirmation message, callback navigates back.
            ConfirmationMessage message = new ConfirmationMessage()
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async (ok) =>
                {
                    // Navigate back.
                    if (ok)
                    {
                        // Runs only when the user confirms; on decline the form stays open with
                        // its edits intact.
                        DisposeMessageTokens();
                        _persistenceService.CloseMapLayersConnection();

                        // Close this viewModel.
                        await _navigationService.Close(this);

                        //  and navigate to chosen host view
                        await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam
                            {
                                PackageId = _parameter.PackageId,
                                InventoryItemId = ParametersViewModel.Parameters.InventoryItem.Id
                            }
                        );
                    }
                }
            };
            _confirmationInteraction.Raise(message);
        }

        /// <summary>
        /// Hands the whole edit state, including both mid-point flags, to the select activity page
        /// with ActionType.Edit; this view does not save the locations itself on this path.
        /// </summary>
        private async Task OpenSelectActivity()
        {
            // Done before navigation, so messages sent while the next page is active do not reach
            // this instance.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();

            // navigate to select activity
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam()
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parentGeotechnicalAsset,
                InventoryItem = ParametersViewModel.Parameters.InventoryItem,
                StartSlopeGeometry = ParametersViewModel.Parameters.StartSlopeGeometry,
                MidSlopeGeometry = ParametersViewModel.Parameters.MidSlopeGeometry,
                EndSlopeGeometry = ParametersViewModel.Parameters.EndSlopeGeometry,
                StartLocation = _startLocationExtended,
                MidLocation = _midLocationExtended,
                EndLocation = _endLocationExtended,
                IsLocatedByMidPoint = ParametersViewModel.Parameters.IsLocatedByMidPoint,
                IsLocatedByMidPointInitial = _isLocatedByMidPointInitial,
                EntityType = EntityType.InventoryItem,
                ActionType = ActionType.Edit
            });
        }

        /// <summary>
        /// Called from each exit path: OnOkClicked, the confirmed cancel and OpenSelectActivity.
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
