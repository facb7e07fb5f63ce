/*
 * Shows the condition items that belong to one parent (a geotechnical asset, inventory item,
 * condition set or activity) in a grid, and offers navigation to related screens. MvvmCross calls
 * Prepare first, which stores the navigation parameter; Initialize then resolves the owning
 * geotechnical asset (except for activities), sets the visibility flags and fills the grid from a
 * summary-to-item dictionary. Selecting a grid row opens that item's contents, and the commands
 * created in the constructor route to the parent, asset, new-item, set-composition and gadget
 * views. Services created during Initialize are disposed in ViewDisappeared.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;
using Cydaria.Cobalt.App.ViewModels.Gadget;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems
{
    public class ConditionItemsViewModel : MvxViewModel<ConditionItemsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;

        /// <summary>
        /// Created lazily by GetParentAsset, so they stay null for activity parents or for parent
        /// types that do not need them; ViewDisappeared disposes them with null-conditional calls
        /// for that reason.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private ConditionSetsService _conditionSetsService;

        private ConditionItemsNavParam _parameter;
        /// <summary>
        /// Maps each row summary shown in the grid to its full item, so a selected summary can be
        /// turned back into the item Id used for navigation.
        /// </summary>
        private IDictionary<ConditionItemSummary, ConditionItem> _conditionItemDictionary;
        private GeotechnicalAssetExtended _parentAsset;
        /// <summary>
        /// Filled only when the parent is a condition set, as a side effect of GetParentAsset;
        /// OpenEditSetCompositionView passes it on.
        /// </summary>
        private ConditionSetExtended _conditionSet;
        private GridViewModel _conditionItemsGrid = new GridViewModel();
        /// <summary>
        /// Starts true, but Initialize always overwrites it from the parent type and, for asset or
        /// item parents, from the asset's inspection status.
        /// </summary>
        private bool _showCreateItem = true;
        private bool _showEditSetComposition;

        public ConditionItemsViewModel(
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            IMvxNavigationService navigationService)
        {
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _navigationService = navigationService;
            ViewAssetCommand = new MvxAsyncCommand(() => OpenAssetView());
            ViewParentCommand = new MvxAsyncCommand(() => OpenParentView());
            NewConditionItemCommand = new MvxAsyncCommand(() => OpenNewConditionItemView());
            EditSetCompositionCommand = new MvxAsyncCommand(() => OpenEditSetCompositionView());
            ViewGadgetCommand = new MvxAsyncCommand(() => ViewGadget());
        }

        /// <summary>
        /// Relies on Prepare having stored _parameter, since every step reads it.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);

            // First pass: only asset and inventory-item parents can create items; condition sets
            // and activities end up false here and are not changed later.
            ShowCreateItem = (_parameter.ParentType == EntityType.GeotechnicalAsset)
                || (_parameter.ParentType == EntityType.InventoryItem);

            // Activities have no owning asset, so _parentAsset stays null for them; code that
            // reads it is reached only for the other parent types.
            if (_parameter.ParentType != EntityType.Activity)
            {
                _parentAsset = await GetParentAsset();
            }

            // Refines the first pass: new items are allowed only while the owning asset's
            // inspection is Open, e.g. an inventory item whose asset is Closed hides the create
            // button.
            if ((_parameter.ParentType == EntityType.GeotechnicalAsset)
                || (_parameter.ParentType == EntityType.InventoryItem))
            {
                ShowCreateItem = _parentAsset.InspectionStatus == InspectionStatus.Open;
            }

            // The && short-circuits, so _parentAsset is dereferenced only for condition-set
            // parents, where GetParentAsset has filled it.
            ShowEditSetComposition = _parameter.ParentType == EntityType.ConditionSet
                && _parentAsset.InspectionStatus == InspectionStatus.Open;

            _conditionItemDictionary = await _conditionItemsService.GetConditionItemsDictionaryAsync(_parameter.ParentType, _parameter.ParentId);
            // An empty dictionary yields an empty list either way, so the grid always gets a
            // non-null collection.
            var conditionItems = _conditionItemDictionary.Keys.Any() ? _conditionItemDictionary.Keys.ToList() : new List<ConditionItemSummary>();
            ConditionItemsGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ConditionItemSummary>(conditionItems);
            // Subscribed after ItemsSource is set, so row selection drives navigation through
            // ViewConditionItemContents.
            ConditionItemsGrid.PropertyChanged += ViewConditionItemContents;
            ConditionItemsGrid.DefaultSortColumn = "StartChainage";
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system back button while this list is on screen.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            // Not null-conditional: Initialize always creates this service, while the other three
            // exist only for some parent types.
            _conditionItemsService.Dispose();
            _assetsService?.Dispose();
            _inventoryItemsService?.Dispose();
            _conditionSetsService?.Dispose();
            base.ViewDisappeared();
        }
        
        /// <summary>
        /// Reacts only to changes of the grid's SelectedItems property; other property
        /// notifications are ignored.
        /// </summary>
        private void ViewConditionItemContents(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItems")
            {
                // Uses only the first selected row; a cleared selection gives null and nothing
                // happens.
                var selected = ConditionItemsGrid.SelectedItems?.Cast<ConditionItemSummary>().FirstOrDefault();
                if (selected == null)
                {
                    return;
                }
                // The summary is one of the dictionary's own keys, so the lookup finds its full
                // item. The navigation task is not awaited because this is a void event handler.
                _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(new ConditionItemContentsNavParam()
                {
                    PackageId = _parameter.PackageId,
                    ConditionItemId = _conditionItemDictionary[selected].Id,
                    ParentType = _parameter.ParentType
                });
            }
        }

        /// <summary>
        /// Called by MvvmCross before Initialize; this is where the parameter every other member
        /// reads gets stored.
        /// </summary>
        public override void Prepare(ConditionItemsNavParam parameter)
        {
            _parameter = parameter;
            base.Prepare();
        }

        public IMvxAsyncCommand ViewAssetCommand { get; private set; }

        public IMvxAsyncCommand ViewParentCommand { get; private set; }

        public IMvxAsyncCommand NewConditionItemCommand { get; private set; }

        public IMvxAsyncCommand EditSetCompositionCommand { get; private set; }

        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }

        public GridViewModel ConditionItemsGrid
        {
            get => _conditionItemsGrid;
            set => SetProperty(ref _conditionItemsGrid, value);
        }

        public bool ShowCreateItem
        {
            get => _showCreateItem;
            set => SetProperty(ref _showCreateItem, value);
        }

        public bool ShowEditSetComposition
        {
            get => _showEditSetComposition;
            private set => SetProperty(ref _showEditSetComposition, value);
        }

        /// <summary>
        /// The flags below are read-only and derived from the parent type alone, so they raise no
        /// change notification and are fixed once Prepare has run.
        /// </summary>
        public bool ShowViewAsset => _parameter.ParentType != EntityType.Activity;

        public bool ShowViewItem => _parameter.ParentType == EntityType.InventoryItem;

        public bool ShowViewActivity => _parameter.ParentType == EntityType.Activity;

        public bool ShowViewConditionSet => _parameter.ParentType == EntityType.ConditionSet;

        /// <summary>
        /// Activities are excluded because they have no owning asset to pass to the gadget view.
        /// </summary>
        public bool ShowGadget => _parameter.ParentType == EntityType.GeotechnicalAsset
                                || _parameter.ParentType == EntityType.InventoryItem
                                || _parameter.ParentType == EntityType.ConditionSet;

        public string Subtitle
        {
            get
            {
                var subtitle = "";

                // Any parent type not listed, including GeotechnicalAsset, falls to the default
                // asset label.
                switch (_parameter.ParentType)
                {
                    case EntityType.Activity:
                        subtitle = $"Activity ID {_parameter.ParentVisibleId}";
                        break;
                    case EntityType.InventoryItem:
                        subtitle = $"Inventory Item ID {_parameter.ParentVisibleId}";
                        break;
                    case EntityType.ConditionSet:
                        subtitle = $"Condition Set ID {_parameter.ParentVisibleId}";
                        break;
                    default:
                        subtitle = $"Geotechnical Asset ID {_parameter.ParentVisibleId}";
                        break;
                }

                return subtitle;
            }
        }

        /// <summary>
        /// Public, unlike the other handlers; it passes the parent identity unchanged so the new
        /// item is attached to the same parent.
        /// </summary>
        public async Task OpenNewConditionItemView()
        {
            await _navigationService.Navigate<NewConditionItemViewModel, NewConditionItemDetailsNavParam>(new NewConditionItemDetailsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentId = _parameter.ParentId,
                ParentType = _parameter.ParentType
            });
        }

        /// <summary>
        /// Uses the resolved owning asset's Id rather than ParentId, so for an inventory item or
        /// condition set it opens the asset above them.
        /// </summary>
        private async Task OpenAssetView()
        {
            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam()
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAssetId = _parentAsset.Id,
            });
        }

        private async Task OpenParentView()
        {
            // Unknown parent types fall to the default case and do not navigate.
            switch (_parameter.ParentType)
            {
                case EntityType.Activity:
                    await _navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(new ActivityContentsNavParam()
                    {
                        PackageId = _parameter.PackageId,
                        ActivityId = _parameter.ParentId
                    });
                    break;
                case EntityType.GeotechnicalAsset:
                    await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam()
                    {
                        PackageId = _parameter.PackageId,
                        GeotechnicalAssetId = _parameter.ParentId,
                    });
                    break;
                case EntityType.InventoryItem:
                    await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam()
                    {
                        PackageId = _parameter.PackageId,
                        InventoryItemId = _parameter.ParentId
                    });
                    break;
                case EntityType.ConditionSet:
                   await   _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam()
                    {
                        PackageId = _parameter.PackageId,
                        ConditionSetId = _parameter.ParentId
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passes the condition set loaded during Initialize, so this is meaningful only for
        /// condition-set parents, which is when ShowEditSetComposition can be true.
        /// </summary>
        private async Task OpenEditSetCompositionView()
        {
            await _navigationService.Navigate<ConditionSetEditSetCompositionViewModel, ConditionSetDetailsNavParam>(new ConditionSetDetailsNavParam()
            {
                PackageId = _parameter.PackageId,
                ConditionSet = _conditionSet
            });
        }

        /// <summary>
        /// Hands the owning asset, not the direct parent, to the gadget view.
        /// </summary>
        private async Task ViewGadget()
        {
            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(new GeotechnicalAssetDetailsNavParam()
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parentAsset
            });
        }

        /// <summary>
        /// Resolves the asset that owns the parent, creating the services it needs and keeping them
        /// in fields so ViewDisappeared can dispose them.
        /// </summary>
        private async Task<GeotechnicalAssetExtended> GetParentAsset()
        {
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);

            if (_parameter.ParentType == EntityType.GeotechnicalAsset)
            {
                return await _assetsService.GetAssetAsync(_parameter.ParentId);
            }
            else if (_parameter.ParentType == EntityType.InventoryItem)
            {
                _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
                var inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_parameter.ParentId);
                // Inventory items reach their asset through the nullable GeotechnicalAsset
                // reference, read with .Value, so the item must point at an asset.
                return await _assetsService.GetAssetAsync(inventoryItem.GeotechnicalAsset.Value);
            }
            else
            {
                _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
                _conditionSet = await _conditionSetsService.GetConditionSetAsync(_parameter.ParentId);
                return await _assetsService.GetAssetAsync(_conditionSet.GeotechnicalAsset.Value);
            }
        }
    }
}
