/*
 * Lists the inventory items that belong to a parent entity (a geotechnical asset, an inventory set
 * or an activity) in a grid, and links to views of related records. MvvmCross calls Prepare first,
 * which stores the navigation parameter. Initialize then creates package-scoped services. Unless
 * the parent is an activity, it loads the parent asset, either directly or through the inventory
 * set's asset. It sets the button flags from that asset's inspection status and fills the grid
 * with item summaries. Picking a grid row resolves the full item through a summary-to-item
 * dictionary and opens its contents. ViewDisappeared disposes the services that Initialize
 * created.
 */
namespace Cydaria.Cobalt.App.ViewModels.InventoryItems
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Cydaria.Cobalt.App.Models;
    using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
    using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
    using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
    using Cydaria.Cobalt.App.Models.InventoryItems;
    using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
    using Cydaria.Cobalt.App.Models.InventoryItems.NewInventoryItem;
    using Cydaria.Cobalt.App.Models.InventorySets;
    using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
    using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
    using Cydaria.Cobalt.App.Services.InventoryItems;
    using Cydaria.Cobalt.App.Services.InventorySets;
    using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
    using Cydaria.Cobalt.App.ViewModels.Gadget;
    using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
    using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
    using Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem;
    using Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet;
    using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
    using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
    using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;

    public class InventoryItemsViewModel : MvxViewModel<InventoryItemsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;

        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        /// <summary>
        /// Created in GetParentAsset, so it stays null for activity parents; that is why
        /// ViewDisappeared disposes it with a null-conditional call.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private GridViewModel _inventoryItemsGrid = new GridViewModel();
        private bool _showCreateItem = true;
        private InventoryItemsNavParam _parameter;
        /// <summary>
        /// Keys are the exact summary instances placed in the grid, so a selected row can be used
        /// directly as a key to reach the full item and its Id.
        /// </summary>
        private IDictionary<InventoryItemSummary, InventoryItem> _inventoryItemDictionary;
        /// <summary>
        /// For an inventory set parent this holds the set's asset, not the set itself; it stays
        /// null for activity parents.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;
        private InventorySetsService _inventorySetsService;
        /// <summary>
        /// Assigned only when the parent is an inventory set, and is passed as an object to the
        /// edit-composition view.
        /// </summary>
        private InventorySetExtended _inventorySet;
        private bool _showEditSetComposition;

        public InventoryItemsViewModel(IGeotechnicalAssetsServiceFactory assetsServiceFactory, IInventoryItemsServiceFactory inventoryItemsServiceFactory, IInventorySetsServiceFactory inventorySetsServiceFactory, IMvxNavigationService navigationService)
        {
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _navigationService = navigationService;

            ViewAssetCommand = new MvxAsyncCommand(() => OpenAssetView());
            ViewParentCommand = new MvxAsyncCommand(() => OpenParentView());
            NewInventoryItemCommand = new MvxAsyncCommand(() => OpenNewInventoryItemView());
            EditSetCompositionCommand = new MvxAsyncCommand(() => OpenEditSetCompositionView());
            ViewGadgetCommand = new MvxAsyncCommand(() => ViewGadget());
        }

        public IMvxAsyncCommand ViewAssetCommand { get; private set; }

        public IMvxAsyncCommand ViewParentCommand { get; private set; }

        public IMvxAsyncCommand NewInventoryItemCommand { get; private set; }

        public IMvxAsyncCommand EditSetCompositionCommand { get; private set; }

        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }

        public GridViewModel InventoryItemsGrid
        {
            get => _inventoryItemsGrid;
            set => SetProperty(ref _inventoryItemsGrid, value);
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
        /// These flags read _parameter, so they are only valid after Prepare has run. Asset and
        /// inventory set parents both have a loaded asset, which is why both show the asset link.
        /// </summary>
        public bool ShowViewAsset => _parameter.ParentType != EntityType.Activity;

        public bool ShowViewActivity => _parameter.ParentType == EntityType.Activity;

        public bool ShowViewInventorySet => _parameter.ParentType == EntityType.InventorySet;

        public bool ShowGadget => _parameter.ParentType == EntityType.GeotechnicalAsset ||
                                  _parameter.ParentType == EntityType.InventorySet;

        /// <summary>
        /// For example, ParentType InventorySet with ParentVisibleId 42 gives "Inventory Set ID
        /// 42". Any type other than Activity or InventorySet falls through to the geotechnical
        /// asset text.
        /// </summary>
        public string Subtitle
        {
            get
            {
                if (_parameter.ParentType == EntityType.Activity)
                {
                    return $"Activity ID {_parameter.ParentVisibleId}";
                }

                if (_parameter.ParentType == EntityType.InventorySet)
                {
                    return $"Inventory Set ID {_parameter.ParentVisibleId}";
                }

                return $"Geotechnical Asset ID {_parameter.ParentVisibleId}";
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Created before any branch because the item dictionary is loaded through it for every
            // parent type.
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);

            // Only asset parents can create items; for them the flag is narrowed below once the
            // asset's inspection status is known.
            ShowCreateItem = _parameter.ParentType == EntityType.GeotechnicalAsset;

            if (_parameter.ParentType != EntityType.Activity)
            {
                _parentAsset = await GetParentAsset();
            }

            if (_parameter.ParentType == EntityType.GeotechnicalAsset)
            {
                ShowCreateItem = _parentAsset.InspectionStatus == InspectionStatus.InProgress;
            }

            // For a set parent, _parentAsset is the set's asset, so editing the composition is
            // allowed only while that asset's inspection is in progress.
            ShowEditSetComposition = _parameter.ParentType == EntityType.InventorySet &&
                                     _parentAsset.InspectionStatus == InspectionStatus.InProgress;

            _inventoryItemDictionary = await _inventoryItemsService.GetInventoryItemsDictionaryAsync(_parameter.ParentType, _parameter.ParentId);

            // Either branch yields a list; an empty dictionary gives an empty grid rather than a
            // null source.
            var inventoryItemsList = _inventoryItemDictionary.Keys.Any() ?
                 _inventoryItemDictionary.Keys.ToList() :
                 new List<InventoryItemSummary>();

            InventoryItemsGrid.ItemsSource = new ObservableCollection<InventoryItemSummary>(inventoryItemsList);

            // Row selection reaches this class through the grid's property-change notifications
            // rather than through a command.
            InventoryItemsGrid.PropertyChanged += ViewInventoryItemContents;

            InventoryItemsGrid.DefaultSortColumn = nameof(InventoryItemSummary.StartChainage);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system back button while this view is shown.
            Windows.UI.Core.SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = Windows.UI.Core.AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            // No null check is used here because Initialize always creates this service, unlike
            // the other two, which depend on the parent type.
            _inventoryItemsService.Dispose();

            _assetsService?.Dispose();
            _inventorySetsService?.Dispose();

            base.ViewDisappeared();
        }

        /// <summary>
        /// Reacts only to changes of SelectedItems and uses only the first selected summary. An
        /// empty or null selection leaves the view unchanged. The navigation call is not awaited,
        /// since this is a synchronous event handler.
        /// </summary>
        private void ViewInventoryItemContents(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(InventoryItemsGrid.SelectedItems))
            {
                var selected = InventoryItemsGrid.SelectedItems?.Cast<InventoryItemSummary>().FirstOrDefault();
                if (selected == null)
                {
                    return;
                }

                // The item Id comes from the full InventoryItem in the dictionary, not from the
                // summary. The parent type is forwarded so that the contents view knows the
                // context.
                _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam() { InventoryItemId = _inventoryItemDictionary[selected].Id, ParentType = _parameter.ParentType, PackageId = _parameter.PackageId });
            }
        }

        public override void Prepare(InventoryItemsNavParam parameter)
        {
            // Stored before base.Prepare, because Initialize and every Show flag read it and
            // MvvmCross runs Initialize after Prepare.
            _parameter = parameter;
            base.Prepare();
        }

        private async Task OpenNewInventoryItemView()
        {
            // ParentId is sent as an asset id; this is valid because ShowCreateItem is only true
            // when the parent is a geotechnical asset.
            await _navigationService.Navigate<NewInventoryItemViewModel, NewInventoryItemDetailsNavParam>(new NewInventoryItemDetailsNavParam { GeotechnicalAssetId = _parameter.ParentId, PackageId = _parameter.PackageId });
        }

        private async Task OpenAssetView()
        {
            // Uses the loaded asset's Id, so for an inventory set parent this opens the set's
            // asset rather than the set.
            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam { GeotechnicalAssetId = _parentAsset.Id, PackageId = _parameter.PackageId });
        }

        /// <summary>
        /// Sends the user to the record this list was opened from; a parent type not listed here
        /// leads to no navigation.
        /// </summary>
        private async Task OpenParentView()
        {
            switch (_parameter.ParentType)
            {
                case EntityType.Activity:
                    await _navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(new ActivityContentsNavParam { ActivityId = _parameter.ParentId, PackageId = _parameter.PackageId });
                    break;
                case EntityType.InventorySet:
                    await _navigationService.Navigate<InventorySetContentsViewModel, InventorySetContentsNavParam>(new InventorySetContentsNavParam { InventorySetId = _parameter.ParentId, PackageId = _parameter.PackageId });
                    break;
                case EntityType.GeotechnicalAsset:
                    await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam { GeotechnicalAssetId = _parameter.ParentId, PackageId = _parameter.PackageId });
                    break;
            }
        }

        private async Task OpenEditSetCompositionView()
        {
            // Hands over the inventory set already loaded in GetParentAsset, so the next view does
            // not need to fetch it again.
            await _navigationService.Navigate<InventorySetEditSetCompositionViewModel, InventorySetDetailsNavParam>(new InventorySetDetailsNavParam { InventorySet = _inventorySet, PackageId = _parameter.PackageId });
        }

        private async Task ViewGadget()
        {
            // The gadget view receives the parent asset; for a set parent this is the asset the
            // set belongs to, matching ShowGadget.
            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(new GeotechnicalAssetDetailsNavParam { GeotechnicalAsset = _parentAsset, PackageId = _parameter.PackageId });
        }

        /// <summary>
        /// Always creates the assets service. An asset parent is fetched by ParentId. A set parent
        /// is fetched first and cached in _inventorySet, and then its GeotechnicalAsset reference
        /// selects the asset. Any parent type other than GeotechnicalAsset takes the set path, so
        /// callers must not call this for activities.
        /// </summary>
        private async Task<GeotechnicalAssetExtended> GetParentAsset()
        {
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            if (_parameter.ParentType == EntityType.GeotechnicalAsset)
            {
                return await _assetsService.GetAssetAsync(_parameter.ParentId);
            }

            // Created only on the set path, which is why ViewDisappeared disposes it with a
            // null-conditional call.
            _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _inventorySet = await _inventorySetsService.GetInventorySetAsync(_parameter.ParentId);

            return await _assetsService.GetAssetAsync(_inventorySet.GeotechnicalAsset.Value);
        }
    }
}
