/*
 * Drives the step of creating a condition set for a geotechnical asset in which the user moves
 * condition items from an all-items grid into a picked grid and then saves. Prepare stores the
 * navigation parameter, and Initialize uses its package id to create package-scoped services, load
 * the asset, and load a dictionary from item summaries to full condition items that feeds both
 * grids. Selection handlers keep the two grids' selections mutually exclusive and toggle the add
 * and remove flags. Saving assigns the picked items to the new set, recalculates the sets they
 * leave, and derives the new set's extent. It then either applies the default activity after
 * confirmation or hands all state to activity selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.ConditionSets.NewConditionSet;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.ConditionSets.NewConditionSet
{
    public class NewConditionSetItemsFormViewModel : MvxViewModel<NewConditionSetDetailsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Factories are kept rather than services because each service is created for the
        /// parameter's package id in Initialize and ViewAppeared, and disposed in ViewDisappeared.
        /// </summary>
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;
        /// <summary>
        /// Package-scoped services; unset until Initialize runs, then recreated on each
        /// ViewAppeared.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private ConditionItemsService _conditionItemsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionSetsService _conditionSetsService;
        private PicklistsService _picklistsService;
        private LocationsService _locationsService;
        private GeometryRecalculationsService _geometryRecalculationsService;

        /// <summary>
        /// Ids of existing sets that lose items to the new set, filled by CalculateSetGeometry; it
        /// can hold duplicates, so readers call Distinct, and the same list instance is passed on
        /// to SelectActivityNavParam.
        /// </summary>
        private readonly List<Guid> _setIdsToRecalculate = new List<Guid>();
        /// <summary>
        /// Raised towards the view, which shows the message and invokes its callback with the
        /// user's answer.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        /// <summary>
        /// Set in Prepare; its ConditionSet is replaced by the geometry-filled set during save.
        /// </summary>
        private NewConditionSetDetailsNavParam _parameter;
        /// <summary>
        /// Maps the summaries shown in the grids to full items; AddItem and OnSave index it with
        /// grid summaries, so a summary that is not a key throws KeyNotFoundException.
        /// </summary>
        private IDictionary<ConditionItemSummary, ConditionItem> _conditionItemDictionary;
        private SDK.Models.Geotechnical.Assets.GeotechnicalAsset _geotechnicalAsset;
        private bool _canAddItem;
        private bool _canRemoveItem;
        private bool _canSave;
        private GridViewModel _pickedItemsGrid = new GridViewModel();
        private GridViewModel _allItemsGrid = new GridViewModel();
        /// <summary>
        /// Copy of the dictionary keys; the all-items grid is built from it once and never changes.
        /// </summary>
        private List<ConditionItemSummary> _allConditionItemsSummary;
        /// <summary>
        /// Authoritative list of picked summaries; the picked grid only ever receives fresh
        /// ObservableCollection copies of it.
        /// </summary>
        private readonly List<ConditionItemSummary> _pickedConditionItemsSummary = new List<ConditionItemSummary>();

        public NewConditionSetItemsFormViewModel(
            IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,
            IGeometriesService geometriesService,
            IConversionsService conversionsService)

        {
            _navigationService = navigationService;
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _geometriesService = geometriesService;
            _conversionsService = conversionsService;

            // Each command wraps a private async handler; their enabled state is exposed
            // separately through CanAddItem, CanRemoveItem and CanSave.
            AddItemCommand = new MvxAsyncCommand(AddItem);
            RemoveItemCommand = new MvxAsyncCommand(RemoveItem);
            PreviousCommand = new MvxAsyncCommand(OnPrevious);
            SaveCommand = new MvxAsyncCommand(OnSave);
            CancelCommand = new MvxAsyncCommand(OnCancel);
        }

        public IMvxAsyncCommand AddItemCommand { get; private set; }
        public IMvxAsyncCommand RemoveItemCommand { get; private set; }
        public IMvxAsyncCommand PreviousCommand { get; private set; }
        public IMvxAsyncCommand SaveCommand { get; private set; }
        public IMvxAsyncCommand CancelCommand { get; private set; }

        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction =>
        _confirmationInteraction;

        public IMvxInteraction<InformationMessage> InformationInteraction =>
        _informationInteraction;

        public GridViewModel PickedItemsGrid
        {
            get => _pickedItemsGrid;
            set
            {
                SetProperty(ref _pickedItemsGrid, value);
            }
        }

        public GridViewModel AllItemsGrid
        {
            get => _allItemsGrid;
            set
            {
                SetProperty(ref _allItemsGrid, value);
            }
        }

        /// <summary>
        /// Bound flags for the add and remove actions; the selection handlers set at most one of
        /// them true at a time.
        /// </summary>
        public bool CanAddItem
        {
            get => _canAddItem;
            set
            {
                SetProperty(ref _canAddItem, value);
            }
        }

        public bool CanRemoveItem
        {
            get => _canRemoveItem;
            set
            {
                SetProperty(ref _canRemoveItem, value);
            }
        }

        public bool CanSave
        {
            get => _canSave;
            set
            {
                SetProperty(ref _canSave, value);
            }
        }

        /// <summary>
        /// Set once in Initialize without change notification, so the view must read it after
        /// initialization.
        /// </summary>
        public string FormTitle { get; protected set; }

        public string FormSubtitle { get; protected set; }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, which is why Initialize can rely on
        /// _parameter.
        /// </summary>
        public override void Prepare(NewConditionSetDetailsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Services are created here so that Initialize can load data before the view appears.
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);

            // Loaded only for the subtitle; CalculateSetGeometry fetches the asset again to get
            // its geometry.
            _geotechnicalAsset = await _assetsService.GetAssetAsync(_parameter.GeotechnicalAssetId);

            FormTitle = "Create new condition set";
            FormSubtitle = $"GA_{_geotechnicalAsset.VisibleId}";

            // Condition items are looked up by entity type and asset id, so only items belonging
            // to this asset are offered.
            _conditionItemDictionary = await _conditionItemsService.GetConditionItemsDictionaryAsync(EntityType.GeotechnicalAsset, _parameter.GeotechnicalAssetId);
            // An empty dictionary yields a new empty list; otherwise ToList copies the keys.
            _allConditionItemsSummary = _conditionItemDictionary.Keys.Any() ? _conditionItemDictionary.Keys.ToList() : new List<ConditionItemSummary>();

            // Both grids receive copies, so later edits to the backing lists reach the grid only
            // when ItemsSource is replaced.
            AllItemsGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ConditionItemSummary>(_allConditionItemsSummary);
            PickedItemsGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ConditionItemSummary>(_pickedConditionItemsSummary);

            AllItemsGrid.DefaultSortColumn = "StartChainage";
            PickedItemsGrid.DefaultSortColumn = "StartChainage";

            // The grids' PropertyChanged is watched rather than SelectedItems itself, because
            // SelectedItems can be null or replaced; each handler attaches to whichever collection
            // is current.
            AllItemsGrid.PropertyChanged += SelectAllItems;
            PickedItemsGrid.PropertyChanged += SelectPickedItems;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system back button, leaving Previous and Cancel as the ways out of this
            // form.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = Windows.UI.Core.AppViewBackButtonVisibility.Collapsed;

            // Recreated because ViewDisappeared disposes them; on the first appearance this
            // replaces the instances made in Initialize.
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
        }

        public override void ViewDisappeared()
        {
            // Disposes the package-scoped services; any command that runs after this and before
            // the next ViewAppeared would use disposed services.
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _conditionItemsService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionSetsService.Dispose();
            _picklistsService.Dispose();
            _locationsService.Dispose();
            _geometryRecalculationsService.Dispose();

            base.ViewDisappeared();
        }

        /// <summary>
        /// Reacts only when the grid announces a new SelectedItems collection, then hooks its
        /// CollectionChanged so later selection edits are also seen.
        /// </summary>
        private void SelectAllItems(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GridViewModel.SelectedItems) && AllItemsGrid.SelectedItems != null)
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
        /// A selection in the all-items grid enables Add, disables Remove and clears the picked
        /// grid's selection. Example: selecting two items gives Count 2, so CanAddItem is true and
        /// any picked selection is emptied.
        /// </summary>
        private void AllItemsSelectionChanged()
        {
            if (AllItemsGrid.SelectedItems.Count > 0)
            {
                CanAddItem = true;
                CanRemoveItem = false;
                // The null-conditional is needed because the picked grid may not yet have a
                // SelectedItems collection.
                PickedItemsGrid.SelectedItems?.Clear();
                RaisePropertyChanged(() => PickedItemsGrid);
            }
            else
            {
                CanAddItem = false;
            }

            // SetProperty notifies only when a value changes; these raises notify the view
            // regardless.
            RaisePropertyChanged(() => CanAddItem);
            RaisePropertyChanged(() => CanRemoveItem);
        }

        /// <summary>
        /// Mirror of SelectAllItems for the picked grid.
        /// </summary>
        private void SelectPickedItems(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GridViewModel.SelectedItems) && PickedItemsGrid.SelectedItems != null)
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
        /// clears the all-items selection.
        /// </summary>
        private void PickedItemsSelectionChanged()
        {
            if (PickedItemsGrid.SelectedItems.Count > 0)
            {
                CanAddItem = false;
                CanRemoveItem = true;
                AllItemsGrid.SelectedItems?.Clear();
                RaisePropertyChanged(() => AllItemsGrid);
            }
            else
            {
                CanRemoveItem = false;
            }

            RaisePropertyChanged(() => CanAddItem);
            RaisePropertyChanged(() => CanRemoveItem);
        }

        /// <summary>
        /// Resolves the selected summaries to full items, validates them, and asks for confirmation
        /// when any already belong to a set; the actual add happens in AddItemToSet.
        /// </summary>
        private async Task AddItem()
        {
            var conditionItems = new List<ConditionItem>();

            foreach (ConditionItemSummary i in AllItemsGrid.SelectedItems)
            {
                conditionItems.Add(_conditionItemDictionary[i]);
            }

            // AreConditionItemsValid raises its own information messages, so returning here just
            // leaves the picked list unchanged.
            if (!await AreConditionItemsValid(conditionItems))
            {
                return;
            }

            // Items already in a set would be moved out of it, so the add runs inside the
            // confirmation callback and only if the user agrees.
            if (conditionItems.Any(i => i.ConditionSet.HasValue))
            {
                var confirmationMessage = new ConfirmationMessage
                {
                    Message = Confirmations.ConditionItemMoveFromExistingSet,
                    ConfirmationCallback = async (bool ok) =>
                    {
                        if (ok)
                        {
                            await AddItemToSet();
                        }
                        return;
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
        /// Reads AllItemsGrid.SelectedItems when it runs, so after a confirmation it uses the
        /// selection current at that moment.
        /// </summary>
        private async Task AddItemToSet()
        {
            foreach (var i in AllItemsGrid.SelectedItems)
            {
                // Contains prevents duplicates; adding an already picked summary again leaves the
                // list unchanged.
                if (!_pickedConditionItemsSummary.Contains((ConditionItemSummary)i))
                {
                    _pickedConditionItemsSummary.Add((ConditionItemSummary)i);
                }
            }

            // A new collection is assigned so that the grid picks up the changed list.
            PickedItemsGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ConditionItemSummary>(_pickedConditionItemsSummary);
            PickedItemsGrid.PropertyChanged += SelectPickedItems;

            await RaisePropertyChanged(() => PickedItemsGrid);

            // Save is enabled once at least one item is picked; Add is disabled because the
            // selection has been consumed.
            CanSave = _pickedConditionItemsSummary.Count > 0;
            CanAddItem = false;
            await RaisePropertyChanged(() => CanSave);
            await RaisePropertyChanged(() => CanAddItem);
        }

        /// <summary>
        /// Removes the selected summaries from the picked list only; the all-items grid still lists
        /// every item, so removed items can be added again.
        /// </summary>
        private async Task RemoveItem()
        {
            foreach (var i in PickedItemsGrid.SelectedItems)
            {
                // List.Remove drops the first equal entry and does nothing if the summary is
                // absent.
                _pickedConditionItemsSummary.Remove((ConditionItemSummary)i);
            }

            PickedItemsGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ConditionItemSummary>(_pickedConditionItemsSummary);
            PickedItemsGrid.PropertyChanged += SelectPickedItems;

            await RaisePropertyChanged(() => PickedItemsGrid);

            // Removing the last picked item disables Save again.
            CanSave = _pickedConditionItemsSummary.Count > 0;
            CanRemoveItem = false;
            await RaisePropertyChanged(() => CanSave);
            await RaisePropertyChanged(() => CanRemoveItem);
        }

        private async Task OnPrevious()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Assigns the picked items to the set and computes its geometry, then chooses how to
        /// attach an activity: the default activity after confirmation, or the activity selection
        /// view.
        /// </summary>
        private async Task OnSave()
        {
            var conditionItems = new List<ConditionItem>();

            foreach (var i in _pickedConditionItemsSummary)
            {
                conditionItems.Add(_conditionItemDictionary[i]);
            }

            // This persists each item's new set id and recalculates the sets they left before any
            // activity is chosen.
            _parameter.ConditionSet = await CalculateSetGeometry(_parameter.ConditionSet, conditionItems);

            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_parameter.ConditionSet.Id, EntityType.ConditionSet);

            if (defaultActivity != null)
            {
                // Fetches the picklist entry for the activity type so the message can show its
                // value; Type.Value throws if the activity has no type.
                var activityType = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);

                // The message is formatted with the activity's visible id, type value and date, in
                // that argument order.
                var confirmationMessage = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, activityType.Value, defaultActivity.Date),
                    ConfirmationCallback = async (bool ok) =>
                    {
                        // Accepting applies the default activity directly; declining falls back to
                        // choosing an activity manually.
                        if (ok)
                        {
                            await CreateConditionSetAndNavigateToContents(defaultActivity, conditionItems);
                        }
                        else
                        {
                            await OpenSelectActivity(conditionItems);
                        }
                    }
                };

                _confirmationInteraction.Raise(confirmationMessage);
            }
            else
            {
                await OpenSelectActivity(conditionItems);
            }
        }

        /// <summary>
        /// Links the default activity to each picked item and to each set they left, stores the new
        /// set, links the activity to it, and then opens the new set's contents.
        /// </summary>
        private async Task CreateConditionSetAndNavigateToContents(SDK.Models.Geotechnical.Activities.Activity defaultActivity, List<ConditionItem> conditionItems)
        {
            foreach (var i in conditionItems)
            {
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, i.Id, EntityType.ConditionItem, false);
            }

            // Distinct ensures each affected set is linked once even if several moved items came
            // from it.
            foreach (var i in _setIdsToRecalculate.Distinct())
            {
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, i, EntityType.ConditionSet, false);
            }

            // The set is added before being linked to the activity, and navigation uses its id, so
            // this order is required.
            await _conditionSetsService.AddConditionSetAsync(_parameter.ConditionSet);
            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _parameter.ConditionSet.Id, EntityType.ConditionSet, false);

            await _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionSetId = _parameter.ConditionSet.Id
            });
        }

        private async Task OnCancel()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Example: item A (start L1, end L2, set S1) and item B (start L3, end L4, no set) give
        /// locationIds [L1, L2, L3, L4] and recalculation list [S1]. Both items are saved with the
        /// new set id, S1 is recalculated, and the set's extent runs from the lowest to the highest
        /// chainage among L1 to L4.
        /// </summary>
        private async Task<Models.ConditionSets.ConditionSetExtended> CalculateSetGeometry(Models.ConditionSets.ConditionSetExtended conditionSet, List<ConditionItem> conditionItems)
        {
            var locationIds = new List<Guid>();

            foreach (var conditionItem in conditionItems)
            {
                if (conditionItem.StartLocation.HasValue)
                {
                    locationIds.Add(conditionItem.StartLocation.Value);
                }

                if (conditionItem.EndLocation.HasValue)
                {
                    locationIds.Add(conditionItem.EndLocation.Value);
                }

                // The new set's own id is excluded so it is not recalculated as though items had
                // left it.
                if (conditionItem.ConditionSet.HasValue && conditionItem.ConditionSet.Value != conditionSet.Id)
                {
                    _setIdsToRecalculate.Add(conditionItem.ConditionSet.Value);
                }

                // Each item is reassigned and saved one at a time, before the new set itself has
                // been added.
                conditionItem.ConditionSet = conditionSet.Id;
                await _conditionItemsService.UpdateConditionItemAsync(conditionItem, false);
            }

            // The asset is read again here to supply the parent geometry for recalculation and
            // offset creation.
            var parentAsset = await _assetsService.GetAssetAsync(_parameter.GeotechnicalAssetId);

            // Distinct means a set that lost several items is recalculated once.
            foreach (var conditionSetId in _setIdsToRecalculate.Distinct())
            {
                await _geometryRecalculationsService.UpdateConditionSet(conditionSetId, parentAsset.Geometry);
            }

            // Extent and geometry are derived only when every item has an end location; otherwise
            // the set's location and geometry fields stay as passed in. AddItem's validation
            // normally ensures this holds.
            if (!conditionItems.Any(item => !item.EndLocation.HasValue))
            {
                // Min and max chainage are taken over all start and end locations together, so
                // they give the outer ends of the combined range.
                var locations = await _locationsService.GetLocationsAsync(locationIds);
                var minChainageLocation = _locationsService.GetMinChainageLocation(locations);
                var maxChainageLocation = _locationsService.GetMaxChainageLocation(locations);

                // Builds the centre line and buffer along the parent asset's geometry between the
                // two extreme locations, from both their GPS and snapped coordinates, using the
                // condition-set buffer distance.
                var result = _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetParameters
                {
                    Geometry = new Offset
                    {
                        Geometry = _conversionsService.GetGeometryFromString(parentAsset.Geometry)
                    },
                    PickedStartPoint = new SimplePoint { GpsEasting = minChainageLocation.GpsEasting, GpsNorthing = minChainageLocation.GpsNorthing },
                    PickedEndPoint = new SimplePoint { GpsEasting = maxChainageLocation.GpsEasting, GpsNorthing = maxChainageLocation.GpsNorthing },
                    SnappedStartPoint = new SimplePoint { GpsEasting = minChainageLocation.SnapEastingOS, GpsNorthing = minChainageLocation.SnapNorthingOS },
                    SnappedEndPoint = new SimplePoint { GpsEasting = maxChainageLocation.SnapEastingOS, GpsNorthing = maxChainageLocation.SnapNorthingOS },
                    BufferDistance = Models.Constants.Offsets.CONDITION_SET_DISTANCE
                }, true);

                // The start fields come from the lowest-chainage location and the end fields from
                // the highest.
                conditionSet.StartLocation = minChainageLocation.Id;
                conditionSet.StartChainage = minChainageLocation.Chainage;
                conditionSet.StartEasting = minChainageLocation.GpsEasting;
                conditionSet.StartNorthing = minChainageLocation.GpsNorthing;

                conditionSet.EndLocation = maxChainageLocation.Id;
                conditionSet.EndChainage = maxChainageLocation.Chainage;
                conditionSet.EndEasting = maxChainageLocation.GpsEasting;
                conditionSet.EndNorthing = maxChainageLocation.GpsNorthing;

                // Both geometries are stored on the set as strings.
                conditionSet.Geometry = result.CenterOffset.Geometry.ToString();
                conditionSet.Offset = result.BufferOffset.Geometry.ToString();
            }

            return conditionSet;
        }

        /// <summary>
        /// Hands the set, its items and the recalculation list to SelectActivityViewModel so it can
        /// finish creating the set once the user picks an activity.
        /// </summary>
        private async Task OpenSelectActivity(List<ConditionItem> conditionItems)
        {
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionSet = _parameter.ConditionSet,
                ConditionItems = conditionItems,
                SetIdsToRecalculate = _setIdsToRecalculate,
                EntityType = EntityType.ConditionSet,
                ActionType = ActionType.New
            });
        }

        /// <summary>
        /// Checks that every item's parent inventory item, when present, has an end location, and
        /// that every item has one itself. It does not stop at the first failure: two items whose
        /// parents lack an end location plus one item without its own end location raise three
        /// messages and return false.
        /// </summary>
        private async Task<bool> AreConditionItemsValid(List<ConditionItem> conditionItems)
        {
            var allConditionItemsValid = true;

            foreach (var i in conditionItems)
            {
                if (i.InventoryItem != null)
                {
                    // One service call is made for each item that has a parent inventory item.
                    var inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(i.InventoryItem.Value);

                    if (!inventoryItem.EndLocation.HasValue)
                    {
                        allConditionItemsValid = false;
                        var information = new InformationMessage
                        {
                            Message = Confirmations.NoEndLocationParentInventoryItem,
                            Callback = () => { return; }
                        };

                        _informationInteraction.Raise(information);
                    }
                }
            }

            // A single message covers all items without an end location, however many there are.
            if (conditionItems.Any(i => !i.EndLocation.HasValue))
            {
                allConditionItemsValid = false;
                var information = new InformationMessage
                {
                    Message = Confirmations.NoEndLocationConditionItem,
                    Callback = () => { return; }
                };

                _informationInteraction.Raise(information);
            }

            return allConditionItemsValid;
        }
    }
}
