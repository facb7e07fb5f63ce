/*
 * Backs a page that lists the locations recorded against one parent entity, which may be a
 * geotechnical asset, slope geometry, inventory item, condition item, inventory set or condition
 * set. Prepare stores the navigation parameter. Initialize then uses that parameter's package id
 * to create services, loads the location summaries with their extended records into a dictionary,
 * finds the owning geotechnical asset through the parent's own record, and reads that asset's
 * approval status from a picklist. The computed button flags and the grid read this shared state,
 * while four commands and a grid selection handler navigate to other pages carrying the package id
 * and parent details. Services created along the way are disposed when the view disappears.
 */
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Locations.ExistingLocation;
using Cydaria.Cobalt.App.Models.Locations.NewLocation;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingLocation;
using Cydaria.Cobalt.App.ViewModels.Locations.NewLocation;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Microsoft.Extensions.Options;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Locations
{
    /// <summary>
    /// Generic over LocationsNavParam, so MvvmCross hands the parameter to Prepare before
    /// Initialize runs; every member that reads _parameter depends on that order.
    /// </summary>
    public class LocationsViewModel : MvxViewModel<LocationsNavParam>
    {
        #region Fields

        /// <summary>
        /// Used by every command and by the grid selection handler to move to other pages.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Each factory builds a service for a package id; the services it returns are held in the
        /// fields below and disposed in ViewDisappeared.
        /// </summary>
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        /// <summary>
        /// The locations and picklists services are created in Initialize and the assets service in
        /// GetParentAsset; the others are created only for the parent types that need them, so they
        /// may stay null for the page's lifetime.
        /// </summary>
        private LocationsService _locationsService;
        private GeotechnicalAssetsService _assetsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private InventorySetsService _inventorySetsService;
        private ConditionSetsService _conditionSetsService;
        private PicklistsService _picklistsService;
        /// <summary>
        /// Holds the owning geotechnical asset whatever the parent type; the item and set fields
        /// after it are filled only when the parent is of that kind, are passed to the map page,
        /// and stay null otherwise.
        /// </summary>
        private Models.GeotechnicalAssets.GeotechnicalAssetExtended _parentAsset;
        private InventoryItem _inventoryItem;
        private ConditionItem _conditionItem;
        private Models.InventorySets.InventorySetExtended _inventorySet;
        private Models.ConditionSets.ConditionSetExtended _conditionSet;
        private LocationsNavParam _parameter;
        /// <summary>
        /// Maps each summary row to its extended record; the summary objects themselves are the
        /// keys, and the grid is filled with those same objects so selected rows can index the
        /// dictionary directly.
        /// </summary>
        private IDictionary<LocationSummary, LocationExtended> _locationsDictionary;
        /// <summary>
        /// Created with the view model so bindings have an instance before Initialize fills its
        /// items.
        /// </summary>
        private GridViewModel _locationsGrid = new GridViewModel();
        /// <summary>
        /// Set once the parent asset has loaded, whatever the parent type.
        /// </summary>
        private bool _isAssetApproved;

        #endregion Fields

        #region Commands

        /// <summary>
        /// Each command only wraps one private navigation method and has no can-execute check, so
        /// the Show flags below decide which buttons are offered.
        /// </summary>
        public IMvxAsyncCommand ViewParentCommand { get; private set; }

        public IMvxAsyncCommand MapViewCommand { get; private set; }

        public IMvxAsyncCommand NewEndLocationCommand { get; private set; }

        public IMvxAsyncCommand EditLocationsCommand { get; private set; }

        #endregion Commands

        #region Properties

        /// <summary>
        /// Replacing the grid through this setter notifies bindings, but the selection handler
        /// stays attached only to the instance that was present when Initialize ran.
        /// </summary>
        public GridViewModel LocationsGrid
        {
            get { return _locationsGrid; }
            set { SetProperty(ref _locationsGrid, value); }
        }

        /// <summary>
        /// Starts false and is only ever set to true, in Initialize, when the parent asset's status
        /// picklist reads Approved; ShowEditLocations reads it.
        /// </summary>
        public bool IsAssetApproved
        {
            get { return _isAssetApproved; }
            set { SetProperty(ref _isAssetApproved, value); }
        }

        /// <summary>
        /// Show "View Asset" command button if this location is for Asset/GA.
        /// </summary>
        public bool ShowViewAsset => (_parameter.ParentType == Models.EntityType.Asset);

        /// <summary>
        /// Show "View Slope Geometry" command button if this location is for Slope Geometry.
        /// </summary>
        public bool ShowViewSlopeGeometry => (_parameter.ParentType == Models.EntityType.SlopeGeometry);

        /// <summary>
        /// Show "View Inventory Item" command button if this location is for Inventory Item.
        /// </summary>
        public bool ShowViewInventoryItem => (_parameter.ParentType == Models.EntityType.InventoryItem);

        /// <summary>
        /// Show "View Condition Item" command button if this location is for Condition Item.
        /// </summary>
        public bool ShowViewConditionItem => (_parameter.ParentType == Models.EntityType.ConditionItem);

        /// <summary>
        /// Show "View Inventory Set" command button if this location is for Inventory Set. 
        /// </summary>
        public bool ShowViewInventorySet => (_parameter.ParentType == Models.EntityType.InventorySet);

        /// <summary>
        /// Show "View Condition Set" command button if this location is for Condition Set. 
        /// </summary>
        public bool ShowViewConditionSet => (_parameter.ParentType == Models.EntityType.ConditionSet);

        /// <summary>
        /// Enable "Add area or linear extent" command button if:
        ///                                           parentType is InventoryItem or ConditionItem
        ///                                           AND there are no locations for this Item.type = 'End' or Item.type = 'Mid'
        ///                                           AND GA is Inspected.
        /// </summary>
        public bool ShowCreateEndLocation
        {
            // Returns false until Initialize has loaded the dictionary and the parent asset, then
            // Initialize raises a change so bindings read it again. Example: rows typed Start and
            // Intermediate on an inspected asset give true; any End or Mid row gives false; an
            // empty dictionary counts as having neither.
            get
            {
                if (_parameter.ParentType == Models.EntityType.InventoryItem || _parameter.ParentType == Models.EntityType.ConditionItem)
                {
                    if (_locationsDictionary != null && _locationsDictionary.Keys != null)
                    {
                        if (!_locationsDictionary.Keys.Any(s => s.Type == "End") && !_locationsDictionary.Keys.Any(s => s.Type == "Mid")
                            && _parentAsset != null)
                        {
                            return _parentAsset.InspectionStatus == Models.InspectionStatus.Inspected;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Show "Edit locations" command button only if:
        ///                                              parentType != Slope Geo .
        ///                                         AND this location type == “End” (Linear extents or area).
        ///                                         AND this locations has a chainage.
        ///                                         AND this Asset is Inspected.
        ///                                         AND GA is Not approved.
        /// </summary>
        public bool ShowEditLocations
        {
            // Example: rows Start at chainage 10 and End at chainage 50 on an inspected,
            // unapproved asset give true; a null chainage on any row, not only the End row, or an
            // approved asset gives false.
            get
            {
                if (_parameter.ParentType != Models.EntityType.SlopeGeometry)
                {
                    if (_locationsDictionary != null && _locationsDictionary.Keys != null)
                    {
                        if (_locationsDictionary.Keys.Any(l => l.Type == "End"))
                        {
                            if (_locationsDictionary.Keys.All(l => l.Chainage != null) && _parentAsset != null
                                    && _parentAsset.InspectionStatus == Models.InspectionStatus.Inspected)
                            {
                                // IsAssetApproved follows the parent asset for every parent
                                // type.
                                return !IsAssetApproved;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the header for the page, depending on the entity type.
        /// </summary>
        public string Subtitle
        {
            // Asset and SlopeGeometry parents both fall through to the default and are labelled as
            // a geotechnical asset with the parent's visible id.
            get
            {
                switch (_parameter.ParentType)
                {
                    case Models.EntityType.InventoryItem:
                        return $"Inventory Item ID {_parameter.ParentVisibleId}";

                    case Models.EntityType.ConditionItem:
                        return $"Condition Item ID {_parameter.ParentVisibleId}";

                    case Models.EntityType.InventorySet:
                        return $"Inventory Set ID {_parameter.ParentVisibleId}";

                    case Models.EntityType.ConditionSet:
                        return $"Condition Set ID {_parameter.ParentVisibleId}";
                    
                    default:
                        return $"Geotechnical Asset ID {_parameter.ParentVisibleId}";
                }
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Only stores the factories and builds the commands; no service is created here because
        /// the package id arrives later through Prepare.
        /// </summary>
        public LocationsViewModel(IMvxNavigationService navigationService, ILocationsServiceFactory locationsServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory, ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory, IConditionItemsServiceFactory conditionItemsServiceFactory,
            IInventorySetsServiceFactory inventorySetsServiceFactory, IConditionSetsServiceFactory conditionSetsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory)
        {
            _navigationService = navigationService;
            _locationsServiceFactory = locationsServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            // The lambdas read _parameter only when a command runs, so the commands can be built
            // before Prepare supplies the parameter.
            ViewParentCommand = new MvxAsyncCommand(() => OpenParentView());
            MapViewCommand = new MvxAsyncCommand(() => OpenMapView());
            NewEndLocationCommand = new MvxAsyncCommand(() => OpenNewLocationView());
            EditLocationsCommand = new MvxAsyncCommand(() => EditLocations());
        }

        #endregion Constructor

        #region Lifecycle Methods

        /// <summary>
        /// Gets the locations set of the parent object (e.g. Geo / Insp)
        /// to be displayed on the screen.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            // Both services are tied to the package id from the navigation parameter, so Prepare
            // must already have run.
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            // Builds the summary-to-record dictionary from the parameter's Locations value; the
            // flags and the grid below all read it.
            _locationsDictionary = await _locationsService.GetLocationsDictionaryAsync(_parameter.Locations);
            // Also creates _assetsService and the parent's own service, so it must finish before
            // ViewDisappeared disposes them.
            _parentAsset = await GetParentAsset();
            // The parent asset's approval applies to every parent type, not only to assets. The
            // asset's status id is turned into its picklist value and compared with the text of
            // the Approved enum member, so the flag depends on the picklist text matching that
            // enum name exactly.
            if (_parentAsset != null && (await _picklistsService.GetPicklistAsync(_parentAsset.Status.Value)).Value ==
                Models.Picklists.Statuses.Approved.ToString())
            {
                IsAssetApproved = true;
            }
            // These two flags depend on the dictionary and parent asset just loaded, so bound
            // buttons are told to re-read them; the ShowView flags depend only on the parameter
            // and need no notice.
            await RaisePropertyChanged(nameof(ShowCreateEndLocation));
            await RaisePropertyChanged(nameof(ShowEditLocations));

            // An empty dictionary yields an empty grid rather than a null source; the rows are the
            // dictionary's own key objects.
            var locations = _locationsDictionary.Keys.Any() ? _locationsDictionary.Keys.ToList() : new List<LocationSummary>();
            LocationsGrid.ItemsSource = new ObservableCollection<LocationSummary>(locations);
            // Row selection reaches ViewLocationDetails through the grid's PropertyChanged event.
            LocationsGrid.PropertyChanged += ViewLocationDetails;
            // Rows start out ordered by chainage.
            LocationsGrid.DefaultSortColumn = nameof(LocationSummary.Chainage);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Enable back button for this view
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility =
                AppViewBackButtonVisibility.Visible;
        }

        public override void ViewDisappeared()
        {
            // These three services are always created in Initialize, the assets service only after
            // the locations have loaded, so it can still be null here; the rest exist only for
            // some parent types, hence the null-conditional calls.
            _locationsService.Dispose();
            _assetsService?.Dispose();
            _picklistsService.Dispose();
            _slopeGeometriesService?.Dispose();
            _inventoryItemsService?.Dispose();
            _conditionItemsService?.Dispose();
            _inventorySetsService?.Dispose();
            _conditionSetsService?.Dispose();
            base.ViewDisappeared();
        }

        /// <summary>
        /// Any other grid property change, or a selection change that leaves nothing selected, is
        /// ignored; with several rows selected only the first one is opened.
        /// </summary>
        private void ViewLocationDetails(object sender, PropertyChangedEventArgs e)
        {
            // A change to SelectedItems that leaves a selection opens the details page, using the
            // first selected row.
            if (e.PropertyName == nameof(LocationsGrid.SelectedItems)
                && LocationsGrid.SelectedItems?.Cast<LocationSummary>().Any() == true)
            {
                // The details page gets the extended record looked up with the selected summary,
                // that row's type, and the parent fields and location list passed through
                // unchanged, so it can rebuild the same locations context.
                _navigationService.Navigate<LocationDetailsViewModel, LocationDetailsNavParam>(
                    new LocationDetailsNavParam
                    {
                        PackageId = _parameter.PackageId,
                        Location = _locationsDictionary[LocationsGrid.SelectedItems?.Cast<LocationSummary>().First()],
                        Type = LocationsGrid.SelectedItems?.Cast<LocationSummary>().First().Type,
                        ParentId = _parameter.ParentId,
                        ParentVisibleId = _parameter.ParentVisibleId,
                        ParentType = _parameter.ParentType,
                        Locations = _parameter.Locations
                    });
            }
        }

        #endregion Lifecycle Methods

        #region Methods

        /// <summary>
        /// Accepts parent object information (e.g. Geo / Insp)
        /// to be displayed on the screen.
        /// </summary>
        /// <param name="parameter"> Parent parameter </param>
        public override void Prepare(LocationsNavParam parameter)
        {
            // Stores the parameter for Initialize, the commands and every computed property, which
            // all dereference it without a null check.
            _parameter = parameter;
            base.Prepare();
        }

        /// <summary>
        /// Opens the page containing information about item location's parent asset.
        /// </summary>
        private async Task OpenParentView()
        {
            // Each parent type navigates to its own contents page, passing the package id and the
            // parent id under that page's id property; a type not listed here completes without
            // navigating.
            switch (_parameter.ParentType)
            {
                // Asset / GA
                case Models.EntityType.Asset:
                    {
                        var geotechnicalAssetRoutingParameters = new GeotechnicalAssetContentsNavParam
                        {
                            PackageId = _parameter.PackageId,
                            GeotechnicalAssetId = _parameter.ParentId
                        };
                        await _navigationService.Navigate<GeotechnicalAssetContentsViewModel,
                            GeotechnicalAssetContentsNavParam>(geotechnicalAssetRoutingParameters);
                        break;
                    }
                case Models.EntityType.InventoryItem:
                    {
                        var inventoryItemParameters = new InventoryItemContentsNavParam
                        {
                            PackageId = _parameter.PackageId,
                            InventoryItemId = _parameter.ParentId
                        };

                        await _navigationService.Navigate<InventoryItemContentsViewModel,
                            InventoryItemContentsNavParam>(inventoryItemParameters);
                        break;
                    }
                case Models.EntityType.ConditionItem:
                    {
                        var conditionItemParameters = new ConditionItemContentsNavParam
                        {
                            PackageId = _parameter.PackageId,
                            ConditionItemId = _parameter.ParentId
                        };

                        await _navigationService.Navigate<ConditionItemContentsViewModel,
                            ConditionItemContentsNavParam>(conditionItemParameters);
                        break;
                    }
                case Models.EntityType.InventorySet:
                    {
                        var inventorySetParameters = new InventorySetContentsNavParam()
                        {
                            PackageId = _parameter.PackageId,
                            InventorySetId = _parameter.ParentId
                        };

                        await _navigationService.Navigate<InventorySetContentsViewModel,
                            InventorySetContentsNavParam>(inventorySetParameters);
                        break;
                    }
                case Models.EntityType.ConditionSet:
                    {
                        var conditionSetParameters = new ConditionSetContentsNavParam()
                        {
                            PackageId = _parameter.PackageId,
                            ConditionSetId = _parameter.ParentId
                        };

                        await _navigationService.Navigate<ConditionSetContentsViewModel,
                            ConditionSetContentsNavParam>(conditionSetParameters);
                        break;
                    }
                case Models.EntityType.SlopeGeometry:
                    {
                        var slopeGeometryParameters = new SlopeGeometryContentsNavParam()
                        {
                            PackageId = _parameter.PackageId,
                            SlopeGeometryId = _parameter.ParentId
                        };
                        await _navigationService.Navigate<SlopeGeometryContentsViewModel,
                            SlopeGeometryContentsNavParam>(slopeGeometryParameters);
                        break;
                    }
            }
        }

        /// <summary>
        /// Sends only the package and parent identity; no existing location data goes to the new
        /// location page.
        /// </summary>
        private async Task OpenNewLocationView()
        {
            await _navigationService.Navigate<NewLocationViewModel, NewLocationNavParam>(
                new NewLocationNavParam
                {
                    PackageId = _parameter.PackageId,
                    ParentId = _parameter.ParentId,
                    ParentType = _parameter.ParentType,
                    ParentVisibleId = _parameter.ParentVisibleId
                });
        }
        private async Task EditLocations()
        {
            // Only asset, inventory item and condition item parents have an edit page here; for
            // sets and slope geometry the command completes without navigating, and
            // ShowEditLocations already hides it for slope geometry.
            switch (_parameter.ParentType)
            {
                // Asset / GA
                case Models.EntityType.Asset:
                    {
                        var geotechnicalAssetRoutingParameters = new EditGeotechnicalAssetLocationsNavParam
                        {
                            PackageId = _parameter.PackageId,
                            GeotechnicalAssetId = _parameter.ParentId
                        };
                        await _navigationService.Navigate<EditGeotechnicalAssetLocationsViewModel,
                            EditGeotechnicalAssetLocationsNavParam>(geotechnicalAssetRoutingParameters);
                        break;
                    }
                case Models.EntityType.InventoryItem:
                    {
                        var inventoryItemRoutingParameters = new EditInventoryItemLocationsNavParam
                        {
                            PackageId = _parameter.PackageId,
                            InventoryItemId = _parameter.ParentId
                        };
                        await _navigationService.Navigate<EditInventoryItemLocationsViewModel,
                            EditInventoryItemLocationsNavParam>(inventoryItemRoutingParameters);
                        break;
                    }
                case Models.EntityType.ConditionItem:
                    {
                        var conditionItemRoutingParameters = new EditConditionItemLocationsNavParam
                        {
                            PackageId = _parameter.PackageId,
                            ConditionItemId = _parameter.ParentId
                        };
                        await _navigationService.Navigate<EditConditionItemLocationsViewModel,
                            EditConditionItemLocationsNavParam>(conditionItemRoutingParameters);
                        break;
                    }
            }
        }

        private async Task OpenMapView()
        {
            // Rows come from the grid source and only the first row of each type is used. An
            // Intermediate row is looked up on its own and sent as Location, while a Mid row
            // replaces the Start and End pair, leaving both null. Example: rows Start, End and
            // Intermediate give start, end and location set with mid null.
            var midLocation = LocationsGrid.ItemsSource?.Cast<LocationSummary>().FirstOrDefault(l => l.Type == "Mid");
            var intermediateLocation = LocationsGrid.ItemsSource?.Cast<LocationSummary>().FirstOrDefault(l => l.Type == "Intermediate");
            LocationExtended startLocationExt = null;
            LocationExtended midLocationExt = null;
            LocationExtended endLocationExt = null;
            LocationExtended locationExt = null;
            if (intermediateLocation != null)
            {
                locationExt = _locationsDictionary[intermediateLocation];
            }
            if (midLocation != null)
            {
                midLocationExt = _locationsDictionary[midLocation];
            }
            else
            {
                var tempStartLocation = LocationsGrid.ItemsSource?.Cast<LocationSummary>().FirstOrDefault(l => l.Type == "Start");
                var tempEndLocation = LocationsGrid.ItemsSource?.Cast<LocationSummary>().FirstOrDefault(l => l.Type == "End");
                if (tempStartLocation != null)
                {
                    // Repeats the same FirstOrDefault search as tempStartLocation, so it finds the
                    // same row; the End lookup below works the same way.
                    startLocationExt = _locationsDictionary[LocationsGrid.ItemsSource?.Cast<LocationSummary>().FirstOrDefault(l => l.Type == "Start")];
                }
                if (tempEndLocation != null)
                {
                    endLocationExt = _locationsDictionary[LocationsGrid.ItemsSource?.Cast<LocationSummary>().FirstOrDefault(l => l.Type == "End")];
                }
            }
            // The map page always gets the parent asset, plus whichever item or set GetParentAsset
            // loaded; the remaining ones are null.
            await _navigationService.Navigate<GeotechnicalAssetMapViewModel, GeotechnicalAssetMapNavParam>(
                new GeotechnicalAssetMapNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAsset = _parentAsset,
                    InventoryItem = _inventoryItem,
                    ConditionItem = _conditionItem,
                    InventorySet = _inventorySet,
                    ConditionSet = _conditionSet,
                    StartLocation = startLocationExt,
                    MidLocation = midLocationExt,
                    EndLocation = endLocationExt,
                    Location = locationExt
                });
        }

        /// <summary>
        /// Gets the parent asset to which the locations belong
        /// by the type of parent.
        /// </summary>
        /// <returns>GA</returns>
        private async Task<Models.GeotechnicalAssets.GeotechnicalAssetExtended> GetParentAsset()
        {
            // Always created because every branch ends by loading the owning asset; it is kept in
            // a field so ViewDisappeared can dispose it.
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            switch (_parameter.ParentType)
            {
                case Models.EntityType.Asset:
                {
                    // For an asset parent the parent id is itself the asset id.
                    return await _assetsService.GetAssetAsync(_parameter.ParentId);
                }
              case Models.EntityType.SlopeGeometry:
                {
                    _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
                    var slopeGeometry = await _slopeGeometriesService.GetSlopeGeometryAsync(_parameter.ParentId);
                    // The slope geometry is used only to find its asset id and is not kept, unlike
                    // the items and sets, so the map page receives none.
                    return await _assetsService.GetAssetAsync(slopeGeometry.GeotechnicalAsset.Value);
                }
                case Models.EntityType.InventoryItem:
                {
                    _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
                    // Kept in a field so the map page receives the inventory item as well as its
                    // asset.
                    _inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_parameter.ParentId);
                    return await _assetsService.GetAssetAsync(_inventoryItem.GeotechnicalAsset.Value);
                }
                case Models.EntityType.ConditionItem:
                {
                    _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
                    _conditionItem = await _conditionItemsService.GetConditionItemAsync(_parameter.ParentId);
                    
                    // A condition item that carries its own asset id goes straight to that asset.
                    if (_conditionItem.GeotechnicalAsset != null)
                    {
                        return await _assetsService.GetAssetAsync(_conditionItem.GeotechnicalAsset.Value);    
                    }
                    
                    // Otherwise the asset is reached through the condition item's parent inventory
                    // item; that item is kept only locally, so _inventoryItem stays null for the
                    // map page.
                    _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
                    var parentInventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_conditionItem.InventoryItem.Value);
                    return await _assetsService.GetAssetAsync(parentInventoryItem.GeotechnicalAsset.Value);
                }
                case Models.EntityType.InventorySet:
                {
                    _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
                    // Kept so the map page can show the set alongside its asset; the condition set
                    // branch below does the same.
                    _inventorySet = await _inventorySetsService.GetInventorySetAsync(_parameter.ParentId);
                    return await _assetsService.GetAssetAsync(_inventorySet.GeotechnicalAsset.Value);
                }
                case Models.EntityType.ConditionSet:
                {
                    _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
                    _conditionSet = await _conditionSetsService.GetConditionSetAsync(_parameter.ParentId);
                    return await _assetsService.GetAssetAsync(_conditionSet.GeotechnicalAsset.Value);
                }
                // Any other parent type treats ParentId as an asset id; its approval is checked
                // in Initialize.
                default:
                {
                    return await _assetsService.GetAssetAsync(_parameter.ParentId);

                }
            }
        }

        #endregion Methods
    }
}
