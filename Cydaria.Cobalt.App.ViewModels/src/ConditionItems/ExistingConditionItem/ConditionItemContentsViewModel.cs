/*
 * Drives the contents page for one condition item: it loads the item, works out its parent
 * records, and exposes labels, warning and error counts, and a list of related sections with their
 * counts. Prepare stores the navigation parameter, and Initialize then uses its package ID to
 * create each service from its factory before loading anything, so Prepare must run first.
 * Initialize fills the shared fields (_conditionItem, _parentAsset, _parentId, _parentVisibleId),
 * which the navigation commands later read to build the parameters for other pages.
 * ViewDisappeared disposes most of the services that Initialize created.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Nrmrs;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Documents;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.Locations;
using Cydaria.Cobalt.App.ViewModels.Nrmrs;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem
{
    /// <summary>
    /// Takes a ConditionItemContentsNavParam through MvvmCross's typed Prepare, so navigating here
    /// requires that parameter type.
    /// </summary>
    public class ConditionItemContentsViewModel : MvxViewModel<ConditionItemContentsNavParam>
    {
        #region Services
        /// <summary>
        /// Factories are kept rather than services because the services depend on the package ID,
        /// which is only known once Prepare has run.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly INrmrsServiceFactory _nrmrsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;

        /// <summary>
        /// These stay null until Initialize creates them, so neither a command nor ViewDisappeared
        /// may run before Initialize.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private ConditionSetsService _conditionSetsService;
        private NrmrsService _nrmrsService;
        private LocationsService _locationsService;
        private DocumentsService _documentsService;
        private ActivitiesService _activitiesService;
        private PicklistsService _picklistsService;
        #endregion

        #region Variables
        /// <summary>
        /// Set in Prepare; Initialize reads PackageId, ConditionItemId and ParentType from it, and
        /// every navigation method reuses PackageId.
        /// </summary>
        private ConditionItemContentsNavParam _parameter;
        private ConditionItem _conditionItem;
        /// <summary>
        /// Stays null when the item links to no asset, either directly or through an inventory
        /// item; OpenAssetView, OpenMapView and OpenGadget pass it on.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;
        /// <summary>
        /// These two fields keep their defaults (0 and Guid.Empty) unless Initialize finds a parent
        /// for ParentType; OpenConditionItemsView sends them as they are.
        /// </summary>
        private int _parentVisibleId;
        private Guid _parentId;
        #endregion

        #region Bindings
        private IEnumerable<ContentsItemViewModel> _contents;
        private string _conditionItemStatus;
        private string _conditionItemType;
        /// <summary>
        /// InitializeWarningsAndErrors only ever sets this to true or adds to the counts; nothing
        /// in this class resets them.
        /// </summary>
        private bool _showConditionItemWarningCount;
        private int _conditionItemsWarningCount;
        /// <summary>
        /// Read once while Contents is built, so it must be final before the Locations entry is
        /// created.
        /// </summary>
        private int _locationsErrorCount;
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created once in the constructor and wraps a private method that depends
        /// on state loaded by Initialize.
        /// </summary>
        public IMvxAsyncCommand ViewAssetCommand { get; private set; }
        public IMvxAsyncCommand ViewInventoryItemCommand { get; private set; }
        public IMvxAsyncCommand ViewConditionItemsCommand { get; private set; }
        public IMvxAsyncCommand MapViewCommand { get; private set; }
        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }
        public IMvxAsyncCommand ViewDetailsCommand { get; private set; }
        #endregion

        #region Public Properties
        /// <summary>
        /// Reads _conditionItem, so binding before Initialize completes shows no ID; a change is
        /// raised once the item is loaded.
        /// </summary>
        public string ConditionItemTitle => $"Condition Item ID {_conditionItem?.VisibleId}";

        public IEnumerable<ContentsItemViewModel> Contents
        {
            get => _contents;
            private set => SetProperty(ref _contents, value);
        }
        public string ConditionItemStatus
        {
            get => _conditionItemStatus;
            private set => SetProperty(ref _conditionItemStatus, value);
        }
        public string ConditionItemType
        {
            get => _conditionItemType;
            private set => SetProperty(ref _conditionItemType, value);
        }
        public bool ShowConditionItemWarningCount
        {
            get => _showConditionItemWarningCount;
            private set => SetProperty(ref _showConditionItemWarningCount, value);
        }
        public int ConditionItemWarningCount
        {
            get => _conditionItemsWarningCount;
            private set => SetProperty(ref _conditionItemsWarningCount, value);
        }
        public int LocationsErrorCount
        {
            get => _locationsErrorCount;
            private set => SetProperty(ref _locationsErrorCount, value);
        }
        /// <summary>
        /// Reads _conditionItem without a null check, so it can only be evaluated after Initialize
        /// has loaded the item; it is true exactly when OpenInventoryItemView can read
        /// InventoryItem.Value.
        /// </summary>
        public bool ShowViewItem
        {
            get => _conditionItem.InventoryItem != null;
        }
        #endregion

        /// <summary>
        /// Only stores dependencies and wires commands; no service is created or queried here.
        /// </summary>
        public ConditionItemContentsViewModel(
            IMvxNavigationService navigationService,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            INrmrsServiceFactory nrmrsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IDocumentsServiceFactory documentsServiceFactory,
            IActivitiesServiceFactory activitiesServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory
        )
        {
            _navigationService = navigationService;
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _nrmrsServiceFactory = nrmrsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _documentsServiceFactory = documentsServiceFactory;
            _activitiesServiceFactory = activitiesServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;

            // The lambdas defer the calls until the user acts, when the fields the methods read
            // have been filled.
            ViewAssetCommand = new MvxAsyncCommand(() => OpenAssetView());
            ViewInventoryItemCommand = new MvxAsyncCommand(() => OpenInventoryItemView());
            ViewConditionItemsCommand = new MvxAsyncCommand(() => OpenConditionItemsView());
            MapViewCommand = new MvxAsyncCommand(() => OpenMapView());
            ViewGadgetCommand = new MvxAsyncCommand(() => OpenGadget());
            ViewDetailsCommand = new MvxAsyncCommand(() => ViewDetails());
        }

        #region Lifecycle
        /// <summary>
        /// MvvmCross calls Prepare before Initialize, which is why Initialize can use _parameter
        /// directly.
        /// </summary>
        public override void Prepare(ConditionItemContentsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }


        public override async Task Initialize()
        {
            await base.Initialize();

            // All nine services are scoped to the same package ID, so every lookup below reads
            // from that one package.
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _nrmrsService = _nrmrsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _documentsService = _documentsServiceFactory.Create(_parameter.PackageId);
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);

            // The title is raised right after the item loads because ConditionItemTitle reads
            // _conditionItem and showed no ID before this point.
            _conditionItem = await _conditionItemsService.GetConditionItemAsync(_parameter.ConditionItemId);
            RaisePropertyChanged(nameof(ConditionItemTitle));
            // Depends on _conditionItem, so it must come after the item is loaded.
            _parentAsset = await GetParentAsset();

            // The three checks are independent, and ParentType picks at most one of them; for an
            // Asset parent, _parentAsset must be non-null here or the member access fails.
            if(_parameter.ParentType == EntityType.Asset)
            {
                _parentVisibleId = _parentAsset.VisibleId;
                _parentId = _parentAsset.Id;
            }
            // If the item has no inventory item, the parent fields keep their defaults even though
            // the parent type is InventoryItem.
            if(_parameter.ParentType == EntityType.InventoryItem)
            {
                if (_conditionItem.InventoryItem != null)
                {
                    var parent = await _inventoryItemsService.GetInventoryItemAsync(_conditionItem.InventoryItem.Value);
                    _parentVisibleId = parent.VisibleId;
                    _parentId = parent.Id;
                }
            }
            // As above, a missing condition set link leaves _parentId and _parentVisibleId at
            // their defaults.
            if(_parameter.ParentType == EntityType.ConditionSet)
            {
                if (_conditionItem.ConditionSet != null)
                {
                    var parent = await _conditionSetsService.GetConditionSetAsync(_conditionItem.ConditionSet.Value);
                    _parentVisibleId = parent.VisibleId;
                    _parentId = parent.Id;
                }
            }
            
            // Status and Type are read through .Value, so Initialize requires both picklist links
            // to be set on the item.
            var conditionItemStatus = await _picklistsService.GetPicklistAsync(_conditionItem.Status.Value);
            // The label is the picklist entry's Value with a fixed prefix, so the view gets a
            // ready-made string.
            ConditionItemStatus = "Status: " + conditionItemStatus.Value;

            var conditionItemType = await _picklistsService.GetPicklistAsync(_conditionItem.Type.Value);
            ConditionItemType = "Type: " + conditionItemType.Value;

            // _parentAsset is null when the item links to no asset, either directly or through an
            // inventory item. Warnings and errors are only
            // computed while the parent asset is being inspected.
            if (_parentAsset?.InspectionStatus == InspectionStatus.Inspecting)
            {
                // Must finish before Contents is built below, because the Locations entry copies
                // LocationsErrorCount at creation time.
                await InitializeWarningsAndErrors();
            }

            // Counts how many of the three location links are set, from 0 to 3; for example, with
            // Start and End set and Mid null, the count is 2.
            var locationsCount = 0;

            if (_conditionItem.StartLocation != null)
            {
                locationsCount++;
            }

            if (_conditionItem.MidLocation != null)
            {
                locationsCount++;
            }

            if (_conditionItem.EndLocation != null)
            {
                locationsCount++;
            }

            // The NRMR and document counts are awaited while the list is built, and the whole list
            // is assigned at once so the bound view never sees a partial list.
            var contents = new List<ContentsItemViewModel>
            {
                new ContentsItemViewModel("Locations", new MvxAsyncCommand(() => ViewLocations()), locationsCount, null, LocationsErrorCount),
                new ContentsItemViewModel("Non Routine Maintenance Requirements", new MvxAsyncCommand(() => ViewNrmrs()),
                    await _nrmrsService.GetNrmrsCountAsync(EntityType.ConditionItem, _conditionItem.Id), null, null),
                new ContentsItemViewModel("Attached Files", new MvxAsyncCommand(() => ViewAttachedFiles()), 
                    await _documentsService.GetDocumentsCountAsync(_conditionItem.Id, EntityType.ConditionItem), null, null)
            };

            Contents = contents;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Shows the system back button whenever this page appears.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Visible;
        }

        /// <summary>
        /// Disposes the services before calling the base, so a later call to Initialize would have
        /// to create them again.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _conditionSetsService.Dispose();
            _picklistsService.Dispose();
            _nrmrsService.Dispose();
            _documentsService.Dispose();
            base.ViewDisappeared();
        }
        #endregion

        #region Navigation Methods
        /// <summary>
        /// Passes the item's location links to the locations page, tagged as Start, End or Mid.
        /// </summary>
        public async Task ViewLocations()
        {
            var navParam = new LocationsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentId = _conditionItem.Id,
                ParentType = EntityType.ConditionItem,
                ParentVisibleId = _conditionItem.VisibleId
            };
            if (_conditionItem.StartLocation != null)
            {
                navParam.Locations = new List<LocationTrimmed>
                {
                    new LocationTrimmed
                    {
                        Id = _conditionItem.StartLocation.Value,
                        Type = "Start"
                    }
                };
            }
            // Enumerable.Append returns a new sequence and leaves the source unchanged, hence the
            // reassignment; ?? starts an empty list when Start was not set. For example, End and
            // Mid alone give End then Mid, and with no links Locations stays null.
            if (_conditionItem.EndLocation != null)
            {
                 navParam.Locations = (navParam.Locations ?? new List<LocationTrimmed>()).Append(new LocationTrimmed
                 {
                     Id = _conditionItem.EndLocation.Value,
                     Type = "End"
                 });
            }
            if (_conditionItem.MidLocation != null)
            {
                navParam.Locations = (navParam.Locations ?? new List<LocationTrimmed>()).Append(new LocationTrimmed
                {
                    Id = _conditionItem.MidLocation.Value,
                    Type = "Mid"
                });
            }
            await _navigationService.Navigate<LocationsViewModel, LocationsNavParam>(navParam);
        }

        /// <summary>
        /// Opens the NRMR list filtered to this condition item as parent.
        /// </summary>
        public async Task ViewNrmrs()
        {
            var navParam = new NrmrsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.ConditionItem,
                ParentVisibleId = _conditionItem.VisibleId,
                ParentId = _conditionItem.Id
            };
            await _navigationService.Navigate<NrmrsViewModel, NrmrsNavParam>(navParam);
        }

        /// <summary>
        /// Opens the attached documents with this condition item as parent; ParentTypeString is the
        /// readable label the documents page receives.
        /// </summary>
        public async Task ViewAttachedFiles()
        {
            var navParam = new DocumentsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentId = _conditionItem.Id,
                ParentType = EntityType.ConditionItem,
                ParentTypeString = "Condition Item",
                ParentVisibleId = _conditionItem.VisibleId
            };
            await _navigationService.Navigate<DocumentsViewModel, DocumentsNavParam>(navParam);
        }

        /// <summary>
        /// Passes the loaded item object itself, along with the original parent type, instead of
        /// only its ID.
        /// </summary>
        private async Task ViewDetails()
        {
            var navParam = new ConditionItemDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionItem = _conditionItem,
                ParentType = _parameter.ParentType
            };

            await _navigationService.Navigate<ConditionItemDetailsViewModel, ConditionItemDetailsNavParam>(navParam);
        }
        #endregion

        #region On Click Methods
        /// <summary>
        /// Uses _parentAsset.Id, so this requires that a parent asset was found during Initialize.
        /// </summary>
        private async Task OpenAssetView()
        {
            var navParam = new GeotechnicalAssetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAssetId = _parentAsset.Id
            };

            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(navParam);
        }

        /// <summary>
        /// Requires InventoryItem to be set, which is the same condition that ShowViewItem exposes.
        /// </summary>
        private async Task OpenInventoryItemView()
        {
            var navParam = new InventoryItemContentsNavParam
            {
                PackageId = _parameter.PackageId,
                InventoryItemId = _conditionItem.InventoryItem.Value,
            };

            await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(navParam);
        }

        /// <summary>
        /// Uses the parent IDs that Initialize resolved, falling back to their defaults if none was
        /// found.
        /// </summary>
        private async Task OpenConditionItemsView()
        {
            var navParam = new ConditionItemsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = _parameter.ParentType,
                ParentVisibleId = _parentVisibleId,
                ParentId = _parentId
            };

            await _navigationService.Navigate<ConditionItemsViewModel, ConditionItemsNavParam>(navParam);
        }

        /// <summary>
        /// Sends the item and its parent asset to the map, plus only the locations the chosen case
        /// needs.
        /// </summary>
        private async Task OpenMapView()
        {
            var navParam = new GeotechnicalAssetMapNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parentAsset,
                ConditionItem = _conditionItem
            };

            // Mid is loaded only when it is the sole location, for example when Mid is set and
            // both Start and End are null.
            if(_conditionItem.StartLocation == null && _conditionItem.EndLocation == null && _conditionItem.MidLocation != null)
            {
                navParam.MidLocation = await _locationsService.GetLocationAsync(_conditionItem.MidLocation.Value);
            }
            // Start alone is loaded whenever End is missing, even if Mid is also set.
            if(_conditionItem.StartLocation != null && _conditionItem.EndLocation == null)
            {
                navParam.StartLocation = await _locationsService.GetLocationAsync(_conditionItem.StartLocation.Value);
            }
            // With both Start and End set, they are loaded only if the item has no Geometry; with
            // Geometry present, the map gets no location objects.
            if(_conditionItem.Geometry == null)
            {
                if (_conditionItem.StartLocation != null && _conditionItem.EndLocation != null)
                {
                    navParam.StartLocation = await _locationsService.GetLocationAsync(_conditionItem.StartLocation.Value);
                    navParam.EndLocation = await _locationsService.GetLocationAsync(_conditionItem.EndLocation.Value);
                }
            }
            await _navigationService.Navigate<GeotechnicalAssetMapViewModel, GeotechnicalAssetMapNavParam>(navParam);
        }

        /// <summary>
        /// Opens the gadget page with the parent asset, which may be null if the item has no linked
        /// asset.
        /// </summary>
        private async Task OpenGadget()
        {
            var navParam = new GeotechnicalAssetDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parentAsset
            };

            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(navParam);
        }

        /// <summary>
        /// Resolves the item's asset, trying the direct asset link first and then the link through
        /// the inventory item.
        /// </summary>
        private async Task<GeotechnicalAssetExtended> GetParentAsset()
        {
            GeotechnicalAssetExtended asset = null;
            if(_conditionItem.GeotechnicalAsset != null)
            {
                asset = await _assetsService.GetAssetAsync(_conditionItem.GeotechnicalAsset.Value);
            }
            // When both links are set, this branch runs last and its asset replaces the direct
            // one; it requires the inventory item's GeotechnicalAsset to be set. With neither
            // link, the method returns null.
            if(_conditionItem.InventoryItem != null)
            {
                var inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_conditionItem.InventoryItem.Value);
                asset = await _assetsService.GetAssetAsync(inventoryItem.GeotechnicalAsset.Value);
            }
            return asset;
        }

        /// <summary>
        /// Adds one warning when no activity links point at this item, and one locations error when
        /// there is no End location; the counts build on their current values, so each call adds to
        /// them.
        /// </summary>
        private async Task InitializeWarningsAndErrors()
        {
            // A count of zero, for example an item never linked to an activity, adds one warning
            // and makes the warning count visible.
            if (await _activitiesService.GetLinksForEntityCountAsync(_conditionItem.Id, EntityType.ConditionItem) == 0)
            {
                ConditionItemWarningCount += 1;
                ShowConditionItemWarningCount = true;
            }

            if (_conditionItem.EndLocation == null)
            {
                LocationsErrorCount++;
            }
        }
        #endregion
    }
}
