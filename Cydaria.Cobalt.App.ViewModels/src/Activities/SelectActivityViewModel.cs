/*
 * Lets the user pick one of a package's activities, then carries out the save that the calling
 * page held back until an activity was known. Prepare stores the navigation parameter. Initialize
 * builds services scoped to that package and fills a single-selection grid from the activity
 * dictionary. Select maps the chosen row back to its Activity and dispatches on the parameter's
 * EntityType and ActionType pair. Each branch writes entities through the services, links them to
 * the activity, and then closes this page or opens a contents page. The services are disposed
 * whenever the view disappears and rebuilt when it appears again, so they are live only while the
 * page is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingLocation;
using Cydaria.Cobalt.App.ViewModels.Locations.NewLocation;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NetTopologySuite.Geometries;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Activities
{
    /// <summary>
    /// Lists the package's activities for the user to pick one when no default activity was
    /// applied. On a pick it saves what the caller handed over against that activity, the way
    /// the caller's own default-activity path does, and goes where that path goes. Nothing is
    /// saved without a pick; Cancel only closes.
    /// EntityType / ActionType pairs sent by the callers:
    /// GeotechnicalAsset / Create (NewGeotechincalAssetDetails);
    /// SlopeGeometry / Created, Checked (SlopeGeometryDetails submit, confirm);
    /// InventoryItem / AddNew (NewInventoryItemCustomDetails);
    /// InventoryItem / UpdateInventoryItem, Confirm (InventoryItemDetails submit, confirm);
    /// InventoryItem / Edit (EditInventoryItemLocations);
    /// ConditionItem / AddOrShow (NewConditionItemCustomDetails);
    /// ConditionItem / FormSubmit, Confirm (ConditionItemDetails submit, confirm);
    /// ConditionItem / Edit (EditConditionItemLocations);
    /// InventorySet / Edit, ConfirmationChecked (InventorySetDetails submit, confirm);
    /// InventorySet / Create (NewInventorySetItemsForm);
    /// InventorySets / EditActivity (InventorySetEditSetComposition);
    /// ConditionSet / SaveAndExit, Confirm (ConditionSetDetails submit, confirm);
    /// ConditionSet / New (NewConditionSetItemsForm), and Defect / Add (NewConditionSetDetailsForm),
    /// which is the same pair (Defect = ConditionSet, Add = New) and creates a set the same way;
    /// ConditionSet / ConditionSetEditSetComposition (ConditionSetEditSetComposition).
    /// NewActivityCustomDetails forwards one of these pairs unchanged.
    /// Sent by the map steps: SlopeGeometry / CreateLocation (NewSlopeGeometry);
    /// InventoryItem or ConditionItem / CreateLocation (NewLocation, its end location);
    /// GeotechnicalAsset, SlopeGeometry, InventoryItem or ConditionItem / EditLocation (EditLocation);
    /// GeotechnicalAsset / EditLocations (EditGeotechnicalAssetLocations). All but the first save
    /// through the caller's own internal Save.
    /// </summary>
    public class SelectActivityViewModel : MvxViewModel<SelectActivityNavParam>
    {
        /// <summary>
        /// The factories are kept for the page's lifetime so the package-scoped services can be
        /// rebuilt after ViewDisappeared disposes them; every Create call takes the package Id from
        /// the stored parameter.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        private readonly IConversionsService _conversionsService;

        /// <summary>
        /// These are the live service instances for the current package. CreateServices replaces
        /// all of them together, and ViewDisappeared disposes all of them together.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private InventorySetsService _inventorySetsService;
        private ConditionSetsService _conditionSetsService;
        private LocationsService _locationsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        /// <summary>
        /// Set to true by ViewDisappeared and back to false by CreateServices; ViewAppearing reads
        /// it to decide whether the services must be rebuilt.
        /// </summary>
        private bool _servicesDisposed;

        /// <summary>
        /// Holds everything the caller handed over: the package Id, the EntityType/ActionType pair
        /// that chooses the Select branch, and the entities, locations and flags that branch saves.
        /// </summary>
        private SelectActivityNavParam _parameter;
        /// <summary>
        /// Maps each grid row back to its full Activity. The grid rows are this dictionary's own
        /// key objects, so Select's indexer lookup finds the picked row.
        /// </summary>
        private IDictionary<ActivitySummary, Activity> _activityDictionary;
        /// <summary>
        /// Single selection means Select acts on at most one activity. The grid object exists from
        /// construction, but it has no rows until Initialize sets ItemsSource.
        /// </summary>
        private GridViewModel _activitiesGrid = new GridViewModel { SelectionMode = SelectionMode.Single };

        public IMvxAsyncCommand SelectCommand { get; private set; }

        public IMvxAsyncCommand CancelCommand { get; private set; }

        public GridViewModel ActivitiesGrid
        {
            get => _activitiesGrid;
            set => SetProperty(ref _activitiesGrid, value);
        }

        public SelectActivityViewModel(IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IInventorySetsServiceFactory inventorySetsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,
            IConversionsService conversionsService)
        {
            _navigationService = navigationService;
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _conversionsService = conversionsService;
            // Select returns without doing anything when no row is picked, so the command can run
            // safely before the user makes a selection.
            SelectCommand = new MvxAsyncCommand(() => Select());
            CancelCommand = new MvxAsyncCommand(() => Cancel());
        }

        public override void Prepare(SelectActivityNavParam parameter)
        {
            base.Prepare();
            // Prepare runs before Initialize, so storing the parameter here lets CreateServices
            // read PackageId from it.
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The services must exist before the activity query below, and CreateServices depends
            // on the parameter stored in Prepare.
            CreateServices();

            // Listed as ActivitiesViewModel lists them: every activity of the package, newest
            // first, sorted by ID by default.
            _activityDictionary = await _activitiesService.GetActivitiesDictionaryAsync();
            // The keys are copied into a new list and collection, so later changes to the
            // dictionary do not reach the grid; the row objects are still the same key instances
            // Select looks up.
            ActivitiesGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ActivitySummary>(_activityDictionary.Keys.ToList());
            ActivitiesGrid.DefaultSortColumn = "ID";
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // On the first appearance after Initialize the flag is false, so the services built
            // there are kept rather than created a second time.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system back button of the current view while this page is shown.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            // Disposal also runs when a Select branch navigates forward to a contents page; on
            // returning, ViewAppearing rebuilds the services before any command can use them.
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _slopeGeometriesService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _inventorySetsService.Dispose();
            _conditionSetsService.Dispose();
            _locationsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Every service is bound to the same package Id. _parameter is dereferenced here, so
            // Prepare must have run before this is called.
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        public async Task Cancel()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Applies the activity selected in the grid. Each branch repeats the caller's
        /// default-activity path (named in the class summary) with the picked activity.
        /// </summary>
        public async Task Select()
        {
            // SelectedItems may be null when nothing has been picked. The null-conditional and
            // FirstOrDefault both produce a null summary in that case, and the method then returns
            // with nothing saved and no navigation.
            var summary = ActivitiesGrid.SelectedItems?.Cast<ActivitySummary>().FirstOrDefault();
            if (summary == null)
            {
                return;
            }
            // The summary is one of the dictionary's keys, so the indexer finds it; this
            // activity's Id is the one every link below uses.
            var activity = _activityDictionary[summary];
            // The branches are tested in order and the first match wins; a pair that matches no
            // branch leaves the page open with nothing saved. The CreateLocation and EditLocation
            // branches test only the action, after the SlopeGeometry/CreateLocation case has
            // already been taken.
            var entityType = _parameter.EntityType;
            var actionType = _parameter.ActionType;

            if (entityType == EntityType.GeotechnicalAsset && actionType == ActionType.Create)
            {
                // Both locations and the start slope geometry are added before the asset. Then the
                // asset and that slope geometry are linked, and the asset's Id opens its contents
                // page.
                await _locationsService.AddLocationAsync(_parameter.StartLocation);
                await _locationsService.AddLocationAsync(_parameter.EndLocation);
                await _slopeGeometriesService.AddSlopeGeometryAsync(_parameter.StartSlopeGeometry);
                await _assetsService.AddAssetAsync(_parameter.GeotechnicalAsset);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.GeotechnicalAsset.Id, EntityType.GeotechnicalAsset);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.StartSlopeGeometry.Id, EntityType.SlopeGeometry);
                await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id
                });
            }
            else if (entityType == EntityType.SlopeGeometry && actionType == ActionType.Created)
            {
                await _slopeGeometriesService.UpdateSlopeGeometryAsync(_parameter.SlopeGeometry);
                // The fourth argument is the one named useActivityDate in the InventorySet
                // confirmation branch. The confirm-style branches pass true and the save-style
                // branches pass false or omit it.
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.SlopeGeometry.Id, EntityType.SlopeGeometry, false);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.SlopeGeometry && actionType == ActionType.Checked)
            {
                // A confirmation writes no entity; it only adds the link with the flag set to
                // true.
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.SlopeGeometry.Id, EntityType.SlopeGeometry, true);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.InventoryItem && actionType == ActionType.AddNew)
            {
                // New slope geometries are added first, each with its own location, and then the
                // item's own locations. EndLocation is added when CreateEnd is set.
                await AddSlopeGeometriesAsync(activity);
                if (_parameter.CreateEnd)
                {
                    await _locationsService.AddLocationAsync(_parameter.EndLocation);
                }
                await _locationsService.AddLocationAsync(_parameter.StartLocation);
                // When a mid location is present, it is added and then followed by the end
                // location.
                if (_parameter.MidLocation != null)
                {
                    await _locationsService.AddLocationAsync(_parameter.MidLocation);
                    await _locationsService.AddLocationAsync(_parameter.EndLocation);
                }
                // TypedInventoryItem returns the subtype record that shares the item's Id, so the
                // type-specific fields are written. The link and the contents page use the base
                // item's Id, which is the same value.
                await _inventoryItemsService.AddInventoryItemAsync(TypedInventoryItem());
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.InventoryItem.Id, EntityType.InventoryItem);
                await OpenInventoryItemContentsView();
            }
            else if (entityType == EntityType.InventoryItem && actionType == ActionType.UpdateInventoryItem)
            {
                // Here the link is added before the update, which is the reverse of the
                // InventorySet Edit order. The base Id is used in both calls.
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.InventoryItem.Id, EntityType.InventoryItem, false);
                await _inventoryItemsService.UpdateInventoryItemAsync(TypedInventoryItem(), true);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.InventoryItem && actionType == ActionType.Confirm)
            {
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.InventoryItem.Id, EntityType.InventoryItem, true);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.InventoryItem && actionType == ActionType.Edit)
            {
                // The edit path links the item, rewrites its locations, recalculates and links its
                // set, its condition items and their sets, then saves the base item rather than
                // the typed record and opens its contents page.
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.InventoryItem.Id, EntityType.InventoryItem);
                await UpdateLocationsAsync();
                await UpdateInventoryItemDependentsAsync(activity, _parameter.InventoryItem);
                await _inventoryItemsService.UpdateInventoryItemAsync(_parameter.InventoryItem, true);
                await OpenInventoryItemContentsView();
            }
            else if (entityType == EntityType.ConditionItem && actionType == ActionType.AddOrShow)
            {
                // Cases for the locations: with IsLocatedByMidPoint true and ParentHasEndLocation
                // false, only the mid location is added; with both true, the mid, end and start
                // locations are added; with IsLocatedByMidPoint false, the start location is
                // added. CreateEnd adds EndLocation on top of any of these.
                await AddSlopeGeometriesAsync(activity);
                if (_parameter.IsLocatedByMidPoint)
                {
                    await _locationsService.AddLocationAsync(_parameter.MidLocation);
                    if (_parameter.ParentHasEndLocation)
                    {
                        await _locationsService.AddLocationAsync(_parameter.EndLocation);
                    }
                }
                if (!_parameter.IsLocatedByMidPoint || _parameter.ParentHasEndLocation)
                {
                    await _locationsService.AddLocationAsync(_parameter.StartLocation);
                }
                if (_parameter.CreateEnd)
                {
                    await _locationsService.AddLocationAsync(_parameter.EndLocation);
                }
                // The typed record is added, so its subtype fields are saved together with the
                // base condition-item fields.
                await _conditionItemsService.AddConditionItemAsync(TypedConditionItem());
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.ConditionItem.Id, EntityType.ConditionItem, false);
                await OpenConditionItemContentsView();
            }
            else if (entityType == EntityType.ConditionItem && actionType == ActionType.FormSubmit)
            {
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.ConditionItem.Id, EntityType.ConditionItem, false);
                await _conditionItemsService.UpdateConditionItemAsync(TypedConditionItem(), true);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.ConditionItem && actionType == ActionType.Confirm)
            {
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.ConditionItem.Id, EntityType.ConditionItem, true);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.ConditionItem && actionType == ActionType.Edit)
            {
                // The link comes first, then the start, end and mid locations are rewritten
                // through UpdateLocationsAsync.
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.ConditionItem.Id, EntityType.ConditionItem, false);
                await UpdateLocationsAsync();
                // The set is recalculated against the asset geometry only when the item belongs to
                // a set, and _parameter.GeotechnicalAsset is dereferenced in that case.
                if (_parameter.ConditionItem.ConditionSet.HasValue)
                {
                    await _geometryRecalculationsService.UpdateConditionSet(_parameter.ConditionItem.ConditionSet.Value, _parameter.GeotechnicalAsset.Geometry);
                    await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.ConditionItem.ConditionSet.Value, EntityType.ConditionSet, false);
                }
                // The base condition item is saved, not a typed record as in the FormSubmit
                // branch.
                await _conditionItemsService.UpdateConditionItemAsync(_parameter.ConditionItem, true);
                await OpenConditionItemContentsView();
            }
            else if (entityType == EntityType.InventorySet && actionType == ActionType.Edit)
            {
                // The set is saved before the link is added, and then the page closes.
                await _inventorySetsService.UpdateInventorySetAsync(_parameter.InventorySet);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.InventorySet.Id, EntityType.InventorySet);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.InventorySet && actionType == ActionType.ConfirmationChecked)
            {
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.InventorySet.Id, EntityType.InventorySet, useActivityDate: true);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.InventorySet && actionType == ActionType.Create)
            {
                // The member items and each set Id in SetIdsToRecalculate are linked before the
                // new set itself is added and linked.
                await LinkSetCompositionAsync(activity, _parameter.InventoryItems.Select(i => i.Id), EntityType.InventoryItem, EntityType.InventorySet);
                await _inventorySetsService.AddInventorySetAsync(_parameter.InventorySet);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.InventorySet.Id, EntityType.InventorySet);
                await OpenInventorySetContentsView();
            }
            else if (entityType == EntityType.InventorySets && actionType == ActionType.EditActivity)
            {
                // Items being removed are linked along with the kept members, and a null removal
                // list counts as empty. This branch passes EntityType.InventoryItems and
                // InventorySets as the item and set types.
                var itemIds = _parameter.InventoryItems.Concat(_parameter.InventoryItemsToRemove ?? new List<InventoryItem>()).Select(i => i.Id);
                await LinkSetCompositionAsync(activity, itemIds, EntityType.InventoryItems, EntityType.InventorySets);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.InventorySet.Id, EntityType.InventorySets, false);
                await _inventorySetsService.UpdateInventorySetAsync(_parameter.InventorySet);
                await OpenInventorySetContentsView();
            }
            else if (entityType == EntityType.ConditionSet && actionType == ActionType.SaveAndExit)
            {
                // The set update is written before the link is added.
                await _conditionSetsService.UpdateConditionSetAsync(_parameter.ConditionSet);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.ConditionSet.Id, EntityType.ConditionSet, false);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.ConditionSet && actionType == ActionType.Confirm)
            {
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.ConditionSet.Id, EntityType.ConditionSet, true);
                await _navigationService.Close(this);
            }
            else if (entityType == EntityType.ConditionSet && actionType == ActionType.New)
            {
                // The member condition items and their former sets are linked first, then the new
                // set is added, linked and opened.
                await LinkSetCompositionAsync(activity, _parameter.ConditionItems.Select(i => i.Id), EntityType.ConditionItem, EntityType.ConditionSet);
                await _conditionSetsService.AddConditionSetAsync(_parameter.ConditionSet);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.ConditionSet.Id, EntityType.ConditionSet, false);
                await OpenConditionSetContentsView();
            }
            else if (entityType == EntityType.ConditionSet && actionType == ActionType.ConditionSetEditSetComposition)
            {
                // Both kept and removed condition items are linked, and a null
                // ConditionItemsToRemove is treated as an empty list.
                var itemIds = _parameter.ConditionItems.Concat(_parameter.ConditionItemsToRemove ?? new List<ConditionItem>()).Select(i => i.Id);
                await LinkSetCompositionAsync(activity, itemIds, EntityType.ConditionItem, EntityType.ConditionSet);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.ConditionSet.Id, EntityType.ConditionSet, false);
                await _conditionSetsService.UpdateConditionSetAsync(_parameter.ConditionSet);
                await OpenConditionSetContentsView();
            }
            else if (entityType == EntityType.SlopeGeometry && actionType == ActionType.CreateLocation)
            {
                // The intermediate location and slope geometry are added here directly, and
                // OpenParentContents receives the new slope geometry's Id.
                await _locationsService.AddLocationAsync(_parameter.IntermediateLocation);
                await _slopeGeometriesService.AddSlopeGeometryAsync(_parameter.IntermediateSlopeGeometry);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.IntermediateSlopeGeometry.Id, EntityType.SlopeGeometry);
                await EditLocationViewModel.OpenParentContents(_navigationService, _parameter.PackageId, entityType, _parameter.IntermediateSlopeGeometry.Id);
            }
            else if (actionType == ActionType.CreateLocation)
            {
                // The inventory item wins when both items are set; otherwise ConditionItem must be
                // non-null. The chainage offset is awaited before Save runs and is passed to it.
                var itemId = _parameter.InventoryItem?.Id ?? _parameter.ConditionItem.Id;
                await NewLocationViewModel.Save(activity, _parameter, itemId, await ChainageToAddAsync(), _activitiesService, _locationsService,
                    _inventoryItemsService, _conditionItemsService, _slopeGeometriesService, _geometryRecalculationsService);
                await EditLocationViewModel.OpenParentContents(_navigationService, _parameter.PackageId, entityType, itemId);
            }
            else if (actionType == ActionType.EditLocation)
            {
                // The parent Id falls through condition item, inventory item and slope geometry,
                // and finally to the asset. The first non-null entity decides both what is saved
                // against and which contents page opens.
                var parentId = _parameter.ConditionItem?.Id ?? _parameter.InventoryItem?.Id ?? _parameter.SlopeGeometry?.Id ?? _parameter.GeotechnicalAsset.Id;
                // This call receives the inventory-items factory as well as the other services,
                // unlike NewLocationViewModel.Save, which receives the inventory-items service.
                await EditLocationViewModel.Save(activity, _parameter, parentId, await ChainageToAddAsync(), _activitiesService, _assetsService,
                    _locationsService, _inventoryItemsServiceFactory, _conditionItemsService, _geometryRecalculationsService, _conversionsService);
                await EditLocationViewModel.OpenParentContents(_navigationService, _parameter.PackageId, entityType, parentId);
            }
            else if (entityType == EntityType.GeotechnicalAsset && actionType == ActionType.EditLocations)
            {
                // Every live service and the inventory-items factory are handed over, then the
                // asset's contents page is opened by the asset's Id.
                await EditGeotechnicalAssetLocationsViewModel.Save(activity, _parameter, _activitiesService, _assetsService, _locationsService,
                    _slopeGeometriesService, _inventoryItemsService, _inventoryItemsServiceFactory, _conditionItemsService,
                    _inventorySetsService, _conditionSetsService, _geometryRecalculationsService, _conversionsService);
                await EditLocationViewModel.OpenParentContents(_navigationService, _parameter.PackageId, entityType, _parameter.GeotechnicalAsset.Id);
            }
        }

        /// <summary>
        /// What the location callers add to chainages along ParentGeometry: a condition item on an
        /// inventory item lies along the item's line from its lower chainage (their LoadParent).
        /// </summary>
        private async Task<int> ChainageToAddAsync()
        {
            // Returns zero when there is no condition item or the condition item sits directly on
            // an asset. Otherwise its InventoryItem must have a value, because .Value is read.
            if (_parameter.ConditionItem == null || _parameter.ConditionItem.GeotechnicalAsset.HasValue)
                return 0;
            var parent = await _inventoryItemsService.GetInventoryItemAsync(_parameter.ConditionItem.InventoryItem.Value);
            // The offset is the second element of the tuple that EditLocationViewModel.GetItemLine
            // returns for the parent inventory item.
            return EditLocationViewModel.GetItemLine(parent, _conversionsService).Item2;
        }

        /// <summary>
        /// The typed record the caller filled in (it carries the item's Id), or the base item for
        /// a type without one.
        /// </summary>
        private InventoryItem TypedInventoryItem()
        {
            // Null entries are skipped and the first record whose Id equals the base item's Id is
            // returned; with no match, the base InventoryItem is used. For example, if only
            // Drainage is set and its Id matches, Drainage is returned.
            var typedItems = new InventoryItem[] { _parameter.AccessConstraint, _parameter.Drainage, _parameter.GeologyMaterial, _parameter.Sgm, _parameter.Vegetation };
            return typedItems.FirstOrDefault(i => i != null && i.Id == _parameter.InventoryItem.Id) ?? _parameter.InventoryItem;
        }

        private ConditionItem TypedConditionItem()
        {
            var typedItems = new ConditionItem[]
            {
                _parameter.AnimalBurrowing, _parameter.CableTrench, _parameter.CrackedPavement, _parameter.Desiccation,
                _parameter.DislocatedBarrier, _parameter.DislocatedTrees, _parameter.DistortedStructure, _parameter.Erosion,
                _parameter.GeneralDefect, _parameter.GeneralHazard, _parameter.HighMoistureContent, _parameter.HydrophilicVegetation,
                _parameter.LandfillProximity, _parameter.Leachate, _parameter.Marshy, _parameter.PlanarFailure, _parameter.Ponding,
                _parameter.PoorBackfilledExcavation, _parameter.Ravelling, _parameter.Repair, _parameter.Seepage, _parameter.Slip,
                _parameter.SlopeBulge, _parameter.Subsidence, _parameter.TensionCracks, _parameter.Terracing, _parameter.ToeDebris,
                _parameter.UnbackfilledExcavation, _parameter.WedgeBlockFailure
            };
            // The same matching as for inventory items: the first non-null typed record with the
            // item's Id wins, and otherwise the base ConditionItem is used.
            return typedItems.FirstOrDefault(i => i != null && i.Id == _parameter.ConditionItem.Id) ?? _parameter.ConditionItem;
        }

        /// <summary>
        /// The new item's slope geometries: each is added, linked, then its own location added.
        /// </summary>
        private async Task AddSlopeGeometriesAsync(Activity activity)
        {
            // The three flags are independent, so any subset of start, mid and end geometries is
            // created. For each one, the geometry is added, then linked, then its location is
            // added.
            if (_parameter.CreateStartSlopeGeometry)
            {
                await _slopeGeometriesService.AddSlopeGeometryAsync(_parameter.StartSlopeGeometry);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.StartSlopeGeometry.Id, EntityType.SlopeGeometry, false);
                await _locationsService.AddLocationAsync(_parameter.StartSlopeLocation);
            }
            if (_parameter.CreateMidSlopeGeometry)
            {
                await _slopeGeometriesService.AddSlopeGeometryAsync(_parameter.MidSlopeGeometry);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.MidSlopeGeometry.Id, EntityType.SlopeGeometry, false);
                await _locationsService.AddLocationAsync(_parameter.MidSlopeLocation);
            }
            if (_parameter.CreateEndSlopeGeometry)
            {
                await _slopeGeometriesService.AddSlopeGeometryAsync(_parameter.EndSlopeGeometry);
                await _activitiesService.AddLinkActivityAsync(activity.Id, _parameter.EndSlopeGeometry.Id, EntityType.SlopeGeometry, false);
                await _locationsService.AddLocationAsync(_parameter.EndSlopeLocation);
            }
        }

        /// <summary>
        /// The edited item's locations: the mid location is updated, added or deleted by whether
        /// the item had one when loaded and has one now.
        /// </summary>
        private async Task UpdateLocationsAsync()
        {
            // The start and end locations are always updated. The mid location follows two flags:
            // set now and before means update, set now only means add, set before only means
            // delete, and neither set means nothing is done.
            await _locationsService.UpdateLocationAsync(_parameter.StartLocation);
            await _locationsService.UpdateLocationAsync(_parameter.EndLocation);
            if (_parameter.IsLocatedByMidPoint)
            {
                if (_parameter.IsLocatedByMidPointInitial)
                    await _locationsService.UpdateLocationAsync(_parameter.MidLocation);
                else
                    await _locationsService.AddLocationAsync(_parameter.MidLocation);
            }
            else if (_parameter.IsLocatedByMidPointInitial)
            {
                await _locationsService.DeleteLocationAsync(_parameter.MidLocation);
            }
        }

        /// <summary>
        /// Recalculates and links the set of a re-located inventory item, its condition items
        /// (along the item's line, reversed when it runs against chainage) and their sets.
        /// </summary>
        private async Task UpdateInventoryItemDependentsAsync(Activity activity, InventoryItem inventoryItem)
        {
            // The item's set is recalculated only when the item belongs to one, and it is
            // recalculated against the asset's geometry.
            if (inventoryItem.InventorySet.HasValue)
            {
                await _geometryRecalculationsService.UpdateInventorySet(inventoryItem.InventorySet.Value, _parameter.GeotechnicalAsset.Geometry);
                await _activitiesService.AddLinkActivityAsync(activity.Id, inventoryItem.InventorySet.Value, EntityType.InventorySet);
            }
            // Condition items are fetched with the inventory item as their parent.
            var conditionItems = await _conditionItemsService.GetConditionItemsAsync(EntityType.InventoryItem, inventoryItem.Id);
            // Example: StartChainage 120 and EndChainage 80 give reversed = true, so chainageToAdd
            // is 80 and the line is reversed; 80 to 120 gives 80 with the geometry left as it is.
            var reversed = inventoryItem.StartChainage > inventoryItem.EndChainage;
            // The lower chainage is used either way, and the cast drops any fractional part.
            var chainageToAdd = reversed ? (int)inventoryItem.EndChainage : (int)inventoryItem.StartChainage;
            // The geometry is stored as text. Reversing parses it, casts it to LineString (which
            // fails for any other geometry type), reverses it and writes the text form back.
            var parentGeometry = reversed
                ? _conversionsService.ReverseLineString((LineString)_conversionsService.GetGeometryFromString(inventoryItem.Geometry)).ToString()
                : inventoryItem.Geometry;
            // Set Ids are gathered during the loop and deduplicated afterwards, so a set shared by
            // several condition items is recalculated and linked only once.
            var conditionSetsIds = new List<Guid>();
            foreach (var item in conditionItems)
            {
                // Each condition item is recalculated along the parent line, offset by the lower
                // chainage, and then linked.
                await _geometryRecalculationsService.UpdateItem(item.Id, EntityType.ConditionItem, parentGeometry, chainageToAdd);
                await _activitiesService.AddLinkActivityAsync(activity.Id, item.Id, EntityType.ConditionItem);
                if (item.ConditionSet.HasValue)
                    conditionSetsIds.Add(item.ConditionSet.Value);
            }
            foreach (var setId in conditionSetsIds.Distinct())
            {
                await _geometryRecalculationsService.UpdateConditionSet(setId, _parameter.GeotechnicalAsset.Geometry);
                await _activitiesService.AddLinkActivityAsync(activity.Id, setId, EntityType.ConditionSet);
            }
        }

        /// <summary>
        /// Links the items of a set and each set they came from (once) to the activity.
        /// </summary>
        private async Task LinkSetCompositionAsync(Activity activity, IEnumerable<Guid> itemIds, EntityType itemType, EntityType setType)
        {
            // Each item is linked with the flag false, in the order given. Ids listed twice in
            // itemIds are linked twice.
            foreach (var itemId in itemIds)
            {
                await _activitiesService.AddLinkActivityAsync(activity.Id, itemId, itemType, false);
            }
            // The set Ids come from the parameter, not from the items. Distinct means a set listed
            // twice is linked once, and SetIdsToRecalculate must be non-null for every branch that
            // calls this.
            foreach (var setId in _parameter.SetIdsToRecalculate.Distinct())
            {
                await _activitiesService.AddLinkActivityAsync(activity.Id, setId, setType, false);
            }
        }

        private async Task OpenInventoryItemContentsView()
        {
            // The contents page is keyed by the package and the base inventory item's Id, which is
            // the same Id as any typed record saved for it.
            await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam
            {
                PackageId = _parameter.PackageId,
                InventoryItemId = _parameter.InventoryItem.Id
            });
        }

        private async Task OpenConditionItemContentsView()
        {
            // The contents page opens for the condition item's base Id within the same package.
            await _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(new ConditionItemContentsNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionItemId = _parameter.ConditionItem.Id
            });
        }

        private async Task OpenInventorySetContentsView()
        {
            // The set's Id comes from the parameter in both set branches, whether the set was
            // added or updated.
            await _navigationService.Navigate<InventorySetContentsViewModel, InventorySetContentsNavParam>(new InventorySetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                InventorySetId = _parameter.InventorySet.Id
            });
        }

        private async Task OpenConditionSetContentsView()
        {
            // The contents page opens for the condition set the branch just added or updated,
            // within the same package.
            await _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionSetId = _parameter.ConditionSet.Id
            });
        }
    }
}
