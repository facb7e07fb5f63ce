/*
 * Edits the start, mid and end locations of an existing condition item as a paged form. Page 0
 * holds the details, and the location, IAM-IS and link-location pages that follow are ordered by
 * whether the item is located by its mid point and whether the parent asset is off network.
 * Prepare stores the navigation parameter, Initialize creates the package services and loads the
 * item, its parent and one set of forms per location, and ViewAppearing then builds the map.
 * Paging, snapping, linking, saving and cancelling arrive as messenger messages. Every child form
 * shares one NewObjectGraphics instance, which is pushed to the view to draw.
 */
using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Offsets;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.LinkLocations;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using NetTopologySuite.Geometries;
using Geometry = Esri.ArcGISRuntime.Geometry.Geometry;
using Location = Cydaria.Cobalt.SDK.Models.Network.Locations.Location;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem
{
    /// <summary>
    /// Page numbering used throughout, with page 0 always the details form. By end points on
    /// network: 1 start, 2 start IAM-IS, 3 end, 4 end IAM-IS, 5 link. By end points off network: 1
    /// start, 2 end, 3 link. By mid point on network: 1 mid, 2 mid IAM-IS, 3 link. By mid point off
    /// network: 1 mid, 2 link.
    /// </summary>
    public class EditConditionItemLocationsViewModel : MvxViewModel<EditConditionItemLocationsNavParam>
    {
        #region Services

        private readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Factories are kept rather than services because each service is bound to one package,
        /// and the package id is only known once Prepare has run; Initialize calls Create on each.
        /// </summary>
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _geotechnicalAssetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly ISnapsServiceFactory _snapsServiceFactory;
        private readonly IOffsetsServiceFactory _offsetsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;
        private readonly IGeolocatorService _geolocatorService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Package-scoped services built in Initialize and null until then; ViewDisappeared
        /// disposes eight of them.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _geotechnicalAssetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private SnapsService _snapsService;
        private OffsetsService _offsetsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        private PackagePersistenceService _persistenceService;

        #endregion

        #region Tokens

        /// <summary>
        /// Held so each subscription stays in force until DisposeMessageTokens ends it, which
        /// happens before every navigation away from this form so the handlers stop reacting to
        /// later messages.
        /// </summary>
        private readonly MvxSubscriptionToken _displayGraphicsMessageToken;
        private readonly MvxSubscriptionToken _snapMessageToken;
        private readonly MvxSubscriptionToken _linkLocationsMessageToken;
        private readonly MvxSubscriptionToken _previousPageMessageToken;
        private readonly MvxSubscriptionToken _nextPageMessageToken;
        private readonly MvxSubscriptionToken _saveMessageToken;
        private readonly MvxSubscriptionToken _cancelFormMessageToken;

        #endregion

        #region Fields

        /// <summary>
        /// Wraps the loaded condition item and the mid point flag that the details page edits; the
        /// save path writes its changes back into Parameters.ConditionItem.
        /// </summary>
        private NewConditionItemDetailsNavParamViewModel _parametersViewModel;

        /// <summary>
        /// Set in Prepare; its PackageId scopes every service and page navigation, and its
        /// ConditionItemId selects the item to load.
        /// </summary>
        private EditConditionItemLocationsNavParam _parameter;

        /// <summary>
        /// Always loaded in Initialize, either directly from the item's asset or through the parent
        /// inventory item's asset; its IsOffNetwork flag decides the page layout.
        /// </summary>
        private GeotechnicalAssetExtended _parentGeotechnicalAsset;

        /// <summary>
        /// Set only when the condition item has no asset of its own and belongs to an inventory
        /// item; null otherwise.
        /// </summary>
        private InventoryItem _parentInventoryItem;

        /// <summary>
        /// The three location records being edited; they are passed to the view models, forms and
        /// link form, and OnSave and OnOkClicked read and persist them.
        /// </summary>
        private LocationExtended _startLocationExtended;
        private LocationExtended _midLocationExtended;
        private LocationExtended _endLocationExtended;
        /// <summary>
        /// One view model and form per location; PageIndex swaps one set at a time into the public
        /// Location, LocationViewModel and LocationFormViewModel properties the view binds to.
        /// </summary>
        private LocationViewModel _startLocationViewModel;
        private LocationViewModel _midLocationViewModel;
        private LocationViewModel _endLocationViewModel;
        private LocationFormViewModel _startLocationFormViewModel;
        private LocationFormViewModel _midLocationFormViewModel;
        private LocationFormViewModel _endLocationFormViewModel;
        /// <summary>
        /// IAM-IS forms, used only when the parent asset is on network; OnSnap reinitialises the
        /// ones matching the current page.
        /// </summary>
        private LocationIamsViewModel _startLocationIamsFormViewModel;

        private LocationIamsViewModel _midLocationIamsFormViewModel;

        private LocationIamsViewModel _endLocationIamsFormViewModel;

        /// <summary>
        /// Whether the item had a mid location when loaded; OnOkClicked compares it with the
        /// current choice to decide whether the mid location is updated, added or deleted.
        /// </summary>
        private bool _isLocatedByMidPointInitial;

        #endregion

        #region Properties

        /// <summary>
        /// Assigned once in Initialize after the item is loaded; many members read it, so they
        /// assume Initialize has finished.
        /// </summary>
        public NewConditionItemDetailsNavParamViewModel ParametersViewModel
        {
            get => _parametersViewModel;
            protected set => _parametersViewModel = value;
        }

        /// <summary>
        /// The view listens to these interactions to show dialogs; raising one is how this view
        /// model asks the user to confirm or acknowledge something.
        /// </summary>
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction =>
            _confirmationInteraction;

        public IMvxInteraction<InformationMessage> InformationInteraction =>
            _informationInteraction;

        /// <summary>
        /// Raised for the view to act on: the zoom commands raise the zoom events, a GPS fix raises
        /// DisplayGpsEvent, and any graphics change raises DisplayGraphicsEvent with the shared
        /// graphics.
        /// </summary>
        public event ZoomInAction ZoomInEvent;
        public event ZoomOutAction ZoomOutEvent;
        public event DisplayGpsAction DisplayGpsEvent;
        public event DisplayGraphicsAction DisplayGraphicsEvent;

        public IMvxCommand ZoomInCommand { get; private set; }
        public IMvxCommand ZoomOutCommand { get; private set; }
        public IMvxAsyncCommand LegendToggleCommand { get; private set; }
        public IMvxAsyncCommand GetLocationCommand { get; private set; }

        /// <summary>
        /// Single graphics state shared by reference with every child form and sent to the view on
        /// each redraw; it holds picked and snapped points per location, page flags, parent
        /// geometries and the offset.
        /// </summary>
        private readonly NewObjectGraphics _newGraphics;

        /// <summary>
        /// Subtitle shown on every form, built in Initialize from the parent's visible id.
        /// </summary>
        private string _subtitle;

        /// <summary>
        /// Parent geometry as a string, passed to the location and link forms; Initialize reverses
        /// it when the parent inventory item's start chainage exceeds its end chainage.
        /// </summary>
        private string _parentGeometry;

        /// <summary>
        /// Chainage offset handed to the forms: the smaller of the inventory item's two chainages
        /// truncated to int, or 0 when the parent is an asset, as the field is then never set.
        /// </summary>
        private int _chainageToAdd;

        /// <summary>
        /// True when the parent inventory item's start chainage is greater than its end chainage.
        /// </summary>
        private bool _isParentStartEndFlipped;

        /// <summary>
        /// Last GPS fix from GetLocationFromGps; set before DisplayGpsEvent is raised so the view
        /// can read it in its handler.
        /// </summary>
        private SimplePoint _currentPoint;

        private Map _map;

        private BackgroundGrid _backgroundGrid;

        private NewConditionItemInitialDetailsFormViewModel _conditionItemInitialDetailsFormViewModel;

        private Location _location;

        private LocationViewModel _locationViewModel;

        private LocationFormViewModel _locationFormViewModel;

        private LocationIamsViewModel _locationIamsViewModel;

        private LinkLocationsFormViewModel _linkLocationsFormViewModel;

        private PopupViewModel _popupViewModel;

        private LegendViewModel _legendViewModel;

        /// <summary>
        /// Backing field for PageIndex; child forms receive its value 0 at construction and then
        /// keep their own counters in step through OnNextPage and OnPreviousPage.
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// Stays true for asset parents; for an inventory item it records whether that item has an
        /// end location, and it is passed to the link form and the activity selection page.
        /// </summary>
        private bool _parentHasEndLocation = true;

        /// <summary>
        /// Bound by the view; the private setter raises change notification so the GPS marker can
        /// follow.
        /// </summary>
        public SimplePoint CurrentPoint
        {
            get => _currentPoint;
            private set => SetProperty(ref _currentPoint, value);
        }

        public Map Map
        {
            get => _map;
            private set => SetProperty(ref _map, value);
        }

        public BackgroundGrid BackgroundGrid
        {
            get => _backgroundGrid;
            private set => SetProperty(ref _backgroundGrid, value);
        }

        public NewConditionItemInitialDetailsFormViewModel ConditionItemInitialDetailsFormViewModel
        {
            get => _conditionItemInitialDetailsFormViewModel;
            private set => SetProperty(ref _conditionItemInitialDetailsFormViewModel, value);
        }

        public Location Location
        {
            get => _location;
            private set => SetProperty(ref _location, value);
        }

        public LocationViewModel LocationViewModel
        {
            get => _locationViewModel;
            private set => SetProperty(ref _locationViewModel, value);
        }

        public LocationFormViewModel LocationFormViewModel
        {
            get => _locationFormViewModel;
            private set => SetProperty(ref _locationFormViewModel, value);
        }

        public LocationIamsViewModel LocationIamsViewModel
        {
            get => _locationIamsViewModel;
            private set => SetProperty(ref _locationIamsViewModel, value);
        }

        public LinkLocationsFormViewModel LinkLocationsFormViewModel
        {
            get => _linkLocationsFormViewModel;
            private set => SetProperty(ref _linkLocationsFormViewModel, value);
        }

        public PopupViewModel PopupViewModel
        {
            get => _popupViewModel;
            private set => SetProperty(ref _popupViewModel, value);
        }

        public LegendViewModel LegendViewModel
        {
            get => _legendViewModel;
            private set => SetProperty(ref _legendViewModel, value);
        }

        /// <summary>
        /// Changing the page swaps in the matching location forms and toggles map layers: road
        /// links for plain location pages, maintenance sections for IAM-IS pages. The body runs
        /// only on a real change, so the assignment of 0 in Initialize, which matches the field
        /// default, does not read _parentGeotechnicalAsset or Map before they exist.
        /// </summary>
        public int PageIndex
        {
            get => _pageIndex;
            private set
            {
                if (SetProperty(ref _pageIndex, value))
                {
                    // Mid point layout: page 1 is the mid location and page 2 its IAM-IS form
                    // unless off network; other pages leave the current forms in place.
                    if (ParametersViewModel.Parameters.IsLocatedByMidPoint)
                    {
                        switch (value)
                        {
                            case 1:
                                Location = _midLocationExtended;
                                LocationViewModel = _midLocationViewModel;
                                LocationFormViewModel = _midLocationFormViewModel;
                                DisplayLayers(true, false);
                                break;
                            case 2:
                                // Off network there is no IAM-IS page, so page 2 is the link page
                                // and nothing is swapped.
                                if (_parentGeotechnicalAsset.IsOffNetwork) break;
                                Location = _midLocationExtended;
                                LocationIamsViewModel = _midLocationIamsFormViewModel;
                                DisplayLayers(false, true);
                                break;
                        }
                    }
                    else
                    {
                        // End point layout: on network the pages alternate location and IAM-IS,
                        // and off network the end location follows the start location directly.
                        switch (value)
                        {
                            case 1:
                                Location = _startLocationExtended;
                                LocationViewModel = _startLocationViewModel;
                                LocationFormViewModel = _startLocationFormViewModel;
                                DisplayLayers(true, false);
                                break;
                            case 2:
                                // On network page 2 is the start IAM-IS page; off network the code
                                // goes on below to make page 2 the end location page.
                                if (!_parentGeotechnicalAsset.IsOffNetwork)
                                {
                                    Location = _startLocationExtended;
                                    LocationIamsViewModel = _startLocationIamsFormViewModel;
                                    DisplayLayers(false, true);
                                    break;
                                }

                                Location = _endLocationExtended;
                                LocationViewModel = _endLocationViewModel;
                                LocationFormViewModel = _endLocationFormViewModel;
                                DisplayLayers(true, false);
                                break;
                            // Pages 3 and 4 carry locations only on network; off network page 3 is
                            // the link page and the current forms stay.
                            case 3:
                                if (_parentGeotechnicalAsset.IsOffNetwork) break;
                                Location = _endLocationExtended;
                                LocationViewModel = _endLocationViewModel;
                                LocationFormViewModel = _endLocationFormViewModel;
                                DisplayLayers(true, false);
                                break;
                            case 4:
                                if (!_parentGeotechnicalAsset.IsOffNetwork)
                                {
                                    Location = _endLocationExtended;
                                    LocationIamsViewModel = _endLocationIamsFormViewModel;
                                    DisplayLayers(false, true);
                                }

                                break;
                        }
                    }

                    // Every Show flag is derived from PageIndex, so the view is told to re-read
                    // all of them after each change.
                    RaisePropertyChanged(() => ShowInformationBox);
                    RaisePropertyChanged(() => ShowDetails);
                    RaisePropertyChanged(() => ShowLocation);
                    RaisePropertyChanged(() => ShowLocationIams);
                    RaisePropertyChanged(() => ShowLinkLocations);
                }
            }
        }

        /// <summary>
        /// Backing interactions exposed through the read-only interface properties above;
        /// GetLocationFromGps, OnGetLocationFromGpsClicked, OnSave and OnCancelForm raise them.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();

        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();

        #endregion

        #region Show helpers

        /// <summary>
        /// True on the plain location pages: the start and end pages in end-point layouts, the mid
        /// page in mid-point layouts; for example pages 1 and 3 on network by end points, pages 1
        /// and 2 off network.
        /// </summary>
        public bool ShowInformationBox => (!ParametersViewModel.Parameters.IsLocatedByMidPoint &&
                                           (_parentGeotechnicalAsset.IsOffNetwork && (PageIndex == 1 || PageIndex == 2) ||
                                            !_parentGeotechnicalAsset.IsOffNetwork && (PageIndex == 1 || PageIndex == 3))) ||
                                          (ParametersViewModel.Parameters.IsLocatedByMidPoint && PageIndex == 1);

        /// <summary>
        /// Page 0 is the details form in every layout.
        /// </summary>
        public bool ShowDetails => PageIndex == 0;

        /// <summary>
        /// Same page set as ShowInformationBox, expressed as page 1 or the end location page of an
        /// end-point layout.
        /// </summary>
        public bool ShowLocation => PageIndex == 1 ||
                                    (!ParametersViewModel.Parameters.IsLocatedByMidPoint &&
                                     (_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 2 ||
                                      !_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 3));

        /// <summary>
        /// IAM-IS pages exist only on network; page 2 is the start or mid IAM-IS page depending on
        /// the layout, and page 4 is the end IAM-IS page.
        /// </summary>
        public bool ShowLocationIams => !_parentGeotechnicalAsset.IsOffNetwork &&
                                        (PageIndex == 2 || PageIndex == 4);

        /// <summary>
        /// The last page of each layout: 5 or 3 by end points and 3 or 2 by mid point, for on and
        /// off network respectively.
        /// </summary>
        public bool ShowLinkLocations => (!ParametersViewModel.Parameters.IsLocatedByMidPoint &&
                                          (_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 3 ||
                                           !_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 5)) ||
                                         (ParametersViewModel.Parameters.IsLocatedByMidPoint &&
                                          (_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 2 ||
                                           !_parentGeotechnicalAsset.IsOffNetwork && PageIndex == 3));

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores dependencies, subscribes to messages and builds commands; nothing
        /// package-specific happens here because Prepare has not yet supplied the package id.
        /// </summary>
        public EditConditionItemLocationsViewModel(
            IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory geotechnicalAssetsServiceFactory,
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
            _geotechnicalAssetsServiceFactory = geotechnicalAssetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _snapsServiceFactory = snapsServiceFactory;
            _offsetsServiceFactory = offsetsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;
            _geometriesService = geometriesService;
            _conversionsService = conversionsService;
            _geolocatorService = geolocatorService;

            _messenger = messenger;
            // Subscriptions start here, before Initialize; the handlers use the child forms and
            // parent asset that Initialize creates, so they rely on it having completed.
            _displayGraphicsMessageToken = _messenger.Subscribe<DisplayGraphicsMessage>(OnDisplayGraphics);
            _snapMessageToken = _messenger.Subscribe<SnapMessage>(OnSnap);
            _linkLocationsMessageToken = _messenger.Subscribe<LinkLocationsMessage>(OnLinkLocations);
            _previousPageMessageToken = _messenger.Subscribe<PreviousPageMessage>(OnPreviousPage);
            _nextPageMessageToken = _messenger.Subscribe<NextPageMessage>(OnNextPage);
            _saveMessageToken = _messenger.Subscribe<SaveMessage>(OnSave);
            _cancelFormMessageToken = _messenger.Subscribe<CancelFormMessage>(OnCancelForm);

            // Created once and shared by reference with every child form built in Initialize, so
            // changes made by any form show up in the next redraw.
            _newGraphics = new NewObjectGraphics();

            ZoomInCommand = new MvxCommand(ZoomIn);
            ZoomOutCommand = new MvxCommand(ZoomOut);
            LegendToggleCommand = new MvxAsyncCommand(LegendToggle);
            GetLocationCommand = new MvxAsyncCommand(GetLocationFromGps);
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Runs before Initialize; the parameter carries the package id and the id of the condition
        /// item to edit.
        /// </summary>
        public override void Prepare(EditConditionItemLocationsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        /// <summary>
        /// Order matters: services first, since every later step goes through them; then the item,
        /// then its parent, which yields the subtitle, parent geometry and chainage offset every
        /// form needs; then the forms themselves.
        /// </summary>
        public override async Task Initialize()
        {
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _geotechnicalAssetsService = _geotechnicalAssetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _snapsService = _snapsServiceFactory.Create(_parameter.PackageId);
            _offsetsService = _offsetsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _persistenceService = _packagePersistenceServiceFactory.Create(_parameter.PackageId);

            await base.Initialize();

            // Wraps the item fetched by id; the wrapper's Parameters also carry the mid point flag
            // and the slope geometries later sent to activity selection.
            ParametersViewModel = new NewConditionItemDetailsNavParamViewModel(new NewConditionItemDetailsNavParam
            {
                ConditionItem = await _conditionItemsService.GetConditionItemAsync(_parameter.ConditionItemId)
            });

            // An item counts as located by mid point exactly when it already has a mid location;
            // the initial value is kept apart because the user may change the current one on the
            // details page.
            _isLocatedByMidPointInitial = ParametersViewModel.Parameters.ConditionItem.MidLocation.HasValue;
            ParametersViewModel.Parameters.IsLocatedByMidPoint = ParametersViewModel.Parameters.ConditionItem.MidLocation.HasValue;

            // The field already holds 0, so SetProperty reports no change and the page logic,
            // which needs _parentGeotechnicalAsset and Map, is skipped.
            PageIndex = 0;

            // The parent is either the asset itself or an inventory item; the graphics record the
            // parent type and offset geometry for drawing.
            if (ParametersViewModel.Parameters.ConditionItem.GeotechnicalAsset.HasValue)
            {
                _parentGeotechnicalAsset =
                    await _geotechnicalAssetsService.GetAssetAsync((Guid)ParametersViewModel.Parameters.ConditionItem.GeotechnicalAsset);

                _newGraphics.parentType = EntityType.GeotechnicalAsset;
                _newGraphics.parentGeometry = _parentGeotechnicalAsset.Offset;

                _subtitle = $"Locate condition item on GA_{_parentGeotechnicalAsset.VisibleId}";
                _parentGeometry = _parentGeotechnicalAsset.Geometry;
            }
            else
            {
                // Precondition: an item without an asset must have an inventory item, and that
                // inventory item must reference an asset; the .Value and the Guid cast throw
                // otherwise.
                _parentInventoryItem =
                    await _inventoryItemsService.GetInventoryItemAsync(ParametersViewModel.Parameters.ConditionItem.InventoryItem!
                        .Value);

                _parentGeotechnicalAsset = await _geotechnicalAssetsService.GetAssetAsync((Guid)_parentInventoryItem.GeotechnicalAsset!);

                _newGraphics.parentType = EntityType.InventoryItem;
                _newGraphics.parentGeometry = _parentInventoryItem.Offset;
                // Both levels are drawn: the inventory item as parent and its asset as
                // grandparent.
                _newGraphics.grandParentGeometry = _parentGeotechnicalAsset.Offset;

                _subtitle = $"Locate condition item on GA_{_parentInventoryItem.VisibleId}";
                _parentGeometry = _parentInventoryItem.Geometry;

                // Example: start chainage 120 and end 40 mark the parent as flipped, so
                // chainageToAdd becomes 40 and the parent line string is reversed. With start 40
                // and end 120 the offset is also 40 and the geometry is used unchanged.
                _isParentStartEndFlipped = _parentInventoryItem.StartChainage > _parentInventoryItem.EndChainage;

                if (_isParentStartEndFlipped)
                {
                    var lineString = _conversionsService.GetGeometryFromString(_parentInventoryItem.Geometry);

                    // The int cast truncates, so an end chainage of 40.7 gives 40; the ! means the
                    // chainage must be set.
                    _chainageToAdd = (int)_parentInventoryItem.EndChainage!;
                    _parentGeometry = _conversionsService.ReverseLineString((LineString)lineString!).ToString();
                }
                else
                {
                    _chainageToAdd = (int)_parentInventoryItem.StartChainage!;
                    _parentGeometry = _parentInventoryItem.Geometry;
                }

                _parentHasEndLocation = _parentInventoryItem.EndLocation.HasValue;
            }

            // The details form gets the same ParametersViewModel, so a mid point choice made there
            // is visible here when the user moves to the next page.
            _conditionItemInitialDetailsFormViewModel = new NewConditionItemInitialDetailsFormViewModel(
                _messenger,
                ParametersViewModel,
                _subtitle);
            await _conditionItemInitialDetailsFormViewModel.Initialize();

            // The item must have both start and end locations; .Value throws if either id is
            // missing.
            _startLocationExtended =
                await _locationsService.GetLocationAsync(ParametersViewModel.Parameters.ConditionItem.StartLocation!.Value);
            // Each location gets a view model, an edit form and an IAM-IS form built over the same
            // LocationExtended; _pageIndex is passed at its current value of 0.
            _startLocationViewModel = new LocationViewModel(_startLocationExtended) { Type = "Start" };
            _startLocationFormViewModel = new LocationFormViewModel(
                _snapsService,
                _picklistsService,
                _messenger,
                _startLocationViewModel,
                EntityType.ConditionItem,
                _newGraphics,
                _pageIndex,
                "Start location",
                _subtitle,
                _parentGeometry,
                _chainageToAdd,
                false,
                _parentGeotechnicalAsset.IsOffNetwork,
                isForEditForm: true,
                type: "Start")
            { IsLocatedByMidPoint = ParametersViewModel.Parameters.IsLocatedByMidPoint };
            // Raised after the initializer has set IsLocatedByMidPoint, so bindings on the form
            // pick up the value.
            await _startLocationFormViewModel.RaisePropertyChanged(() => _startLocationFormViewModel.IsLocatedByMidPoint);
            _startLocationIamsFormViewModel = new LocationIamsViewModel(
                _startLocationExtended,
                _messenger,
                _snapsService,
                _newGraphics,
                _pageIndex,
                "Start location IAM-IS",
                _subtitle)
            { Type = "Start" };
            await _startLocationFormViewModel.Initialize();

            // Without a mid location a blank LocationExtended is created, so the user can still
            // switch to mid point locating; OnOkClicked then adds it instead of updating it.
            _midLocationExtended = ParametersViewModel.IsLocatedByMidPoint
                ? await _locationsService.GetLocationAsync((Guid)ParametersViewModel.Parameters.ConditionItem.MidLocation!)
                : new LocationExtended();
            _midLocationViewModel = new LocationViewModel(_midLocationExtended) { Type = "Mid" };
            _midLocationFormViewModel = new LocationFormViewModel(
                _snapsService,
                _picklistsService,
                _messenger,
                _midLocationViewModel,
                EntityType.ConditionItem,
                _newGraphics,
                _pageIndex,
                "Mid location",
                _subtitle,
                _parentGeometry,
                _chainageToAdd,
                false,
                _parentGeotechnicalAsset.IsOffNetwork,
                isForEditForm: true,
                type: "Mid")
            { IsLocatedByMidPoint = ParametersViewModel.Parameters.IsLocatedByMidPoint };
            await _midLocationFormViewModel.RaisePropertyChanged(() => _midLocationFormViewModel.IsLocatedByMidPoint);
            _midLocationIamsFormViewModel = new LocationIamsViewModel(
                _midLocationExtended,
                _messenger,
                _snapsService,
                _newGraphics,
                _pageIndex,
                "Mid location IAM-IS",
                _subtitle)
            { Type = "Mid" };
            await _midLocationFormViewModel.Initialize();

            _endLocationExtended =
                await _locationsService.GetLocationAsync(ParametersViewModel.Parameters.ConditionItem.EndLocation!.Value);
            _endLocationViewModel = new LocationViewModel(_endLocationExtended) { Type = "End" };
            _endLocationFormViewModel = new LocationFormViewModel(
                _snapsService,
                _picklistsService,
                _messenger,
                _endLocationViewModel,
                EntityType.ConditionItem,
                _newGraphics,
                _pageIndex,
                "End location",
                _subtitle,
                _parentGeometry,
                _chainageToAdd,
                false,
                _parentGeotechnicalAsset.IsOffNetwork,
                isForEditForm: true,
                type: "End")
            { IsLocatedByMidPoint = ParametersViewModel.Parameters.IsLocatedByMidPoint };
            await _endLocationFormViewModel.RaisePropertyChanged(() => _endLocationFormViewModel.IsLocatedByMidPoint);
            _endLocationIamsFormViewModel = new LocationIamsViewModel(
                _endLocationExtended,
                _messenger,
                _snapsService,
                _newGraphics,
                _pageIndex,
                "End location IAM-IS",
                _subtitle)
            { Type = "End" };
            await _endLocationFormViewModel.Initialize();

            // The start location is shown first, and its IAM-IS form is preloaded into
            // LocationIamsViewModel as well.
            Location = _startLocationExtended;
            LocationViewModel = _startLocationViewModel;
            LocationFormViewModel = _startLocationFormViewModel;
            LocationIamsViewModel = _startLocationIamsFormViewModel;
            // The link form works on the same three location objects as the location pages,
            // together with the item, parent geometry, chainage offset and whether the parent has
            // an end location.
            LinkLocationsFormViewModel = new LinkLocationsFormViewModel(
                _geometriesService,
                _offsetsService,
                _picklistsService,
                _messenger,
                _startLocationExtended,
                _midLocationExtended,
                _endLocationExtended,
                _newGraphics,
                EntityType.ConditionItem,
                "Link locations",
                _subtitle,
                conditionItem: _parametersViewModel.Parameters.ConditionItem,
                parentGeometry: _parentGeometry,
                chainageToAdd: _chainageToAdd,
                parentHasEndLocation: _parentHasEndLocation);
            await _linkLocationsFormViewModel.Initialize();
        }

        /// <summary>
        /// Rebuilds the map each time the view appears: basemap and initial extent from the parent
        /// asset, background grid, legend, stored layers and then the geotechnical group. It is
        /// async void because it overrides a void lifecycle method.
        /// </summary>
        public override async void ViewAppearing()
        {
            PopupViewModel = new PopupViewModel(_navigationService, _parameter.PackageId);
            // The initial viewpoint is the parent asset's extent, turned into an Esri polyline by
            // a JSON round trip.
            var initialExtent = Geometry.FromJson(new SimpleLineStringGeometry(
                new InitialMapGeometryExtent(_parentGeotechnicalAsset).GeometryExtent).Polyline.ToJson());

            Map = new Map(new Basemap(_persistenceService.GetBaseMap()))
            {
                InitialViewpoint = new Viewpoint(initialExtent)
            };
            BackgroundGrid = new BackgroundGrid
            {
                Color = Models.Constants.Mapping.BASE_MAP_BACKGROUND_COLOR,
                GridLineColor = Models.Constants.Mapping.GRID_LINE_COLOR,
                GridLineWidth = Models.Constants.Mapping.GRID_LINE_WIDTH
            };
            // The legend is built over the operational layers of the map created just above.
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);

            // Each persistence call returns the map to use from then on, so Map is reassigned and
            // change notification fires each time.
            Map = _persistenceService.GetAerialPhotographyLayer(Map);
            Map = await _persistenceService.GetMapLayers(Map);
            
            // Failures while generating the feature collection layers are swallowed, which leaves
            // the map without the Geotechnical group that DisplayPopup looks up.
            try
            {
                await _persistenceService.GenerateFeatureCollectionLayers();

                var assetsLayer = _persistenceService.AssetsFeatureCollectionLayer;
                var ciLayer = _persistenceService.ConditionItemsFeatureCollectionLayer;

                // DisplayPopup finds this group by the string "Geotechnical", so it and the
                // condition items layer name must stay in step with that lookup.
                var groupLayerGeotechnical = new GroupLayer
                {
                    Id = "Geotechnical",
                    Name = "Geotechnical"
                };
                groupLayerGeotechnical.Layers.Add(assetsLayer);
                groupLayerGeotechnical.Layers.Add(ciLayer);

                Map.OperationalLayers.Add(groupLayerGeotechnical);
            }
            catch (Exception)
            {
                //ignore exception
            }
        
            base.ViewAppearing();
            // Draws the current graphics once the map and its layers exist.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Hides the system back button while this form is shown.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility =
                AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// Disposes the listed services; message subscriptions are ended separately, by
        /// DisposeMessageTokens, when the save or cancel flow navigates away.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _geotechnicalAssetsService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _persistenceService.Dispose();

            base.ViewDisappeared();
        }

        #endregion

        #region Actions

        /// <summary>
        /// The view performs the zoom; nothing happens if no handler is attached.
        /// </summary>
        public void ZoomIn() => ZoomInEvent?.Invoke();

        public void ZoomOut() => ZoomOutEvent?.Invoke();

        /// <summary>
        /// Flips legend visibility and raises a change notification named ShowLegend on this view
        /// model.
        /// </summary>
        public async Task LegendToggle()
        {
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
            await RaisePropertyChanged(nameof(LegendViewModel.ShowLegend));
        }

        /// <summary>
        /// Any exception from the geolocator is shown as an information message with an empty
        /// callback, and not propagated.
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
                var informationMessage = new InformationMessage
                {
                    Message = e.Message,
                    Callback = () => { }
                };
                _informationInteraction.Raise(informationMessage);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Queries each top-level feature layer first, then the condition items layer inside the
        /// Geotechnical group with picklist lookups. That layer is not reached by the first loop,
        /// which iterates only top-level layers. If the group is missing, only the first loop runs.
        /// </summary>
        public async Task DisplayPopup(SimplePointGeometry pickedPoint)
        {
            foreach (var layer in Map.OperationalLayers)
                if (layer is FeatureLayer)
                    await PopupViewModel.DisplayPopup(pickedPoint, layer as FeatureLayer);

            if (!(Map.OperationalLayers["Geotechnical"] is GroupLayer groupLayer)) return;
            var ciLayer = groupLayer.Layers["Condition items"] as FeatureCollectionLayer;
            await PopupViewModel.DisplayPopup(pickedPoint, ciLayer, EntityType.ConditionItem, _picklistsService);
        }

        /// <summary>
        /// Writes the map pick into the current location only on plain location pages: page 1, or
        /// the end page of an end-point layout. Coordinates are rounded to five decimals, for
        /// example 451234.1234567 becomes 451234.12346, and a null pick clears both. The graphics
        /// are then rebuilt from Location on every page.
        /// </summary>
        public void OnPickedPointChange(SimplePointGeometry pickedPoint)
        {
            if (PageIndex == 1 ||
                !ParametersViewModel.Parameters.IsLocatedByMidPoint &&
                (PageIndex == 3 && !_parentGeotechnicalAsset.IsOffNetwork ||
                 PageIndex == 2 && _parentGeotechnicalAsset.IsOffNetwork))
            {
                LocationViewModel.GpsEasting = pickedPoint != null ? Math.Round(pickedPoint.x, 5) : (decimal?)null;
                LocationViewModel.GpsNorthing = pickedPoint != null ? Math.Round(pickedPoint.y, 5) : (decimal?)null;
            }

            // Builds the graphics point from Location's stored coordinates, not from pickedPoint
            // itself.
            AssignNewConditionItemGraphics(new SimplePoint
            {
                GpsEasting = Location.GpsEasting,
                GpsNorthing = Location.GpsNorthing
            });
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        public async void OnGetLocationFromGpsClicked()
        {
            try
            {
                var currentPosition = await _geolocatorService.GetCurrentPosition();

                // A non-null position is assumed to carry both coordinates; .Value throws
                // otherwise and the catch reports the error.
                LocationViewModel.GpsEasting = currentPosition != null ? Math.Round(currentPosition.GpsEasting.Value, 5) : (decimal?)null;
                LocationViewModel.GpsNorthing = currentPosition != null ? Math.Round(currentPosition.GpsNorthing.Value, 5) : (decimal?)null;

                AssignNewConditionItemGraphics(currentPosition);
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
        /// Clears the current location's coordinates and turns off snapping on the current form,
        /// then notifies the form's bindings.
        /// </summary>
        public void ClearLocation()
        {
            LocationViewModel.GpsEasting = null;
            LocationViewModel.GpsNorthing = null;

            LocationFormViewModel.CanSnap = false;
            LocationFormViewModel.RaisePropertyChanged(() => LocationFormViewModel.CanSnap);
        }

        /// <summary>
        /// Records the point in the graphics slot for the current page. End-point layouts always
        /// drop the mid points; page 1 sets the start, and page 3 on network or page 2 off network
        /// sets the end. The mid-point layout on page 1 drops the start and end points and sets the
        /// mid point. Each new pick discards that slot's snapped point and always clears the
        /// offset.
        /// </summary>
        private void AssignNewConditionItemGraphics(SimplePoint pickedPoint)
        {
            if (!ParametersViewModel.Parameters.IsLocatedByMidPoint)
            {
                _newGraphics.midPickedPoint = null;
                _newGraphics.midSnappedPoint = null;

                switch (PageIndex)
                {
                    case 1:
                        _newGraphics.isStartLocationPage = true;
                        _newGraphics.isEndLocationPage = false;
                        _newGraphics.startPickedPoint = pickedPoint;
                        _newGraphics.startSnappedPoint = null;
                        break;
                    case 3:
                        if (_parentGeotechnicalAsset.IsOffNetwork) break;
                        _newGraphics.isStartLocationPage = false;
                        _newGraphics.isEndLocationPage = true;
                        _newGraphics.endPickedPoint = pickedPoint;
                        _newGraphics.endSnappedPoint = null;
                        break;
                    case 2:
                        if (!_parentGeotechnicalAsset.IsOffNetwork) break;
                        _newGraphics.isStartLocationPage = false;
                        _newGraphics.isEndLocationPage = true;
                        _newGraphics.endPickedPoint = pickedPoint;
                        _newGraphics.endSnappedPoint = null;
                        break;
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
                    _newGraphics.midSnappedPoint = null;
                }
            }

            _newGraphics.offset = null;
        }

        /// <summary>
        /// Any component can request a redraw by sending this message; the shared graphics are
        /// passed as they stand.
        /// </summary>
        private void OnDisplayGraphics(DisplayGraphicsMessage obj) =>
            DisplayGraphicsEvent?.Invoke(_newGraphics);

        /// <summary>
        /// Shows road links on plain location pages and maintenance sections on IAM-IS pages,
        /// matched by layer name; it reads Map, which ViewAppearing creates.
        /// </summary>
        private void DisplayLayers(bool displayOsLayer, bool displayIamsLayer)
        {
            foreach (var layer in Map.OperationalLayers)
            {
                if (layer.Name == "Maintenance sections")
                    layer.IsVisible = displayIamsLayer;

                if (layer.Name == "Road links")
                    layer.IsVisible = displayOsLayer;
            }
        }

        #endregion
        
        #region Messages

        /// <summary>
        /// async void because it is a messenger callback; the redraw waits until the IAM-IS forms
        /// have reinitialised.
        /// </summary>
        private async void OnSnap(SnapMessage msg)
        {
            await InitialiseIamsFormViewModels();
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Reinitialises the IAM-IS forms for the current page. Page 0 refreshes the ones the
        /// current layout uses, page 1 refreshes the mid or start form, and page 3 refreshes the
        /// end form. Nothing happens off network or on other pages.
        /// </summary>
        private async Task InitialiseIamsFormViewModels()
        {
            switch (PageIndex)
            {
                case 0:
                    if (!_parentGeotechnicalAsset.IsOffNetwork)
                    {
                        if (_startLocationIamsFormViewModel != null && !ParametersViewModel.Parameters.IsLocatedByMidPoint)
                            await _startLocationIamsFormViewModel.Initialize();
                        if (_midLocationIamsFormViewModel != null && ParametersViewModel.Parameters.IsLocatedByMidPoint)
                            await _midLocationIamsFormViewModel.Initialize();
                        if (_endLocationIamsFormViewModel != null && !ParametersViewModel.Parameters.IsLocatedByMidPoint)
                            await _endLocationIamsFormViewModel.Initialize();
                    }

                    break;
                case 1:
                    if (!_parentGeotechnicalAsset.IsOffNetwork && ParametersViewModel.Parameters.IsLocatedByMidPoint)
                        await _midLocationIamsFormViewModel.Initialize();
                    else if (!_parentGeotechnicalAsset.IsOffNetwork)
                        await _startLocationIamsFormViewModel.Initialize();
                    break;
                case 3:
                    if (!_parentGeotechnicalAsset.IsOffNetwork)
                        await _endLocationIamsFormViewModel.Initialize();
                    break;
            }
        }
        
        /// <summary>
        /// Linking changes the shared graphics, so they are redrawn.
        /// </summary>
        private void OnLinkLocations(LinkLocationsMessage msg) =>
            DisplayGraphicsEvent?.Invoke(_newGraphics);

        /// <summary>
        /// Stops at page 0; otherwise this view model and all six child forms step back together so
        /// their page counters stay equal.
        /// </summary>
        private void OnPreviousPage(PreviousPageMessage msg)
        {
            if (PageIndex == 0)
                return;

            PageIndex--;

            _startLocationFormViewModel.PageIndex--;
            _startLocationIamsFormViewModel.PageIndex--;
            _midLocationFormViewModel.PageIndex--;
            _midLocationIamsFormViewModel.PageIndex--;
            _endLocationFormViewModel.PageIndex--;
            _endLocationIamsFormViewModel.PageIndex--;
        }

        /// <summary>
        /// Steps every form forward and pushes the current mid point choice, which may have changed
        /// on the details page, into the location and link forms. Linking is enabled only when
        /// locating by end points.
        /// </summary>
        private void OnNextPage(NextPageMessage msg)
        {
            PageIndex++;

            _startLocationFormViewModel.PageIndex++;
            _startLocationIamsFormViewModel.PageIndex++;
            _startLocationFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            _startLocationFormViewModel.RaisePropertyChanged(() => _startLocationFormViewModel.IsLocatedByMidPoint);

            _midLocationFormViewModel.PageIndex++;
            _midLocationIamsFormViewModel.PageIndex++;
            _midLocationFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            _midLocationFormViewModel.RaisePropertyChanged(() => _midLocationFormViewModel.IsLocatedByMidPoint);

            _endLocationFormViewModel.PageIndex++;
            _endLocationIamsFormViewModel.PageIndex++;
            _endLocationFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            _endLocationFormViewModel.RaisePropertyChanged(() => _endLocationFormViewModel.IsLocatedByMidPoint);

            _linkLocationsFormViewModel.CanLink = !_parametersViewModel.IsLocatedByMidPoint;
            _linkLocationsFormViewModel.RaisePropertyChanged(() => _linkLocationsFormViewModel.CanLink);
            _linkLocationsFormViewModel.IsLocatedByMidPoint = ParametersViewModel.IsLocatedByMidPoint;
            _linkLocationsFormViewModel.RaisePropertyChanged(() => _linkLocationsFormViewModel.IsLocatedByMidPoint);
        }

        /// <summary>
        /// async void messenger handler. It copies the edited coordinates and chainages onto the
        /// item and marks it Started. The updated item and locations are written in OnOkClicked, or
        /// handed with them to the activity selection page.
        /// </summary>
        private async void OnSave(SaveMessage msg)
        {
            var statusPicklist = await _picklistsService.GetPicklistAsync(Statuses.Started.ToString());
            ParametersViewModel.Parameters.ConditionItem.Status = statusPicklist.Id;

            ParametersViewModel.Parameters.ConditionItem.StartEasting = _startLocationExtended.GpsEasting;
            ParametersViewModel.Parameters.ConditionItem.StartNorthing = _startLocationExtended.GpsNorthing;
            ParametersViewModel.Parameters.ConditionItem.StartChainage = _startLocationExtended.Chainage;
            ParametersViewModel.Parameters.ConditionItem.EndEasting = _endLocationExtended.GpsEasting;
            ParametersViewModel.Parameters.ConditionItem.EndNorthing = _endLocationExtended.GpsNorthing;
            ParametersViewModel.Parameters.ConditionItem.EndChainage = _endLocationExtended.Chainage;

            // Off-network locations keep no snap coordinates for either network.
            if (_parentGeotechnicalAsset.IsOffNetwork)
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
                ParametersViewModel.Parameters.ConditionItem.MidLocation = _midLocationExtended.Id;
            }
            else
            {
                // Length is the absolute chainage difference; for example start 150.5 and end 100
                // give 50.5. Both chainages must be set, or the cast throws.
                ParametersViewModel.Parameters.ConditionItem.ItemLength = Math.Abs(
                    (decimal)ParametersViewModel.Parameters.ConditionItem.EndChainage! -
                    (decimal)ParametersViewModel.Parameters.ConditionItem.StartChainage!);
                ParametersViewModel.Parameters.ConditionItem.MidLocation = null;
            }

            // With a default activity the user is asked whether to apply it: yes links it to the
            // item and saves, no opens activity selection. Without a default activity, selection
            // opens directly.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(
                ParametersViewModel.Parameters.ConditionItem.Id,
                EntityType.ConditionItem);

            if (defaultActivity != null)
            {
                var picklist = await _picklistsService.GetPicklistAsync((Guid)defaultActivity.Type!);

                var confirmationMessage = new ConfirmationMessage
                {
                    Message = string.Format(Models.Confirmations.Confirmations.ApplyDefaultActivity,
                        defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                        {
                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id,
                                ParametersViewModel.Parameters.ConditionItem.Id, EntityType.ConditionItem, false);
                            await OnOkClicked(defaultActivity);
                        }
                        else
                        {
                            await OpenSelectActivity();
                        }
                    }
                };
                _confirmationInteraction.Raise(confirmationMessage);
            }
            else
            {
                await OpenSelectActivity();
            }
        }

        /// <summary>
        /// Asks before discarding changes. On confirm it ends the subscriptions, closes the map
        /// layer connection, closes this view and opens the item's contents page. The No button,
        /// labelled Cancel, leaves the form as it is.
        /// </summary>
        private void OnCancelForm(CancelFormMessage msg)
        {
            var confirmationMessage = new ConfirmationMessage
            {
                Message = Models.Confirmations.Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    if (ok)
                    {
                        DisposeMessageTokens();

                        _persistenceService.CloseMapLayersConnection();

                        await _navigationService.Close(this);

                        await _navigationService
                            .Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(
                                new ConditionItemContentsNavParam
                                {
                                    PackageId = _parameter.PackageId,
                                    ConditionItemId = ParametersViewModel.Parameters.ConditionItem.Id
                                });
                    }
                }
            };
            _confirmationInteraction.Raise(confirmationMessage);
        }

        /// <summary>
        /// Location writes depend on the initial and current mid point choice. Mid then and now
        /// updates it, newly mid adds the blank location created in Initialize, no longer mid
        /// deletes it, and never mid touches nothing. Start and end are always updated.
        /// </summary>
        private async Task OnOkClicked(SDK.Models.Geotechnical.Activities.Activity defaultActivity)
        {
            await _locationsService.UpdateLocationAsync(_startLocationExtended);
            await _locationsService.UpdateLocationAsync(_endLocationExtended);
            if (ParametersViewModel.IsLocatedByMidPoint)
            {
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

            // A condition set, if any, is recalculated against the parent asset's geometry and
            // linked to the same activity.
            if (ParametersViewModel.Parameters.ConditionItem.ConditionSet.HasValue)
            {
                await _geometryRecalculationsService.UpdateConditionSet(
                    (Guid)ParametersViewModel.Parameters.ConditionItem.ConditionSet!, _parentGeotechnicalAsset.Geometry);

                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id,
                    (Guid)ParametersViewModel.Parameters.ConditionItem.ConditionSet, EntityType.ConditionSet, false);
            }

            // The item itself is saved last, after its locations and condition set.
            await _conditionItemsService.UpdateConditionItemAsync(
                ParametersViewModel.Parameters.ConditionItem,
                true);

            // Subscriptions and the map connection are released before navigating, so this
            // instance stops handling messages meant for the next page.
            DisposeMessageTokens();

            _persistenceService.CloseMapLayersConnection();

            await _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(
                new ConditionItemContentsNavParam
                {
                    PackageId = _parameter.PackageId,
                    ConditionItemId = ParametersViewModel.Parameters.ConditionItem.Id
                });
        }

        /// <summary>
        /// Passes the item, its three locations, the slope geometries, both mid point flags and
        /// whether the parent has an end location to the activity selection page, flagged as an
        /// edit. Subscriptions and the map connection are released first.
        /// </summary>
        private async Task OpenSelectActivity()
        {
            DisposeMessageTokens();

            _persistenceService.CloseMapLayersConnection();
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(
                new SelectActivityNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAsset = _parentGeotechnicalAsset,
                    ConditionItem = ParametersViewModel.Parameters.ConditionItem,
                    StartSlopeGeometry = ParametersViewModel.Parameters.StartSlopeGeometry,
                    MidSlopeGeometry = ParametersViewModel.Parameters.MidSlopeGeometry,
                    EndSlopeGeometry = ParametersViewModel.Parameters.EndSlopeGeometry,
                    StartLocation = _startLocationExtended,
                    MidLocation = _midLocationExtended,
                    EndLocation = _endLocationExtended,
                    IsLocatedByMidPoint = ParametersViewModel.Parameters.IsLocatedByMidPoint,
                    IsLocatedByMidPointInitial = _isLocatedByMidPointInitial,
                    ParentHasEndLocation = _parentHasEndLocation,
                    EntityType = EntityType.ConditionItem,
                    ActionType = ActionType.Edit
                });
        }
        
        /// <summary>
        /// Ends all seven subscriptions; called by each of the three flows that navigate away from
        /// this form.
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

        #endregion

        #region Delegates

        /// <summary>
        /// Signature of DisplayGpsEvent; the view reads CurrentPoint when it fires.
        /// </summary>
        public delegate void DisplayGpsAction();

        /// <summary>
        /// Carries the shared graphics object that every child form writes into.
        /// </summary>
        public delegate void DisplayGraphicsAction(NewObjectGraphics graphics);

        public delegate void ZoomInAction();

        public delegate void ZoomOutAction();

        #endregion
    }
}
