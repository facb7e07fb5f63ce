/*
 * Second step of creating an inventory set: the user moves inventory items belonging to one
 * geotechnical asset from an all-items grid into a picked-items grid, then saves. Prepare stores
 * the navigation parameter. Initialize builds package-scoped services, loads the asset and a
 * summary-to-item dictionary, and fills both grids. The selection handlers keep only one grid
 * selected at a time and drive the add and remove buttons. Saving moves the picked items into the
 * new set, recalculates geometry for the sets they left and for the new set, then either applies a
 * default activity or opens activity selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Models.InventorySets.NewInventorySet;
using Cydaria.Cobalt.App.Models.Messages;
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
using Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet;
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

namespace Cydaria.Cobalt.App.ViewModels.InventorySets.NewInventorySet
{
    /// <summary>
    /// Screen model for picking the items of a new inventory set; it receives the set under
    /// construction through NewInventorySetDetailsNavParam.
    /// </summary>
    public class NewInventorySetItemsFormViewModel : MvxViewModel<NewInventorySetDetailsNavParam>
    {
        /// <summary>
        /// Ids of other sets that picked items belonged to before the save, filled by
        /// CalculateSetGeometry. The list can hold duplicates, so every consumer iterates
        /// Distinct(). It is never cleared in this class, and the list object itself is handed to
        /// SelectActivityNavParam.
        /// </summary>
        private readonly List<Guid> _setIdsToRecalculate = new List<Guid>();
        private readonly IMvxNavigationService _navigationService;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;
        /// <summary>
        /// Raised for the view to show a yes/no dialog; the message's ConfirmationCallback runs
        /// with the user's answer, so work placed in it happens after the dialog closes.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        /// <summary>
        /// Package-scoped services, created from the factories in Initialize and again in
        /// ViewAppeared, and disposed in ViewDisappeared.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private GridViewModel _pickedItemsGrid = new GridViewModel();
        private GridViewModel _allItemsGrid = new GridViewModel();
        private InventorySetsService _inventorySetsService;
        private NewInventorySetDetailsNavParam _parameter;
        private PicklistsService _picklistsService;
        private LocationsService _locationsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        /// <summary>
        /// Maps each summary row shown in the grids to its full inventory item. Grid selections are
        /// summaries, so AddItem and OnSave resolve them through this dictionary, and each
        /// looked-up summary must be a key or the indexer throws.
        /// </summary>
        private IDictionary<InventoryItemSummary, InventoryItem> _inventoryItemDictionary;
        /// <summary>
        /// Picked items in the order they were added, kept free of duplicates by AddItemToSet; the
        /// picked grid is rebuilt from this list after every change.
        /// </summary>
        private readonly List<InventoryItemSummary> _pickedInventoryItemsSummary = new List<InventoryItemSummary>();
        private GeotechnicalAsset _geotechnicalAsset;
        private bool _canAddItem;
        private bool _canRemoveItem;
        private bool _canSave;
        /// <summary>
        /// Snapshot of all the asset's item summaries, fixed after Initialize; picked items are not
        /// removed from it, so they stay visible in the all-items grid.
        /// </summary>
        private List<InventoryItemSummary> _allInventoryItemsSummary;
        public IMvxAsyncCommand AddItemCommand { get; private set; }
        public IMvxAsyncCommand RemoveItemCommand { get; private set; }
        public IMvxAsyncCommand PreviousCommand { get; private set; }
        public IMvxAsyncCommand SaveCommand { get; private set; }
        public IMvxAsyncCommand CancelCommand { get; private set; }

        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        public GridViewModel PickedItemsGrid
        {
            get => _pickedItemsGrid;
            set => SetProperty(ref _pickedItemsGrid, value);
        }

        public GridViewModel AllItemsGrid
        {
            get => _allItemsGrid;
            set => SetProperty(ref _allItemsGrid, value);
        }

        /// <summary>
        /// Bound to the add button; true only while the all-items grid has a selection.
        /// </summary>
        public bool CanAddItem
        {
            get => _canAddItem;
            set => SetProperty(ref _canAddItem, value);
        }

        /// <summary>
        /// Bound to the remove button; true only while the picked grid has a selection.
        /// </summary>
        public bool CanRemoveItem
        {
            get => _canRemoveItem;
            set => SetProperty(ref _canRemoveItem, value);
        }

        /// <summary>
        /// True once more than one item is picked, as set by AddItemToSet and RemoveItem.
        /// </summary>
        public bool CanSave
        {
            get => _canSave;
            set => SetProperty(ref _canSave, value);
        }

        /// <summary>
        /// Set once in Initialize with no change notification, so a binding reads it only after
        /// initialization.
        /// </summary>
        public string FormTitle { get; protected set; }

        public string FormSubtitle { get; protected set; }

        /// <summary>
        /// Only stores dependencies and wires commands. The services need the package id from the
        /// navigation parameter, which arrives later in Prepare, so they are built in Initialize.
        /// </summary>
        public NewInventorySetItemsFormViewModel(IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IInventorySetsServiceFactory inventorySetsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,
            IGeometriesService geometriesService,
            IConversionsService conversionsService)
        {
            _navigationService = navigationService;
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _geometriesService = geometriesService;
            _conversionsService = conversionsService;
            AddItemCommand = new MvxAsyncCommand(() => AddItem());
            RemoveItemCommand = new MvxAsyncCommand(() => RemoveItem());
            PreviousCommand = new MvxAsyncCommand(() => OnPrevious());
            SaveCommand = new MvxAsyncCommand(() => OnSave());
            CancelCommand = new MvxAsyncCommand(() => OnCancel());
        }

        /// <summary>
        /// Runs before Initialize. The parameter carries the package id, the geotechnical asset id
        /// and the InventorySet being created, which OnSave later fills in and passes on.
        /// </summary>
        public override void Prepare(NewInventorySetDetailsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        /// <summary>
        /// Loads everything the form shows. The asset must be fetched before the subtitle is built,
        /// and the dictionary must exist before any add or save can resolve a selection.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);

            _geotechnicalAsset = await _assetsService.GetAssetAsync(_parameter.GeotechnicalAssetId);

            FormTitle = $"Create new inventory set";
            // Subtitle is "GA_" followed by the asset's visible id; for example, a visible id of
            // 42 gives "GA_42".
            FormSubtitle = $"GA_{_geotechnicalAsset.VisibleId}";
            
            // Every inventory item attached to this geotechnical asset, keyed by its summary.
            _inventoryItemDictionary = await _inventoryItemsService.GetInventoryItemsDictionaryAsync(EntityType.GeotechnicalAsset, _parameter.GeotechnicalAssetId);
            // Either branch yields a fresh list, so later changes to the dictionary's key
            // collection cannot reach the grid source.
            _allInventoryItemsSummary = _inventoryItemDictionary.Keys.Any() ? _inventoryItemDictionary.Keys.ToList() : new List<InventoryItemSummary>();
            AllItemsGrid.ItemsSource = new ObservableCollection<InventoryItemSummary>(_allInventoryItemsSummary);
            // On first initialization the picked list is empty, so the picked grid starts with no
            // rows.
            PickedItemsGrid.ItemsSource = new ObservableCollection<InventoryItemSummary>(_pickedInventoryItemsSummary);

            AllItemsGrid.DefaultSortColumn = "StartChainage";
            PickedItemsGrid.DefaultSortColumn = "StartChainage";

            // The grids raise PropertyChanged when they replace their SelectedItems collection;
            // these handlers reattach to the new collection each time.
            AllItemsGrid.PropertyChanged += SelectAllItems;
            PickedItemsGrid.PropertyChanged += SelectPickedItems;
        }

        /// <summary>
        /// Hides the system back button so the user leaves this screen only through Previous,
        /// Cancel or Save. It also recreates every service, because ViewDisappeared disposes them
        /// when another screen is shown on top of this one.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            Windows.UI.Core.SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = Windows.UI.Core.AppViewBackButtonVisibility.Collapsed;

            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
        }

        /// <summary>
        /// Disposes the services created by Initialize or ViewAppeared. Any command run after this
        /// and before the next ViewAppeared would use disposed services.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _inventorySetsService.Dispose();
            _picklistsService.Dispose();
            _locationsService.Dispose();
            _geometryRecalculationsService.Dispose();

            base.ViewDisappeared();
        }

        /// <summary>
        /// Reacts only when SelectedItems itself is replaced with a non-null collection. It
        /// subscribes to that collection's changes and evaluates the current selection at once.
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
        /// Keeps the two grids' selections mutually exclusive. For example, selecting two rows here
        /// gives a count of 2, which enables Add, disables Remove and clears any picked-grid
        /// selection. If the picked collection has its handler attached, that Clear re-enters
        /// PickedItemsSelectionChanged with a count of zero, which only resets CanRemoveItem.
        /// </summary>
        private void AllItemsSelectionChanged()
        {
            if (AllItemsGrid.SelectedItems.Count > 0)
            {
                CanAddItem = true;
                CanRemoveItem = false;
                PickedItemsGrid.SelectedItems?.Clear();
                RaisePropertyChanged(nameof(PickedItemsGrid));
            }
            else
            {
                CanAddItem = false;
            }
            // Raised explicitly even though SetProperty already notifies when the value changes,
            // so the view re-reads both flags after every selection change.
            RaisePropertyChanged(nameof(CanAddItem));
            RaisePropertyChanged(nameof(CanRemoveItem));
        }

        private void SelectPickedItems(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PickedItemsGrid.SelectedItems) && PickedItemsGrid.SelectedItems != null)
            {
                PickedItemsGrid.SelectedItems.CollectionChanged += PickedItems_CollectionChanged;
                PickedItemsSelectionChanged();
            }
        }

        private void PickedItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            PickedItemsSelectionChanged();
        }

        /// <summary>
        /// Mirror of AllItemsSelectionChanged: a picked selection enables Remove, disables Add and
        /// clears the all-items grid's selection.
        /// </summary>
        private void PickedItemsSelectionChanged()
        {
            if (PickedItemsGrid.SelectedItems.Count > 0)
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
        /// Validates the selection before anything is picked. If any selected item has no end
        /// location, an information message is shown and nothing is added, even if other items are
        /// valid. If any item already belongs to a set, the user must confirm moving it, and adding
        /// happens inside the callback. For example, with three items selected and one of them
        /// already in a set, choosing Cancel adds none.
        /// </summary>
        private async Task AddItem()
        {
            var selectedItems = new List<InventoryItem>();
            foreach (InventoryItemSummary item in AllItemsGrid.SelectedItems)
            {
                selectedItems.Add(_inventoryItemDictionary[item]);
            }

            var validSelection = true;
            if (selectedItems.Any(i => i.EndLocation == null))
            {
                validSelection = false;
                var informationMessage = new InformationMessage
                {
                    Message = Confirmations.NoEndLocationInventoryItem,
                    Callback = () => { }
                };
                _informationInteraction.Raise(informationMessage);
            }

            if (!validSelection)
            {
                return;
            }

            // Only the membership flag is checked here; the item's actual move to the new set is
            // persisted later by CalculateSetGeometry during OnSave.
            if (selectedItems.Any(i => i.InventorySet != null))
            {
                var confirmationMessage = new ConfirmationMessage
                {
                    Message = Confirmations.InventoryItemMoveFromExistingSet,
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                        {
                            await AddItemToSet();
                        }
                    }
                };
                _confirmationInteraction.Raise(confirmationMessage);
            }
            else
            {
                await AddItemToSet();
            }
        }

        /// <summary>
        /// Appends the selected summaries that are not already picked. Because it may run from a
        /// dialog callback, it reads the all-items selection as it stands when the user answers.
        /// The picked grid gets a new ObservableCollection copy, so later edits to the list are not
        /// seen until the next rebuild.
        /// </summary>
        private async Task AddItemToSet()
        {
            foreach (object item in AllItemsGrid.SelectedItems)
            {
                if (!_pickedInventoryItemsSummary.Contains((InventoryItemSummary)item))
                {
                    _pickedInventoryItemsSummary.Add((InventoryItemSummary)item);
                }
            }

            PickedItemsGrid.ItemsSource = new ObservableCollection<InventoryItemSummary>(_pickedInventoryItemsSummary);
            PickedItemsGrid.PropertyChanged += SelectPickedItems;

            await RaisePropertyChanged(nameof(PickedItemsGrid));

            // More than one item is needed to save. For example, with one picked item CanSave is
            // false; adding a second makes it true.
            CanSave = _pickedInventoryItemsSummary.Count > 1;
            CanAddItem = false;
            await RaisePropertyChanged(nameof(CanSave));
            await RaisePropertyChanged(nameof(CanAddItem));
        }

        /// <summary>
        /// Removes each selected summary from the picked list, then rebuilds the grid the same way
        /// AddItemToSet does. For example, removing two of three picked items leaves one, and
        /// CanSave becomes false.
        /// </summary>
        private async Task RemoveItem()
        {
            foreach (object item in PickedItemsGrid.SelectedItems)
            {
                _pickedInventoryItemsSummary.Remove((InventoryItemSummary)item);
            }

            PickedItemsGrid.ItemsSource = new ObservableCollection<InventoryItemSummary>(_pickedInventoryItemsSummary);
            PickedItemsGrid.PropertyChanged += SelectPickedItems;

            await RaisePropertyChanged(nameof(PickedItemsGrid));

            CanSave = _pickedInventoryItemsSummary.Count > 1;
            CanRemoveItem = false;
            await RaisePropertyChanged(nameof(CanSave));
            await RaisePropertyChanged(nameof(CanRemoveItem));
        }

        /// <summary>
        /// Closes this screen without saving; the picked list lives only in this view model.
        /// </summary>
        private async Task OnPrevious()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Resolves the picked summaries to full items, then computes the set's extent and geometry
        /// before asking about an activity. That computation already persists each item's new set
        /// membership and recalculates the sets they left, whichever answer follows. The default
        /// activity for the new set's id decides the path. If one exists, the user chooses between
        /// applying it and picking another; otherwise the activity selection screen opens directly.
        /// </summary>
        private async Task OnSave()
        {
            var inventoryItems = new List<InventoryItem>();
            foreach (InventoryItemSummary item in _pickedInventoryItemsSummary)
            {
                inventoryItems.Add(_inventoryItemDictionary[item]);
            }
            
            _parameter.InventorySet = await CalculateSetGeometry(_parameter.InventorySet, inventoryItems);

            Activity defaultActivity = await _activitiesService.GetDefaultActivityAsync(_parameter.InventorySet.Id, EntityType.InventorySet);

            if (defaultActivity != null)
            {
                // The picklist entry supplies a readable name for the activity's type. It is
                // formatted into the message with the activity's visible id and date.
                var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                var confirmationMessage = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                        {
                            await CreateInventorySetAndNavigateToContents(defaultActivity, inventoryItems);
                        }
                        else
                        {
                            await OpenSelectActivity(inventoryItems);
                        }
                    }
                };
                _confirmationInteraction.Raise(confirmationMessage);
            }
            else
            {
                await OpenSelectActivity(inventoryItems);
            }
        }

        /// <summary>
        /// Links the chosen activity to every picked item and to each distinct set the items left.
        /// Only then does it store the new set and link the activity to it, so the set exists
        /// before its link is added. It finishes by opening the contents screen for the new set.
        /// </summary>
        private async Task CreateInventorySetAndNavigateToContents(Activity defaultActivity, List<InventoryItem> inventoryItems)
        {
            foreach (InventoryItem inventoryItem in inventoryItems)
            {
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, inventoryItem.Id, EntityType.InventoryItem);
            }

            foreach (Guid setId in _setIdsToRecalculate.Distinct())
            {
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, setId, EntityType.InventorySet);
            }

            await _inventorySetsService.AddInventorySetAsync(_parameter.InventorySet);
            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _parameter.InventorySet.Id, EntityType.InventorySet);
            await _navigationService.Navigate<InventorySetContentsViewModel, InventorySetContentsNavParam>(new InventorySetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                InventorySetId = _parameter.InventorySet.Id
            });
        }

        private async Task OnCancel()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Works in three stages. First it collects the start and end location ids of every item,
        /// giving up to two per item, and notes any other set each item was in. It then reassigns
        /// the item to this set and saves it. Second, it recalculates each distinct previous set
        /// against the parent asset's geometry. Third, if every item has an end location, the set
        /// spans from the lowest-chainage to the highest-chainage location. For example, items
        /// covering chainage 120–180 and 150–260 give a set from 120 to 260.
        /// </summary>
        private async Task<InventorySetExtended> CalculateSetGeometry(InventorySetExtended inventorySet, List<InventoryItem> inventoryItems)
        {
            var locationIds = new List<Guid>();
            foreach (InventoryItem item in inventoryItems)
            {
                if (item.StartLocation.HasValue)
                {
                    locationIds.Add(item.StartLocation.Value);
                }
                if (item.EndLocation.HasValue)
                {
                    locationIds.Add(item.EndLocation.Value);
                }
                // A set equal to the new one is skipped, so the new set is never queued for
                // recalculation.
                if (item.InventorySet.HasValue && item.InventorySet.Value != inventorySet.Id)
                {
                    _setIdsToRecalculate.Add(item.InventorySet.Value);
                }
                // Assigned and saved for every item, including items whose set was already this
                // one.
                item.InventorySet = inventorySet.Id;
                await _inventoryItemsService.UpdateInventoryItemAsync(item);
            }

            // Uses the set's own GeotechnicalAsset value, so the set must already carry its asset
            // id from the previous step.
            var parentAsset = await _assetsService.GetAssetAsync(inventorySet.GeotechnicalAsset.Value);
            
            foreach (Guid setId in _setIdsToRecalculate.Distinct())
            {
                await _geometryRecalculationsService.UpdateInventorySet(setId, parentAsset.Geometry);
            }
            
            // AddItem keeps items without an end location out of the picked list, so this check is
            // normally true. When it is false, the set's location and geometry fields keep their
            // previous values, but the item updates above are already saved.
            var allItemsHaveEndLocation = !inventoryItems.Any(item => item.EndLocation == null);
            
            if (allItemsHaveEndLocation)
            {
                // Fetches all collected locations in one call. The services then pick the minimum
                // and maximum by chainage, which may come from different items.
                var locations = await _locationsService.GetLocationsAsync(locationIds);
                var minChainageLocation = _locationsService.GetMinChainageLocation(locations);
                var maxChainageLocation = _locationsService.GetMaxChainageLocation(locations);
                // Builds an offset along the parent asset's geometry between the two extreme
                // points. It supplies both the raw GPS positions and the snapped positions, with
                // the buffer distance defined for inventory sets.
                var result = _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetParameters
                {
                    Geometry = new Offset
                    {
                        Geometry = _conversionsService.GetGeometryFromString(parentAsset.Geometry)
                    },
                    PickedStartPoint = new SimplePoint
                    {
                        GpsEasting = minChainageLocation.GpsEasting,
                        GpsNorthing = minChainageLocation.GpsNorthing,
                    },
                    PickedEndPoint = new SimplePoint
                    {
                        GpsEasting = maxChainageLocation.GpsEasting,
                        GpsNorthing = maxChainageLocation.GpsNorthing,
                    },
                    SnappedStartPoint = new SimplePoint
                    {
                        GpsEasting = minChainageLocation.SnapEastingOS,
                        GpsNorthing = minChainageLocation.SnapNorthingOS,
                    },
                    SnappedEndPoint = new SimplePoint
                    {
                        GpsEasting = maxChainageLocation.SnapEastingOS,
                        GpsNorthing = maxChainageLocation.SnapNorthingOS,
                    },
                    BufferDistance = Models.Constants.Offsets.INVENTORY_SET_DISTANCE
                }, true);
                inventorySet.StartLocation = minChainageLocation.Id;
                inventorySet.StartChainage = minChainageLocation.Chainage;
                inventorySet.StartEasting = minChainageLocation.GpsEasting;
                inventorySet.StartNorthing = minChainageLocation.GpsNorthing;
       
                inventorySet.EndLocation = maxChainageLocation.Id;
                inventorySet.EndChainage = maxChainageLocation.Chainage;
                inventorySet.EndEasting = maxChainageLocation.GpsEasting;
                inventorySet.EndNorthing = maxChainageLocation.GpsNorthing;

                // The center line becomes the set's geometry and the buffered shape its offset,
                // both stored as strings.
                inventorySet.Geometry = result.CenterOffset.Geometry.ToString();
                inventorySet.Offset = result.BufferOffset.Geometry.ToString();
            }
            return inventorySet;
        }
        
        /// <summary>
        /// Hands the set, the resolved items and the previous-set ids to the activity selection
        /// screen, marked as creating an inventory set. Unlike
        /// CreateInventorySetAndNavigateToContents, this method does not store the set itself.
        /// </summary>
        private async Task OpenSelectActivity(List<InventoryItem> inventoryItems)
        {
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                InventorySet = _parameter.InventorySet,
                InventoryItems = inventoryItems,
                SetIdsToRecalculate = _setIdsToRecalculate,
                EntityType = EntityType.InventorySet,
                ActionType = ActionType.Create
            });
        }
    }
}
