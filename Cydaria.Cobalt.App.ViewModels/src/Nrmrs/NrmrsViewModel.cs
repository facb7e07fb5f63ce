/*
 * Shows the NRMR records attached to one parent entity of a package (an inventory item, condition
 * item or condition set) and opens related screens from there. MvvmCross calls Prepare first,
 * which stores the navigation parameter that every other member reads. Initialize then creates the
 * per-package services, sets the subtitle, finds the owning geotechnical asset and fills the grid
 * from a dictionary that maps summaries to full records. Picking a grid row looks the summary up
 * in that dictionary and opens its details, and the three commands open the asset, the parent or a
 * new-record form. ViewDisappeared disposes the services created during Initialize.
 */
namespace Cydaria.Cobalt.App.ViewModels.Nrmrs
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Cydaria.Cobalt.App.Models;
    using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
    using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
    using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
    using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
    using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
    using Cydaria.Cobalt.App.Models.Nrmrs;
    using Cydaria.Cobalt.App.Models.Nrmrs.ExistingNrmr;
    using Cydaria.Cobalt.App.Models.Nrmrs.NewNrmr;
    using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
    using Cydaria.Cobalt.App.Services.InventoryItems;
    using Cydaria.Cobalt.App.Services.ConditionItems;
    using Cydaria.Cobalt.App.Services.ConditionSets;
    using Cydaria.Cobalt.App.Services.Nrmrs;
    using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
    using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
    using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
    using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
    using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
    using Cydaria.Cobalt.App.ViewModels.Nrmrs.NewNrmr;
    using Cydaria.Cobalt.App.ViewModels.Nrmrs.ExistingNrmr;
    using MvvmCross.Commands;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;
    using Windows.UI.Core;

    public class NrmrsViewModel : MvxViewModel<NrmrsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly INrmrsServiceFactory _nrmrsServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;

        /// <summary>
        /// These services are created per package inside Initialize and GetParentAsset rather than
        /// injected; the inventory, condition item and condition set services are created only when
        /// the parent type needs them, so they can stay null.
        /// </summary>
        private NrmrsService _nrmrsService;
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private ConditionSetsService _conditionSetsService;

        private GridViewModel _nrmrsGrid = new GridViewModel();

        private GeotechnicalAssetExtended _parentAsset;
        private NrmrsNavParam _parameter;
        /// <summary>
        /// Grid rows are the keys of this dictionary, and a selected row is used as the key to
        /// fetch the full record passed to the details screen.
        /// </summary>
        private IDictionary<NrmrSummary, NrmrExtended> _nrmrDictionary;


        private bool _showCreateNrmr;
        private string _subtitle;

        public IMvxAsyncCommand ViewAssetCommand { get; private set; }

        public IMvxAsyncCommand ViewParentCommand { get; private set; }

        public IMvxAsyncCommand NewNrmrCommand { get; private set; }

        public GridViewModel NrmrsGrid
        {
            get => _nrmrsGrid;
            set
            {
                SetProperty(ref _nrmrsGrid, value);
            }
        }

        public bool ShowCreateNrmr
        {
            get => _showCreateNrmr;
            set
            {
                SetProperty(ref _showCreateNrmr, value);
            }
        }

        public string Subtitle
        {
            get => _subtitle;
            set
            {
                SetProperty(ref _subtitle, value);
            }
        }

        /// <summary>
        /// These read _parameter, so they depend on Prepare having run; for a known parent type
        /// exactly one of them is true, otherwise none is.
        /// </summary>
        public bool ShowViewInventoryItem => _parameter.ParentType == EntityType.InventoryItem;
        public bool ShowViewConditionItem => _parameter.ParentType == EntityType.ConditionItem;
        public bool ShowViewConditionSet => _parameter.ParentType == EntityType.ConditionSet;

        public NrmrsViewModel(
            IMvxNavigationService navigationService,
            INrmrsServiceFactory nrmrsServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory)
        {
            _navigationService = navigationService;
            _nrmrsServiceFactory = nrmrsServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;

            // Each command wraps a private navigation method, so binding a button only triggers
            // navigation and holds no logic of its own.
            ViewAssetCommand = new MvxAsyncCommand(async () => await OpenAssetView());

            ViewParentCommand = new MvxAsyncCommand(async () => await OpenParentView());

            NewNrmrCommand = new MvxAsyncCommand(async () => await OpenNewNrmrView());
        }

        /// <summary>
        /// Relies on _parameter, which Prepare sets before Initialize is called.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            _nrmrsService = _nrmrsServiceFactory.Create(_parameter.PackageId);

            // For any parent type other than these three, Subtitle is left null.
            switch (_parameter.ParentType)
            {
                case EntityType.InventoryItem:
                    Subtitle = $"Inventory Item ID {_parameter.ParentVisibleId}";
                    break;
                case EntityType.ConditionItem:
                    Subtitle = $"Condition Item ID {_parameter.ParentVisibleId}";
                    break;
                case EntityType.ConditionSet:
                    Subtitle = $"Condition Set ID {_parameter.ParentVisibleId}";
                    break;
            }

            // GetParentAsset also creates _assetsService and whichever parent service it needs,
            // which ViewDisappeared later disposes; creating NRMRs is offered only while the
            // owning asset's inspection is IN_PROGRESS.
            _parentAsset = await GetParentAsset();
            ShowCreateNrmr = _parentAsset.InspectionStatus == InspectionStatus.IN_PROGRESS;

            _nrmrDictionary = await _nrmrsService.GetNrmrsDictionaryAsync(_parameter.ParentType, _parameter.ParentId);
            // An empty dictionary gives an empty grid; otherwise the grid holds exactly the
            // dictionary's keys, which keeps the later lookup in ViewNrmrDetails valid.
            var items = _nrmrDictionary.Keys.Any() ? _nrmrDictionary.Keys.ToList() : new List<NrmrSummary>();
            NrmrsGrid.ItemsSource = new ObservableCollection<NrmrSummary>(items);

            // Receives every property change on the grid; ViewNrmrDetails ignores all but
            // selection changes.
            NrmrsGrid.PropertyChanged += ViewNrmrDetails;

            NrmrsGrid.DefaultSortColumn = "ID";
        }


        public override void Prepare(NrmrsNavParam parameter)
        {
            _parameter = parameter;
            base.Prepare();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// _nrmrsService and _assetsService are disposed directly because Initialize always creates
        /// both; the other three use ?. because only the branch matching the parent type created
        /// them.
        /// </summary>
        public override void ViewDisappeared()
        {
            _nrmrsService.Dispose();
            _assetsService.Dispose();
            _inventoryItemsService?.Dispose();
            _conditionItemsService?.Dispose();
            _conditionSetsService?.Dispose();
            base.ViewDisappeared();
        }

        private async Task OpenAssetView()
        {
            // Uses the asset resolved during Initialize, so this command needs Initialize to have
            // finished.
            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam { PackageId = _parameter.PackageId, GeotechnicalAssetId = _parentAsset.Id });
        }

        private async Task OpenParentView()
        {
            // Navigates back to whichever entity owns these NRMRs; an unknown parent type does
            // nothing.
            switch (_parameter.ParentType)
            {
                case EntityType.InventoryItem:
                    await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam { PackageId = _parameter.PackageId, InventoryItemId = _parameter.ParentId });
                    break;
                case EntityType.ConditionItem:
                    await _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(new ConditionItemContentsNavParam { PackageId = _parameter.PackageId, ConditionItemId = _parameter.ParentId });
                    break;
                case EntityType.ConditionSet:
                    await _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam { PackageId = _parameter.PackageId, ConditionSetId = _parameter.ParentId });
                    break;
            }
        }

        private async Task OpenNewNrmrView()
        {
            // The parent's type, ids and visible id are passed on so that the new NRMR form can
            // attach the record to the same parent.
            await _navigationService.Navigate<NewNrmrDetailsFormViewModel, NewNrmrDetailsNavParam>(new NewNrmrDetailsNavParam { PackageId = _parameter.PackageId, ParentType = _parameter.ParentType, ParentId = _parameter.ParentId, ParentVisibleId = _parameter.ParentVisibleId });
        }

        /// <summary>
        /// With several rows selected only the first is opened, and a null or empty selection
        /// returns without navigating.
        /// </summary>
        private void ViewNrmrDetails(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(NrmrsGrid.SelectedItems))
            {
                var selected = NrmrsGrid.SelectedItems?.Cast<NrmrSummary>().FirstOrDefault();
                if (selected == null)
                {
                    return;
                }

                // The navigation task is not awaited because this is a synchronous event handler,
                // so it runs on after the handler returns.
                _navigationService.Navigate<NrmrDetailsViewModel, NrmrDetailsNavParam>(new NrmrDetailsNavParam { PackageId = _parameter.PackageId, Nrmr = _nrmrDictionary[selected], ParentType = _parameter.ParentType, ParentId = _parameter.ParentId, ParentVisibleId = _parameter.ParentVisibleId });
            }
        }

        /// <summary>
        /// Walks from the parent up to its geotechnical asset. For example, a condition item with
        /// no asset of its own but with inventory item 7 leads to inventory item 7, and that item's
        /// asset id is then used.
        /// </summary>
        private async Task<GeotechnicalAssetExtended> GetParentAsset()
        {
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            switch (_parameter.ParentType)
            {
                case EntityType.ConditionSet:
                    _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
                    var conditionSet = await _conditionSetsService.GetConditionSetAsync(_parameter.ParentId);
                    // Nullable.Value throws if the condition set carries no asset id, so this path
                    // expects the link to be present.
                    return await _assetsService.GetAssetAsync(conditionSet.GeotechnicalAsset.Value);

                case EntityType.InventoryItem:
                    _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
                    var inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_parameter.ParentId);
                    return await _assetsService.GetAssetAsync(inventoryItem.GeotechnicalAsset.Value);

                case EntityType.ConditionItem:
                    _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
                    var conditionItem = await _conditionItemsService.GetConditionItemAsync(_parameter.ParentId);
                    // A condition item can link to an asset directly or only through an inventory
                    // item, which is why both paths are handled.
                    if (conditionItem.GeotechnicalAsset.HasValue)
                    {
                        return await _assetsService.GetAssetAsync(conditionItem.GeotechnicalAsset.Value);
                    }
                    else
                    {
                        // The inventory items service is created here only for this fallback;
                        // ViewDisappeared disposes it like the others.
                        _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
                        var inventoryItemForConditionItem = await _inventoryItemsService.GetInventoryItemAsync(conditionItem.InventoryItem.Value);
                        return await _assetsService.GetAssetAsync(inventoryItemForConditionItem.GeotechnicalAsset.Value);
                    }

                default:
                    // For any other parent type, ParentId is taken to be the asset id itself.
                    return await _assetsService.GetAssetAsync(_parameter.ParentId);
            }
        }
    }
}
