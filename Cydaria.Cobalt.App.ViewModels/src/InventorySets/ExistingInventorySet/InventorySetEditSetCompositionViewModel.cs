/*
 * Lets the user change which inventory items belong to one existing inventory set, then saves the
 * new membership and the set's extent. Prepare stores the navigation parameter, and Initialize
 * loads the asset's items and the set's items into two grids. Grid selections drive CanAddItem and
 * CanRemoveItem, and the add and remove commands edit only an in-memory summary list. Save writes
 * every item, recomputes the set's locations and geometry, clears removed items and asks other
 * sets to recalculate. It then links a default activity or opens activity selection. The
 * package-scoped services are disposed when the view disappears and created again when it
 * reappears.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet
{
    /// <summary>
    /// Two grids sit side by side: AllItemsGrid lists every inventory item under the set's
    /// geotechnical asset, and CurrentItemsGrid lists the set's working membership.
    /// </summary>
    public class InventorySetEditSetCompositionViewModel : MvxViewModel<InventorySetDetailsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;

        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;

        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;

        /// <summary>
        /// Package-scoped services, built by CreateServices from the factories above; they are only
        /// valid between CreateServices and the next ViewDisappeared.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private InventorySetsService _inventorySetsService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        /// <summary>
        /// Set by ViewDisappeared and cleared by CreateServices, so ViewAppearing knows whether the
        /// services must be rebuilt.
        /// </summary>
        private bool _servicesDisposed;

        /// <summary>
        /// The view answers these interactions by showing dialogs; a ConfirmationMessage callback
        /// runs only after the user picks an answer, so the work inside it happens later than the
        /// Raise call.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;
        public IMvxAsyncCommand AddItemCommand { get; private set; }
        public IMvxAsyncCommand RemoveItemCommand { get; private set; }
        public IMvxAsyncCommand SaveCommand { get; private set; }
        public IMvxAsyncCommand CancelCommand { get; private set; }

        private InventorySetDetailsNavParam _parameter;

        /// <summary>
        /// Full items whose parent is the asset, keyed by their grid summaries; AddItem, OnSave and
        /// OnCancel look summaries up here first.
        /// </summary>
        private IDictionary<InventoryItemSummary, InventoryItem> _allInventoryItemDictionary;
        /// <summary>
        /// Items whose parent is this set at load time, used as the fallback lookup when a summary
        /// is not a key of the asset dictionary.
        /// </summary>
        private IDictionary<InventoryItemSummary, InventoryItem> _currentInventoryItemDictionary;
        /// <summary>
        /// Membership as loaded; OnSave uses it to find removed items, and OnCancel compares it to
        /// the working list to detect changes.
        /// </summary>
        private List<InventoryItem> _initialInventoryItems;

        private GridViewModel _currentItemsGrid = new GridViewModel();
        public GridViewModel CurrentItemsGrid
        {
            get => _currentItemsGrid;
            set => SetProperty(ref _currentItemsGrid, value);
        }

        private GridViewModel _allItemsGrid = new GridViewModel();
        public GridViewModel AllItemsGrid
        {
            get => _allItemsGrid;
            set => SetProperty(ref _allItemsGrid, value);
        }

        private GeotechnicalAsset _geotechnicalAsset;

        private bool _canAddItem;
        private bool _canRemoveItem;
        private bool _canSave;
        private List<InventoryItemSummary> _allInventoryItemsSummary;
        /// <summary>
        /// Working membership: AddItemToSet and RemoveItem change it, and OnSave and OnCancel turn
        /// it back into full items.
        /// </summary>
        private List<InventoryItemSummary> _currentInventoryItemsSummary;

        public bool CanAddItem
        {
            get => _canAddItem;
            set => SetProperty(ref _canAddItem, value);
        }

        public bool CanRemoveItem
        {
            get => _canRemoveItem;
            set => SetProperty(ref _canRemoveItem, value);
        }

        public bool CanSave
        {
            get => _canSave;
            set => SetProperty(ref _canSave, value);
        }

        public string FormTitle { get; protected set; }
        public string FormSubtitle { get; protected set; }

        public InventorySetEditSetCompositionViewModel(
            IMvxNavigationService navigationService,

            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IInventorySetsServiceFactory inventorySetsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,

            IGeometriesService geometriesService,
            IConversionsService conversionsService)
        {
            _navigationService = navigationService;

            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;

            _geometriesService = geometriesService;
            _conversionsService = conversionsService;

            // Each command only wraps one of the private async handlers below.
            AddItemCommand = new MvxAsyncCommand(() => AddItem());
            RemoveItemCommand = new MvxAsyncCommand(() => RemoveItem());
            SaveCommand = new MvxAsyncCommand(() => OnSave());
            CancelCommand = new MvxAsyncCommand(() => OnCancel());
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so _parameter is set before Initialize reads
        /// PackageId and InventorySet.
        /// </summary>
        public override void Prepare(InventorySetDetailsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            // Services must exist before the asset lookup below, which is why this runs first.
            CreateServices();

            await base.Initialize();

            // The set's GeotechnicalAsset must have a value; reading Value on an empty nullable
            // throws.
            _geotechnicalAsset = await _assetsService.GetAssetAsync(_parameter.InventorySet.GeotechnicalAsset.Value);

            FormTitle = "Edit inventory set composition";
            FormSubtitle = "INS_" + _parameter.InventorySet.VisibleId;

            _allInventoryItemDictionary = await _inventoryItemsService.GetInventoryItemsDictionaryAsync(
                parentEntityType: EntityType.GeotechnicalAssets,
                parentId: _geotechnicalAsset.Id
                );

            // An empty dictionary yields an empty list, so later Add calls always have a list to
            // work on.
            _allInventoryItemsSummary = _allInventoryItemDictionary.Keys.Any() ? 
                _allInventoryItemDictionary.Keys.ToList() : 
                new List<InventoryItemSummary>();

            _currentInventoryItemDictionary = await _inventoryItemsService.GetInventoryItemsDictionaryAsync(
                parentEntityType: EntityType.InventorySets,
                parentId: _parameter.InventorySet.Id
                );

            _currentInventoryItemsSummary = _currentInventoryItemDictionary.Keys.Any() ? 
                _currentInventoryItemDictionary.Keys.ToList() : 
                new List<InventoryItemSummary>();

            // A separate list, so later edits to the working summary list leave this snapshot as
            // loaded.
            _initialInventoryItems = new List<InventoryItem>(_currentInventoryItemDictionary.Values);

            // Each grid gets its own ObservableCollection copy, so changes to the summary lists do
            // not show until ItemsSource is replaced, as AddItemToSet and RemoveItem do.
            AllItemsGrid.ItemsSource = new ObservableCollection<InventoryItemSummary>(_allInventoryItemsSummary);
            CurrentItemsGrid.ItemsSource = new ObservableCollection<InventoryItemSummary>(_currentInventoryItemsSummary);

            AllItemsGrid.DefaultSortColumn = nameof(InventoryItemSummary.StartChainage);
            CurrentItemsGrid.DefaultSortColumn = nameof(InventoryItemSummary.StartChainage);

            // Handlers are attached after the sources are set; they react when a grid replaces its
            // SelectedItems collection.
            AllItemsGrid.PropertyChanged += SelectAllItems;
            CurrentItemsGrid.PropertyChanged += SelectCurrentItems;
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

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Shows the system back button for the current UWP view each time this page appears.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Visible;
        }

        public override void ViewDisappeared()
        {
            // All seven services are disposed together; a command run before ViewAppearing has
            // rebuilt them would use disposed services.
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _inventorySetsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _servicesDisposed = true;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        /// <summary>
        /// Runs on any property change of AllItemsGrid but acts only when SelectedItems itself is
        /// replaced by a non-null collection: it hooks that collection's CollectionChanged and then
        /// evaluates the current selection at once.
        /// </summary>
        private void SelectAllItems(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AllItemsGrid.SelectedItems) && AllItemsGrid.SelectedItems != null)
            {
                AllItemsGrid.SelectedItems.CollectionChanged += AllItems_CollectionChanged;
                AllItemsSelectionChanged();
            }
        }

        private void AllItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            AllItemsSelectionChanged();
        }

        /// <summary>
        /// Keeps the two grid selections exclusive. Selecting in AllItemsGrid enables Add, disables
        /// Remove and clears the other grid's selection. If CurrentItems_CollectionChanged is
        /// hooked, that clear runs CurrentItemsSelectionChanged with a count of 0, which only sets
        /// CanRemoveItem to false, so the two handlers do not bounce back and forth. An empty
        /// selection only disables Add.
        /// </summary>
        private void AllItemsSelectionChanged()
        {
            if (AllItemsGrid.SelectedItems.Count > 0)
            {
                CanAddItem = true;
                CanRemoveItem = false;
                CurrentItemsGrid.SelectedItems?.Clear();
                RaisePropertyChanged(nameof(CurrentItemsGrid));
            }
            else
            {
                CanAddItem = false;
            }
            RaisePropertyChanged(nameof(CanAddItem));
            RaisePropertyChanged(nameof(CanRemoveItem));
        }

        private void SelectCurrentItems(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CurrentItemsGrid.SelectedItems) && CurrentItemsGrid.SelectedItems != null)
            {
                CurrentItemsGrid.SelectedItems.CollectionChanged += CurrentItems_CollectionChanged;
                CurrentItemsSelectionChanged();
            }
        }

        private void CurrentItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            CurrentItemsSelectionChanged();
        }

        /// <summary>
        /// Mirror of AllItemsSelectionChanged: a selection in CurrentItemsGrid enables Remove,
        /// disables Add and clears AllItemsGrid's selection.
        /// </summary>
        private void CurrentItemsSelectionChanged()
        {
            if (CurrentItemsGrid.SelectedItems.Count > 0)
            {
                CanAddItem = false;
                CanRemoveItem = true;
                AllItemsGrid.SelectedItems?.Clear();
                RaisePropertyChanged(nameof(AllItemsGrid));
            }
            else
            {
                CanRemoveItem = false;
            }
            RaisePropertyChanged(nameof(CanAddItem));
            RaisePropertyChanged(nameof(CanRemoveItem));
        }

        /// <summary>
        /// Resolves the selected summaries to full items, trying the asset dictionary first and
        /// then the set dictionary; a summary in neither makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private async Task AddItem()
        {
            var selectedInventoryItems = new List<InventoryItem>();
            foreach (InventoryItemSummary item in AllItemsGrid.SelectedItems)
            {
                if (_allInventoryItemDictionary.Keys.Contains(item))
                {
                    selectedInventoryItems.Add(_allInventoryItemDictionary[item]);
                }
                else
                {
                    selectedInventoryItems.Add(_currentInventoryItemDictionary[item]);
                }
            }

            bool okToProceed = true;
            // One selected item without an end location blocks the whole add; the user is told and
            // nothing changes.
            if (selectedInventoryItems.Any(i => i.EndLocation == null))
            {
                okToProceed = false;
                var message = new InformationMessage
                {
                    Message = Confirmations.NoEndLocationInventoryItem,
                    Callback = () => { }
                };
                _informationInteraction.Raise(message);
            }

            if (!okToProceed)
            {
                return;
            }

            // Items that already belong to a different set need confirmation, because saving moves
            // them out of that set. Cancel leaves the working list unchanged. The callback reads
            // AllItemsGrid.SelectedItems when the user answers, not when the dialog opened.
            if (selectedInventoryItems.Any(i => i.InventorySet.HasValue && 
            i.InventorySet.Value != _parameter.InventorySet.Id))
            {
                var message = new ConfirmationMessage
                {
                    Message = Confirmations.ConditionItemMoveFromExistingSet,
                    NoText = "Cancel",
                    ConfirmationCallback = async (bool ok) =>
                    {
                        if (ok)
                        {
                            await AddItemToSet();
                        }
                    },
                };

                _confirmationInteraction.Raise(message);
            }
            else
            {
                await AddItemToSet();
            }
        }

        /// <summary>
        /// Appends each selected summary to the working list unless its full item from the asset
        /// dictionary is among the set's loaded items, or the summary is already in the list.
        /// CanSave turns true only when at least one summary is appended. For example, selecting A,
        /// already in the list, and B, new, appends only B.
        /// </summary>
        private async Task AddItemToSet()
        {
            foreach (InventoryItemSummary item in AllItemsGrid.SelectedItems)
            {
                if (!_currentInventoryItemDictionary.Values.Contains(_allInventoryItemDictionary[item]) &&
                    !_currentInventoryItemsSummary.Contains(item))
                {
                    _currentInventoryItemsSummary.Add(item);
                    CanSave = true;
                }
            }

            // The grid holds a copy, so a fresh collection is needed for the added rows to appear.
            CurrentItemsGrid.ItemsSource = new ObservableCollection<InventoryItemSummary>(_currentInventoryItemsSummary);
            CurrentItemsGrid.PropertyChanged += SelectCurrentItems;

            await RaisePropertyChanged(nameof(CurrentItemsGrid));

            // Add is disabled after each add even though AllItemsGrid keeps its selection.
            CanAddItem = false;
            await RaisePropertyChanged(nameof(CanAddItem));
        }

        /// <summary>
        /// Removes the selected summaries from the working list only; the items are changed in
        /// storage by OnSave. CanSave is set for each selected summary whether or not Remove found
        /// it in the list.
        /// </summary>
        private async Task RemoveItem()
        {
            foreach (InventoryItemSummary item in CurrentItemsGrid.SelectedItems)
            {
                _currentInventoryItemsSummary.Remove(item);
                CanSave = true;
            }

            CurrentItemsGrid.ItemsSource = new ObservableCollection<InventoryItemSummary>(_currentInventoryItemsSummary);
            CurrentItemsGrid.PropertyChanged += SelectCurrentItems;

            await RaisePropertyChanged(nameof(CurrentItemsGrid));

            CanRemoveItem = false;
            await RaisePropertyChanged(nameof(CanRemoveItem));
        }

        /// <summary>
        /// Copies the id, chainage and GPS easting and northing of the two locations onto the set's
        /// start and end fields; it changes the passed instance in place and returns that same
        /// instance.
        /// </summary>
        private InventorySetExtended SetInventorySet(InventorySetExtended inventorySet, Location startLocation, Location endLocation)
        {
            inventorySet.StartLocation = startLocation.Id;
            inventorySet.StartChainage = startLocation.Chainage;
            inventorySet.StartEasting = startLocation.GpsEasting;
            inventorySet.StartNorthing = startLocation.GpsNorthing;
            inventorySet.EndLocation = endLocation.Id;
            inventorySet.EndChainage = endLocation.Chainage;
            inventorySet.EndEasting = endLocation.GpsEasting;
            inventorySet.EndNorthing = endLocation.GpsNorthing;

            return inventorySet;
        }

        /// <summary>
        /// Clears every extent field together with Geometry and Offset; OnSave uses this when the
        /// set ends up with no items.
        /// </summary>
        private InventorySetExtended SetInventorySetToEmpty(InventorySetExtended inventorySet)
        {
            inventorySet.StartLocation = null;
            inventorySet.StartChainage = null;
            inventorySet.StartEasting = null;
            inventorySet.StartNorthing = null;
            inventorySet.EndLocation = null;
            inventorySet.EndChainage = null;
            inventorySet.EndEasting = null;
            inventorySet.EndNorthing = null;
            inventorySet.Geometry = null;
            inventorySet.Offset = null;

            return inventorySet;
        }

        /// <summary>
        /// Save flow: resolve the working list to items, recompute the extent, reassign and write
        /// every item, recalculate the sets they left, detach removed items, mark the set Active,
        /// then handle the activity. Items are written before the activity choice, so they stay
        /// saved even if the user leaves the activity page.
        /// </summary>
        private async Task OnSave()
        {
            var currentInventoryItems = new List<InventoryItem>();
            foreach (var item in _currentInventoryItemsSummary)
            {
                if (_allInventoryItemDictionary.Keys.Contains(item))
                {
                    currentInventoryItems.Add(_allInventoryItemDictionary[item]);
                }
                else
                {
                    currentInventoryItems.Add(_currentInventoryItemDictionary[item]);
                }
            }

            // Start and end location ids of all items, duplicates allowed; they feed the min and
            // max chainage lookup.
            var locationIds = new List<Guid>();
            foreach (InventoryItem item in currentInventoryItems)
            {
                if (item.StartLocation != null)
                {
                    locationIds.Add((Guid)item.StartLocation);
                }
                if (item.EndLocation != null)
                {
                    locationIds.Add((Guid)item.EndLocation);
                }
            }

            if (currentInventoryItems.Any())
            {
                // The extent is recomputed only if every item has an end location; otherwise a
                // non-empty set keeps its previous locations and geometry.
                if (!currentInventoryItems.Any(item => item.EndLocation == null))
                {
                    var locations = await _locationsService.GetLocationsAsync(locationIds);
                    var minLocation = _locationsService.GetMinChainageLocation(locations);
                    var maxLocation = _locationsService.GetMaxChainageLocation(locations);

                    // The offset is built along the asset's geometry, parsed from its stored
                    // string. It runs from the lowest-chainage location to the highest, using GPS
                    // coordinates as picked points and the snapped fields as snapped points, with
                    // the inventory set buffer distance.
                    var offset = _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetParameters
                    {
                        Geometry = new Offset
                        {
                            Geometry = _conversionsService.GetGeometryFromString(_geotechnicalAsset.Geometry)
                        },
                        PickedStartPoint = new SimplePoint
                        {
                            GpsEasting = minLocation.GpsEasting,
                            GpsNorthing = minLocation.GpsNorthing
                        },
                        PickedEndPoint = new SimplePoint
                        {
                            GpsEasting = maxLocation.GpsEasting,
                            GpsNorthing = maxLocation.GpsNorthing
                        },
                        SnappedStartPoint = new SimplePoint
                        {
                            GpsEasting = minLocation.SnapEastingOS,
                            GpsNorthing = minLocation.SnapNorthingOS
                        },
                        SnappedEndPoint = new SimplePoint
                        {
                            GpsEasting = maxLocation.SnapEastingOS,
                            GpsNorthing = maxLocation.SnapNorthingOS
                        },
                        BufferDistance = Models.Constants.Offsets.INVENTORY_SET_DISTANCE,
                    }, true);

                    // The lowest and highest chainage locations become the set's start and end;
                    // the centre line is stored as Geometry and the buffer as Offset, both as
                    // strings.
                    _parameter.InventorySet = SetInventorySet(_parameter.InventorySet, minLocation, maxLocation);
                    _parameter.InventorySet.Geometry = offset.CenterOffset.Geometry.ToString();
                    _parameter.InventorySet.Offset = offset.BufferOffset.Geometry.ToString();
                }
            }

            var setIdsToRecalculate = new List<Guid>();
            // Each item is reassigned to this set and written, including items already in it. A
            // different previous set id is remembered because that set has lost an item.
            foreach (InventoryItem item in currentInventoryItems)
            {
                if (item.InventorySet != null)
                {
                    if (item.InventorySet != _parameter.InventorySet.Id)
                    {
                        setIdsToRecalculate.Add((Guid)item.InventorySet);
                    }
                }
                if (!(item.InventorySet == _parameter.InventorySet.Id))
                {
                    item.InventorySet = _parameter.InventorySet.Id;
                }
                await _inventoryItemsService.UpdateInventoryItemAsync(item, createNewParentSnapshot: false);
            }

            // Each affected set is recalculated once. For example, items from S2, S2 and S3 give
            // the list [S2, S2, S3], but only S2 and S3 are recalculated.
            foreach (var setId in setIdsToRecalculate.Distinct())
            {
                await _geometryRecalculationsService.UpdateInventorySet(setId, _geotechnicalAsset.Geometry);
            }

            if (!currentInventoryItems.Any())
            {
                _parameter.InventorySet = SetInventorySetToEmpty(_parameter.InventorySet);
            }

            // Where is deferred, so this query is evaluated again each time it is enumerated here,
            // in UpdateInventorySetAndNavigateToContents and in OpenSelectActivity's ToList. Both
            // source lists stay unchanged after this point, so each pass gives the same items.
            var itemsToRemove = _initialInventoryItems.Where(i => !currentInventoryItems.Contains(i));
            foreach (var item in itemsToRemove)
            {
                // Items dropped from the set are detached and written back with no set.
                item.InventorySet = null;
                await _inventoryItemsService.UpdateInventoryItemAsync(item, createNewParentSnapshot: false);
            }

            // Picks the InventorySetStatus picklist entry whose value is the Active name; First
            // throws if there is none. The status is only set in memory here.
            var activeStatus = _picklistsService.GetPicklists(GeotechnicalPicklistGroup.InventorySetStatus.ToString()).First(p => p.Value == Statuses.Active.ToString());
            _parameter.InventorySet.Status = activeStatus.Id;

            // With a default activity the user chooses: Yes links it and saves the set, No opens
            // activity selection. With none, activity selection opens directly.
            Activity defaultActivity = await _activitiesService.GetDefaultActivityAsync(_parameter.InventorySet.Id, EntityType.InventorySets);
            if (defaultActivity != null)
            {
                // The default activity's Type must have a value for this cast.
                Picklist defaultActivityType = await _picklistsService.GetPicklistAsync((Guid)defaultActivity.Type);
                var message = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity,
                        defaultActivity.VisibleId, defaultActivityType.Value,
                        defaultActivity.Date),
                    ConfirmationCallback = async (bool ok) =>
                    {
                        if (ok)
                        {
                            await UpdateInventorySetAndNavigateToContents(defaultActivity, currentInventoryItems, itemsToRemove, setIdsToRecalculate);
                        }
                        else
                        {
                            await OpenSelectActivity(currentInventoryItems, itemsToRemove, setIdsToRecalculate);
                        }
                    },
                };

                _confirmationInteraction.Raise(message);
            }
            else
            {
                await OpenSelectActivity(currentInventoryItems, itemsToRemove, setIdsToRecalculate);
            }
        }

        /// <summary>
        /// Links the default activity to every current item, every removed item, each other
        /// affected set once and this set. Within this class, only this method writes the set
        /// record itself, after all links are added, before it moves to the contents page.
        /// </summary>
        private async Task UpdateInventorySetAndNavigateToContents(Activity defaultActivity,
            List<InventoryItem> currentInventoryItems,
            IEnumerable<InventoryItem> itemsToRemove,
            List<Guid> setsIdsToRecalculate)
        {
            foreach (InventoryItem item in currentInventoryItems)
            {
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, item.Id, EntityType.InventoryItems, false);
            }

            foreach (InventoryItem item in itemsToRemove)
            {
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, item.Id, EntityType.InventoryItems, false);
            }

            foreach (Guid setId in setsIdsToRecalculate.Distinct())
            {
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, setId, EntityType.InventorySets, false);
            }

            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _parameter.InventorySet.Id, EntityType.InventorySets, false);
            await _inventorySetsService.UpdateInventorySetAsync(_parameter.InventorySet);

            await _navigationService.Navigate<InventorySetContentsViewModel, InventorySetContentsNavParam>(new InventorySetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                InventorySetId = _parameter.InventorySet.Id,
            });
        }

        /// <summary>
        /// Rebuilds the current items the same way OnSave does, so the comparison below works on
        /// full items rather than summaries.
        /// </summary>
        private async Task OnCancel()
        {
            var currentInventoryItems = new List<InventoryItem>();
            foreach (var item in _currentInventoryItemsSummary)
            {
                if (_allInventoryItemDictionary.Keys.Contains(item))
                {
                    currentInventoryItems.Add(_allInventoryItemDictionary[item]);
                }
                else
                {
                    currentInventoryItems.Add(_currentInventoryItemDictionary[item]);
                }
            }

            // SequenceEqual compares element by element in order, so the same items in another
            // order count as a change and bring up the prompt.
            if (_initialInventoryItems.SequenceEqual(currentInventoryItems))
            {
                await _navigationService.Close(this);
            }
            else
            {
                // Closing without saving needs confirmation; answering No keeps the page and its
                // unsaved working list.
                var message = new ConfirmationMessage
                {
                    Message = Confirmations.LoseChanges,
                    YesText = "Yes",
                    ConfirmationCallback = async (bool ok) =>
                    {
                        if (ok)
                        {
                            await _navigationService.Close(this);
                        }
                    }
                };

                _confirmationInteraction.Raise(message);
            }
        }

        /// <summary>
        /// Hands the pending work to the activity selection page in its navigation parameter: the
        /// updated set, its items, removed items made into a list, and the affected set ids as
        /// collected, repeats included.
        /// </summary>
        private async Task OpenSelectActivity(List<InventoryItem> inventoryItems, IEnumerable<InventoryItem> itemsToRemove, List<Guid> setIdsToRecalculate)
        {
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                InventorySet = _parameter.InventorySet,
                InventoryItems = inventoryItems,
                InventoryItemsToRemove = itemsToRemove.ToList(),
                SetIdsToRecalculate = setIdsToRecalculate,
                EntityType = EntityType.InventorySets,
                ActionType = ActionType.EditActivity,
            });
        }
    }
}
