/*
 * Runs the contents page for one existing inventory item. Prepare stores the navigation parameter;
 * Initialize then creates services for the parameter's package, loads the item, its parent asset
 * or inventory set, and its status and type labels, and builds four contents entries with their
 * counts. When the parent asset's inspection has started, Initialize also computes warning and
 * error counts. The commands and contents entries navigate onward, passing the package id and
 * either this item or its parent. ViewDisappeared disposes most services and ViewAppearing
 * recreates them, so every action depends on Prepare and Initialize having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;

using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Nrmrs;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.ConditionItems;
using Cydaria.Cobalt.App.ViewModels.Documents;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems;
using Cydaria.Cobalt.App.ViewModels.Locations;
using Cydaria.Cobalt.App.ViewModels.Nrmrs;
using Cydaria.Cobalt.App.ViewModels.Shared;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using Cydaria.Cobalt.SDK.Models.Geotechnical;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Picklists;

namespace Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems
{
    /// <summary>
    /// Holds the loaded item and parent as fields, and the commands read them only when they
    /// execute, so navigation always uses what Initialize loaded.
    /// </summary>
    public class InventoryItemContentsViewModel : MvxViewModel<InventoryItemContentsNavParam>
    {
        #region Fields

        /// <summary>
        /// The factories are kept for the whole life of the view model because CreateServices may
        /// run many times, once for each time the view reappears.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetServiceFactory;
        private readonly INrmrsServiceFactory _nrmrsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;

        /// <summary>
        /// All of these except _inventorySetService are replaced by CreateServices and disposed by
        /// ViewDisappeared, so an action may only use them while the view is shown.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private InventorySetsService _inventorySetService;
        private NrmrsService _nrmrsService;
        private LocationsService _locationsService;
        private DocumentsService _documentsService;
        private PicklistsService _picklistsService;
        private ActivitiesService _activitiesService;
        /// <summary>
        /// True from ViewDisappeared until the next CreateServices; ViewAppearing reads it to avoid
        /// building a second set of services over live ones.
        /// </summary>
        private bool _servicesDisposed;

        /// <summary>
        /// Set in Prepare and read by Initialize, CreateServices and every action for PackageId,
        /// ParentType and the item id.
        /// </summary>
        private InventoryItemContentsNavParam _parameter;
        /// <summary>
        /// The full SDK item loaded in Initialize; it stays null until then, and all actions
        /// dereference it.
        /// </summary>
        private SDK.Models.Geotechnical.InventoryItems.InventoryItem _inventoryItem;
        /// <summary>
        /// Initialize sets at most one of these two, chosen by ParentType; the inventory set is
        /// loaded only when the item has an InventorySet value.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;
        private InventorySetExtended _parentInventorySet;
        private IEnumerable<ContentsItemViewModel> _contents;
        private string _inventoryItemStatus;
        private string _inventoryItemType;
        /// <summary>
        /// These three stay at 0 unless the parent asset's inspection status is Started, because
        /// only then does InitializeWarningsAndErrors run.
        /// </summary>
        private int _locationsErrorCount;
        private int _conditionItemsWarningCount;
        private int _conditionItemsErrorCount;

        #endregion Fields


        #region Properties

        /// <summary>
        /// _inventoryItem is loaded in Initialize; read before then this shows no ID, and a change
        /// is raised once the item is loaded.
        /// </summary>
        public string InventoryItemTitle => $"Inventory Item ID {_inventoryItem?.VisibleId}";
        /// <summary>
        /// Each command is built in the constructor around one of the action methods below.
        /// </summary>
        public IMvxAsyncCommand ViewGeotechnicalAssetCommand { get; private set; }
        public IMvxAsyncCommand ViewInventoryItemsCommand { get; private set; }
        public IMvxAsyncCommand MapViewCommand { get; private set; }
        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }
        public IMvxAsyncCommand ViewDetailsCommand { get; private set; }
        /// <summary>
        /// Assigned once, as a whole list, at the end of Initialize; SetProperty raises the change
        /// so a bound list picks up the new collection.
        /// </summary>
        public IEnumerable<ContentsItemViewModel> Contents
        {
            get => _contents;
            private set => SetProperty(ref _contents, value);
        }
        public string InventoryItemStatus
        {
            get => _inventoryItemStatus;
            private set => SetProperty(ref _inventoryItemStatus, value);
        }
        public string InventoryItemType
        {
            get => _inventoryItemType;
            private set => SetProperty(ref _inventoryItemType, value);
        }
        public int LocationsErrorCount
        {
            get => _locationsErrorCount;
            private set => SetProperty(ref _locationsErrorCount, value);
        }
        public int ConditionItemsWarningCount
        {
            get => _conditionItemsWarningCount;
            private set => SetProperty(ref _conditionItemsWarningCount, value);
        }
        public int ConditionItemsErrorCount
        {
            get => _conditionItemsErrorCount;
            private set => SetProperty(ref _conditionItemsErrorCount, value);
        }

        #endregion Properties



        #region Contructors

        /// <summary>
        /// Only stores dependencies and builds commands; no service is created here because the
        /// package id arrives later, in Prepare.
        /// </summary>
        public InventoryItemContentsViewModel(IMvxNavigationService navigationService,
                                                IGeotechnicalAssetsServiceFactory assetsServiceFactory,
                                                IInventoryItemsServiceFactory inventoryItemsServiceFactory,
                                                IConditionItemsServiceFactory conditionItemsServiceFactory,
                                                IInventorySetsServiceFactory inventorySetServiceFactory,
                                                INrmrsServiceFactory nrmrsServiceFactory,
                                                ILocationsServiceFactory locationsServiceFactory,
                                                IDocumentsServiceFactory documentsServiceFactory,
                                                IPicklistsServiceFactory picklistsServiceFactory,
                                                IActivitiesServiceFactory activitiesServiceFactory)
        {
            _navigationService              = navigationService;
            _assetsServiceFactory           = assetsServiceFactory;
            _inventoryItemsServiceFactory   = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory   = conditionItemsServiceFactory;
            _inventorySetServiceFactory     = inventorySetServiceFactory;
            _nrmrsServiceFactory            = nrmrsServiceFactory;
            _locationsServiceFactory        = locationsServiceFactory;
            _documentsServiceFactory        = documentsServiceFactory;
            _picklistsServiceFactory        = picklistsServiceFactory;
            _activitiesServiceFactory       = activitiesServiceFactory;

            // The lambdas defer each call until the command executes, so it sees the fields as
            // Initialize left them, not their null values at construction.
            ViewGeotechnicalAssetCommand    = new MvxAsyncCommand(() => OpenParentGeotechnicalAssetView());
            ViewInventoryItemsCommand       = new MvxAsyncCommand(() => OpenInventoryItemsView());
            MapViewCommand                  = new MvxAsyncCommand(() => OpenMapView());
            ViewGadgetCommand               = new MvxAsyncCommand(() => OpenGadget());
            ViewDetailsCommand              = new MvxAsyncCommand(() => ViewDetails());
        }
        #endregion Contructors



        #region Lifecycle Events

        public override void Prepare(InventoryItemContentsNavParam parameter)
        {
            base.Prepare();

            // Only stores the parameter; all loading waits for Initialize.
            _parameter = parameter;
        }
        public override async Task Initialize()
        {
            await base.Initialize();

            // Must run before the awaits below, which use the asset, item, picklist, condition
            // item, NRMR and document services it creates.
            CreateServices();
            // Created here rather than in CreateServices, so ViewAppearing does not recreate it
            // and ViewDisappeared leaves it alone.
            _inventorySetService    = _inventorySetServiceFactory.Create(_parameter.PackageId);

            // Everything after this reads _inventoryItem, so the item must be loaded first.
            _inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_parameter.InventoryItemId);
            RaisePropertyChanged(nameof(InventoryItemTitle));

            // The parent depends on how the page was reached: with GeotechnicalAsset the asset is
            // loaded, with InventorySet the set is loaded, and only when the item carries a set
            // id.
            if (_parameter.ParentType == EntityType.GeotechnicalAsset) _parentAsset = await _assetsService.GetAssetAsync(_inventoryItem.GeotechnicalAsset.Value);
            if (_parameter.ParentType == EntityType.InventorySet && _inventoryItem.InventorySet.HasValue) _parentInventorySet = await _inventorySetService.GetInventorySetAsync(_inventoryItem.InventorySet.Value);

            // Status and Type hold picklist ids; each is resolved to its entry and the entry's
            // Value is shown with a prefix, for example "Status: " followed by the label.
            var status  = await _picklistsService.GetPicklistAsync(_inventoryItem.Status.Value);
            InventoryItemStatus = $"Status: {status.Value}";

            var type = await _picklistsService.GetPicklistAsync(_inventoryItem.Type.Value);
            InventoryItemType = $"Type: {type.Value}";

            // Get # of Warnings/Errors
            if((await _assetsService.GetAssetAsync(_inventoryItem.GeotechnicalAsset.Value)).InspectionStatus == InspectionStatus.Started) await InitializeWarningsAndErrors();

            // Counts how many of the three location ids are set, from 0 to 3; with Start and End
            // set and Mid null the entry shows 2.
            var locationsCount = 0;
            if (_inventoryItem.StartLocation != null) locationsCount++;
            if (_inventoryItem.MidLocation != null) locationsCount++;
            if (_inventoryItem.EndLocation != null) locationsCount++;

            // The warning and error counts are passed as int values, so they are read after
            // InitializeWarningsAndErrors has finished above. The awaits inside the initializer
            // run one after another, in list order. The entries for NRMRs and attached files pass
            // null for warnings and errors.
            Contents = new List<ContentsItemViewModel>() {
                new ContentsItemViewModel("Locations", new MvxAsyncCommand(() => ViewLocations()), locationsCount, null, LocationsErrorCount),
                new ContentsItemViewModel("Condition Items", new MvxAsyncCommand(() => ViewConditionItems()), await _conditionItemsService.GetConditionItemsCountAsync(EntityType.InventoryItem, _inventoryItem.Id), ConditionItemsWarningCount, ConditionItemsErrorCount),
                new ContentsItemViewModel("Non Routine Maintenance Requirements",  new MvxAsyncCommand(() => ViewNrmrs()),await _nrmrsService.GetNrmrsCountAsync(EntityType.InventoryItem, _inventoryItem.Id), null, null),
                new ContentsItemViewModel("Attached Files", new MvxAsyncCommand(() => ViewAttachedFiles()), await _documentsService.GetDocumentsCountAsync(_inventoryItem.Id, EntityType.InventoryItem), null, null),
            };
        }
        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // Skipped on the first appearance, because Initialize has already created the services
            // and the flag is still false.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Sets the title-bar back button to visible each time the view appears, since another
            // page may have changed it.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Visible;
        }
        /// <summary>
        /// Disposes the services created in Initialize. The inventory set service is not disposed
        /// here. Because this runs each time the view disappears, ViewAppearing creates them again
        /// when the view reappears.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _nrmrsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _documentsService.Dispose();
            // Marks the services as gone so the next ViewAppearing creates a fresh set.
            _servicesDisposed = true;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            _assetsService          = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService  = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService  = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _nrmrsService           = _nrmrsServiceFactory.Create(_parameter.PackageId);
            _locationsService       = _locationsServiceFactory.Create(_parameter.PackageId);
            _documentsService       = _documentsServiceFactory.Create(_parameter.PackageId);
            _picklistsService       = _picklistsServiceFactory.Create(_parameter.PackageId);
            _activitiesService      = _activitiesServiceFactory.Create(_parameter.PackageId);
            // Cleared after all eight services exist again, so a later ViewDisappeared disposes
            // the new instances.
            _servicesDisposed = false;
        }

        #endregion Lifecycle Events


        #region Actions

        /// <summary>
        /// Passes the loaded item object itself rather than its id, along with the original
        /// ParentType.
        /// </summary>
        public async Task ViewDetails()
        {
            await _navigationService.Navigate<InventoryItemDetailsViewModel, InventoryItemDetailsNavParam>(new InventoryItemDetailsNavParam { PackageId = _parameter.PackageId, InventoryItem = _inventoryItem, ParentType = _parameter.ParentType });
        }

        /// <summary>
        /// Sends the item's location ids, each tagged by role, to the locations page.
        /// </summary>
        public async Task ViewLocations()
        {
            var nav = new LocationsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentId = _inventoryItem.Id,
                ParentType = EntityType.InventoryItem,
                ParentVisibleId = _inventoryItem.VisibleId
            };

            // The start location goes in first, as a new list.
            if (_inventoryItem.StartLocation != null)
            {
                nav.Locations = new List<LocationTrimmed>() {
                    new LocationTrimmed() {
                        Id = _inventoryItem.StartLocation.Value,
                        Type = "Start"
                    }
                };
            }

            if (_inventoryItem.EndLocation != null)
            {
                // Enumerable.Append returns a new sequence and does not add to the list, so the
                // result is assigned back to nav.Locations.
                nav.Locations = (nav.Locations == null) ?
                    new List<LocationTrimmed>() {
                        new LocationTrimmed() {
                            Id = _inventoryItem.EndLocation.Value,
                            Type = "End"
                            
                        }
                    } : nav.Locations.Append(new LocationTrimmed()
                    {
                        Id = _inventoryItem.EndLocation.Value,
                        Type = "End"
                    });
            }

            // The mid location is added last, so with all three ids set the order is Start, End,
            // Mid; with only Mid set the list is just Mid.
            if (_inventoryItem.MidLocation != null)
            {
                nav.Locations = (nav.Locations == null) ?
                    new List<LocationTrimmed>() {
                        new LocationTrimmed()
                        {
                            Id = _inventoryItem.MidLocation.Value,
                            Type = "Mid"
                        }
                    } : nav.Locations.Append(new LocationTrimmed()
                    {
                        Id = _inventoryItem.MidLocation.Value,
                        Type = "Mid"

                    });
            }

            // When none of the three ids is set, Locations is never assigned in this method.
            await _navigationService.Navigate<LocationsViewModel, LocationsNavParam>(nav);
        }

        /// <summary>
        /// Shows the inventory items of the parent: the asset loaded in Initialize is used if there
        /// is one, otherwise the inventory set's visible id and id.
        /// </summary>
        private async Task OpenInventoryItemsView()
        {
            await _navigationService.Navigate<InventoryItemsViewModel, InventoryItemsNavParam>(
                    new InventoryItemsNavParam
                    {
                       PackageId = _parameter.PackageId,
                       ParentType = _parameter.ParentType,
                       ParentVisibleId = _parentAsset != null ? _parentAsset.VisibleId : _parentInventorySet.VisibleId,
                       ParentId = _parentAsset?.Id ?? _parentInventorySet.Id
                });
        }

        /// <summary>
        /// Opens the asset map with the parent asset and this item.
        /// </summary>
        private async Task OpenMapView()
        {
            var nav = new GeotechnicalAssetMapNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parentAsset,
                InventoryItem = _inventoryItem,
            };

            // The start location is loaded and passed only when the item has no end location;
            // otherwise the map gets just the asset and the item.
            if (_inventoryItem.EndLocation == null) nav.StartLocation = await _locationsService.GetLocationAsync(_inventoryItem.StartLocation.Value);

            await _navigationService.Navigate<GeotechnicalAssetMapViewModel, GeotechnicalAssetMapNavParam>(nav);
        }

        /// <summary>
        /// Passes _parentAsset, which Initialize sets only when ParentType is GeotechnicalAsset.
        /// </summary>
        private async Task OpenGadget()
        {
            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(new GeotechnicalAssetDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parentAsset
            });
        }

        /// <summary>
        /// Uses the item's own asset id rather than _parentAsset, so the target does not depend on
        /// ParentType.
        /// </summary>
        public async Task OpenParentGeotechnicalAssetView()
        {
            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAssetId = _inventoryItem.GeotechnicalAsset.Value
            });
        }

        /// <summary>
        /// The condition items, NRMR and document pages below are all scoped to this item by
        /// EntityType.InventoryItem and its id, and show its visible id.
        /// </summary>
        public async Task ViewConditionItems()
        {
            await _navigationService.Navigate<ConditionItemsViewModel, ConditionItemsNavParam>(new ConditionItemsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.InventoryItem,
                ParentVisibleId = _inventoryItem.VisibleId,
                ParentId = _inventoryItem.Id
            });
        }

        public async Task ViewNrmrs()
        {
            await _navigationService.Navigate<NrmrsViewModel, NrmrsNavParam>(
                new NrmrsNavParam() {
                    PackageId = _parameter.PackageId,
                    ParentType = EntityType.InventoryItem,
                    ParentVisibleId = _inventoryItem.VisibleId,
                    ParentId = _inventoryItem.Id
                });
        }

        /// <summary>
        /// Unlike the other child pages, this one also gets a display string for the parent type.
        /// </summary>
        public async Task ViewAttachedFiles()
        {
            await _navigationService.Navigate<DocumentsViewModel, DocumentsNavParam>(new DocumentsNavParam {
                PackageId = _parameter.PackageId,
                ParentId = _inventoryItem.Id,
                ParentType = EntityType.InventoryItem,
                ParentTypeString = "Inventory Item",
                ParentVisibleId = _inventoryItem.VisibleId
            });
        }

        #endregion Actions


        #region Private Methods

        // Get # of Warnings/Errors
        private async Task InitializeWarningsAndErrors()
        {
            // A missing end location counts as exactly one location error; the value is never set
            // back to 0.
            if (_inventoryItem.EndLocation == null) LocationsErrorCount = 1;
            // Counts start from the field defaults of 0 and are only incremented, which is correct
            // because Initialize calls this once.
            var conditionItems = await _conditionItemsService.GetConditionItemsAsync(EntityType.InventoryItem, _inventoryItem.Id);
            foreach (var conditionItem in conditionItems)
            {
                // A condition item with no links to any Inspection adds one warning. The count is
                // awaited for each item in turn, so the calls run one after another.
                if (await _activitiesService.GetLinksForEntityCountAsync(conditionItem.Id, EntityType.Inspection) == 0) ConditionItemsWarningCount++;
                // One error is counted when the condition item has no end location, or when it has
                // an end location but no geometry. For example, an item with both set adds
                // nothing, and an item with neither set adds one.
                if( (conditionItem.EndLocation != null && conditionItem.Geometry == null) || conditionItem.EndLocation == null) ConditionItemsErrorCount++;
            }
        }
        #endregion Private Methods
    }
}
