/*
 * Lists the inventory sets that belong to either a geotechnical asset or an activity, and
 * navigates from them. Prepare stores the navigation parameter, which every other member reads, so
 * it must run before Initialize and before any bound property is read. Initialize creates a
 * per-package service, loads a dictionary that maps set summaries to extended sets, and fills the
 * grid with the summaries. Selecting a row looks its summary up in that same dictionary to open
 * the set's contents. The commands open the parent, a new-set form or the gadget view, and the
 * service is disposed when the view disappears.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Models.InventorySets.NewInventorySet;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.ViewModels.InventorySets.NewInventorySet;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.ViewModels.InventorySets
{
    public class InventorySetsViewModel : MvxViewModel<InventorySetsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        /// <summary>
        /// Null until Initialize creates it from the package id; ViewDisappeared disposes it.
        /// </summary>
        private InventorySetsService _inventorySetsService;
        private InventorySetsNavParam _parameter;
        /// <summary>
        /// The grid items are built from these keys, so a selected row can be looked up here to
        /// reach its extended set without another service call.
        /// </summary>
        private IDictionary<InventorySetSummary, InventorySetExtended> _inventorySetDictionary;

        public IMvxAsyncCommand ViewParentCommand { get; private set; }
        public IMvxAsyncCommand NewInventorySetCommand { get; private set; }
        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }

        private GridViewModel _inventorySetsGrid = new GridViewModel();
        public GridViewModel InventorySetsGrid
        {
            get { return _inventorySetsGrid; }
            set { SetProperty(ref _inventorySetsGrid, value); }
        }

        private bool _showCreateSet = true;
        public bool ShowCreateSet
        {
            get { return _showCreateSet; }
            set
            {
                SetProperty(ref _showCreateSet, value);
            }
        }

        /// <summary>
        /// These computed properties dereference _parameter, so they need Prepare to have run
        /// before binding reads them.
        /// </summary>
        public bool ShowViewAsset => _parameter.ParentType == EntityType.Asset;
        public bool ShowViewActivity => _parameter.ParentType == EntityType.Activity;

        public bool ShowGadget => _parameter.ParentType == EntityType.Asset;

        /// <summary>
        /// Any parent type other than Activity gets the asset text, which reads GeotechnicalAsset.
        /// For example, an activity parent with visible id 42 gives "Activity ID 42".
        /// </summary>
        public string Subtitle => _parameter.ParentType == EntityType.Activity ? $"Activity ID {_parameter.ParentVisibleId}" : $"Geotechnical Asset ID {_parameter.GeotechnicalAsset.VisibleId}";

        public InventorySetsViewModel(IMvxNavigationService navigationService, IInventorySetsServiceFactory inventorySetsServiceFactory)
        {
            _navigationService = navigationService;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;

            // Each command is created once and wraps one of the private navigation methods below.
            ViewParentCommand = new MvxAsyncCommand(() => { return OpenParentView(); });
            NewInventorySetCommand = new MvxAsyncCommand(() => { return OpenNewInventorySetView(); });
            ViewGadgetCommand = new MvxAsyncCommand(() => { return ViewGadget(); });
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // The service is scoped to the package, and every later load goes through it.
            _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);

            // With an activity parent the first condition fails, so the create action is hidden
            // and GeotechnicalAsset is never read.
            ShowCreateSet = _parameter.ParentType == EntityType.Asset && _parameter.GeotechnicalAsset.InspectionStatus == InspectionStatus.Inspected; //For the asset type - only allowed when inspected

            // The activity branch needs ActivityId to have a value, because .Value throws
            // otherwise. The asset branch needs GeotechnicalAsset to be set.
            var inventorySetDictionary = _parameter.ParentType == EntityType.Activity ?
                await _inventorySetsService.GetActivityInventorySetsDictionaryAsync(_parameter.ActivityId.Value) :
                await _inventorySetsService.GetInventorySetsDictionaryAsync(_parameter.GeotechnicalAsset.Id);

            _inventorySetDictionary = inventorySetDictionary;

            // An empty dictionary gives an empty list, so the grid gets an empty collection rather
            // than null.
            List<InventorySetSummary> inventorySets = inventorySetDictionary.Keys.Any() ? inventorySetDictionary.Keys.ToList() : new List<InventorySetSummary>();

            InventorySetsGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<InventorySetSummary>(inventorySets);
            // The handler receives every grid property change and acts only on SelectedItems.
            InventorySetsGrid.PropertyChanged += ViewInventorySetDetails;
            InventorySetsGrid.DefaultSortColumn = nameof(InventorySetSummary.StartChainage);
        }

        private void ViewInventorySetDetails(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GridViewModel.SelectedItems))
            {
                // Fires for every SelectedItems change, including a change that leaves the
                // selection empty; an empty or null selection does not navigate. The chosen
                // summary is looked up in the dictionary to get the Id of its extended set.
                var selected = InventorySetsGrid.SelectedItems?.Cast<InventorySetSummary>().FirstOrDefault();
                if (selected == null)
                {
                    return;
                }
                // The indexer needs the selected summary to be a key of the dictionary. Rows taken
                // from this grid come from those keys, so they match.
                _navigationService.Navigate<InventorySetContentsViewModel, InventorySetContentsNavParam>(new InventorySetContentsNavParam()
                {
                    PackageId = _parameter.PackageId,
                    InventorySetId = _inventorySetDictionary[selected].Id
                });
            }
        }

        /// <summary>
        /// MvvmCross calls Prepare with the navigation parameter before Initialize, which is what
        /// the rest of the class relies on.
        /// </summary>
        public override void Prepare(InventorySetsNavParam parameter)
        {
            _parameter = parameter;
            base.Prepare();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Each time this view appears, the system back button is made visible.
            Windows.UI.Core.SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility =//show back button
                Windows.UI.Core.AppViewBackButtonVisibility.Visible;
        }

        public override void ViewDisappeared()
        {
            // This relies on Initialize having already assigned the service.
            _inventorySetsService.Dispose();
            base.ViewDisappeared();
        }

        private async Task OpenParentView()
        {
            // A parent type not listed here matches no case, and the command completes without
            // navigating.
            switch (_parameter.ParentType)
            {
                case EntityType.Asset:
                    await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam()
                    {
                        PackageId = _parameter.PackageId,
                        GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id
                    }); break;
                case EntityType.Activity:
                    await _navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(new ActivityContentsNavParam()
                    {
                        PackageId = _parameter.PackageId,
                        ActivityId = _parameter.ActivityId.Value,
                    }); break;
            }
        }

        private async Task OpenNewInventorySetView()
        {
            // The new set is tied to the asset's id, which fits ShowCreateSet being true only for
            // asset parents.
            await _navigationService.Navigate<NewInventorySetDetailsFormViewModel, NewInventorySetDetailsNavParam>(new NewInventorySetDetailsNavParam()
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id
            });
        }

        private async Task ViewGadget()
        {
            // The whole asset object is passed on rather than just its id, and this matches
            // ShowGadget being true only for asset parents.
            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(new GeotechnicalAssetDetailsNavParam()
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parameter.GeotechnicalAsset
            });
        }
    }
}
