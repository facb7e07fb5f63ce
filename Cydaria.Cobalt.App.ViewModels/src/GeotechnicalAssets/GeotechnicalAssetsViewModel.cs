/*
 * Lists the geotechnical assets of one package, or of one activity within it, in a grid and
 * navigates from there to related pages. MvvmCross calls Prepare with the navigation parameter and
 * then Initialize, which loads the package, creates an assets service for its id and fills the
 * grid from either all of the package's assets or only the activity's. The summary-to-asset
 * dictionary loaded there is shared with the grid's selection handler, which turns a chosen row
 * into a details navigation. Each time the view appears, a sync-status dialog is raised if the
 * parameter carries both sync counts, and when the view disappears the assets service is disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Geometry;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.NewGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Models.Packages.ExistingPackage;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.NewGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Windows.UI.Core;
using GeotechnicalAsset = Cydaria.Cobalt.SDK.Models.Geotechnical.Assets.GeotechnicalAsset;

namespace Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets
{
    public class GeotechnicalAssetsViewModel : MvxViewModel<GeotechnicalAssetsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IPackagesService _packagesService;

        /// <summary>
        /// Created per package in Initialize and disposed in ViewDisappeared, so it is only usable
        /// between those two calls.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;

        private Package _package;
        private GeotechnicalAssetsNavParam _parameter;
        /// <summary>
        /// Keys are the summaries shown as grid rows, and values are the full assets whose Id is
        /// needed to open a details page.
        /// </summary>
        private IDictionary<GeotechnicalAssetSummary, GeotechnicalAssetExtended> _assetDictionary;

        #region Properties

        public IMvxAsyncCommand ViewPackageCommand { get; private set; }
        public IMvxAsyncCommand ViewActivityCommand { get; private set; }
        public IMvxAsyncCommand MapViewCommand { get; private set; }
        public IMvxAsyncCommand NewGeotechnicalAssetCommand { get; private set; }

        /// <summary>
        /// The view subscribes to this interaction and shows each raised message as a dialog.
        /// </summary>
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        private GridViewModel _geotechnicalAssetsGrid = new GridViewModel();
        public GridViewModel GeotechnicalAssetsGrid
        {
            get => _geotechnicalAssetsGrid;
            set => SetProperty(ref _geotechnicalAssetsGrid, value);
        }

        /// <summary>
        /// True only when the page lists a whole package; an activity-scoped listing hides the
        /// asset buttons.
        /// </summary>
        public bool ShowAssetButtons => _parameter.ActivityId == null;

        /// <summary>
        /// If the package has not loaded yet, concatenating null leaves just "Package ".
        /// </summary>
        public string Subtitle => "Package " + _package?.Title;

        #endregion

        public GeotechnicalAssetsViewModel(IMvxNavigationService navigationService, IGeotechnicalAssetsServiceFactory assetsServiceFactory, IPackagesService packagesService)
        {
            _navigationService = navigationService;
            _assetsServiceFactory = assetsServiceFactory;
            _packagesService = packagesService;

            // Each command only wraps a navigation method and does not check page state before
            // running.
            ViewPackageCommand = new MvxAsyncCommand(() => OpenPackageView());
            ViewActivityCommand = new MvxAsyncCommand(() => OpenActivityView());
            MapViewCommand = new MvxAsyncCommand(() => OpenMapView());
            NewGeotechnicalAssetCommand = new MvxAsyncCommand(() => OpenNewGeotechnicalAssetView());
        }

        #region Lifecycle
        public override void Prepare(GeotechnicalAssetsNavParam parameter)
        {
            base.Prepare();
            // Stored for Initialize and the navigation methods, which all read the package id and
            // optional activity id from it.
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Get package 
            _package = await _packagesService.GetPackageAsync(_parameter.PackageId);
            // The service is keyed by the same package id as the fetch above and is the instance
            // disposed when the view disappears.
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);

            // A null ActivityId selects the package-wide dictionary; otherwise only assets
            // belonging to that activity are loaded.
            _assetDictionary = _parameter.ActivityId == null
                ? await _assetsService.GetAssetsDictionaryAsync()
                : await _assetsService.GetActivityAssetsDictionaryAsync(_parameter.ActivityId.Value);
            // The grid receives a list in both branches, an empty one when the dictionary has no
            // entries.
            var assets = _assetDictionary.Keys.Any() ? _assetDictionary.Keys.ToList() : new List<GeotechnicalAssetSummary>();

            // The rows are these summary objects themselves, so a selected row can be used
            // directly as a dictionary key.
            GeotechnicalAssetsGrid.ItemsSource = new ObservableCollection<GeotechnicalAssetSummary>(assets);
            // Subscribed after the items are set; the handler reacts only to changes of
            // SelectedItems.
            GeotechnicalAssetsGrid.PropertyChanged += ViewGeotechnicalAssetContents;
            // Rows start out sorted by the summary's ID column.
            GeotechnicalAssetsGrid.DefaultSortColumn = nameof(GeotechnicalAssetSummary.ID);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Makes the title-bar back button visible for the current view.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Visible;
            // Runs on every appearance, so returning to this page raises the sync dialog again
            // while the parameter still holds both counts.
            ViewInformationDialog();
        }

        public override void ViewDisappeared()
        {
            // _assetsService is created in Initialize, so it may still be null here if the view
            // disappears before Initialize has finished.
            _assetsService?.Dispose();
            base.ViewDisappeared();
        }
        #endregion

        public void ViewInformationDialog()
        {
            // Both counts must be present; if either is null no dialog is raised.
            if (_parameter.AssetsToBeSyncedCount != null && _parameter.SyncedAssetsCount != null)
            {
                // For example, 3 synced of 5 to be synced gives the message "3/5 assets synced!".
                // The empty callback means dismissing the dialog triggers nothing.
                var informationMessage = new InformationMessage
                {
                    Title = "Sync status",
                    Message = _parameter.SyncedAssetsCount.ToString() + "/" + _parameter.AssetsToBeSyncedCount + " assets synced!",
                    Callback = () => { }
                };

                _informationInteraction.Raise(informationMessage);
            }
        }

        private async Task OpenPackageView()
        {
            var packageContentsNavParam = new PackageContentsNavParam
            {
                PackageId = _parameter.PackageId
            };
            await _navigationService.Navigate<PackageContentsViewModel, PackageContentsNavParam>(packageContentsNavParam);
        }

        private async Task OpenActivityView()
        {
            // Requires an ActivityId; reading Value when it is null throws
            // InvalidOperationException, so this command fits only the activity-scoped listing.
            var activityNavParam = new ActivityContentsNavParam
            {
                PackageId = _parameter.PackageId,
                ActivityId = _parameter.ActivityId.Value
            };
            await _navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(activityNavParam);
        }

        private async Task OpenMapView()
        {
            // The map page receives only the package id, not the activity id.
            var packageMapNavParam = new PackageMapNavParam()
            {
                PackageId = _parameter.PackageId
            };

            await _navigationService.Navigate<PackageMapViewModel, PackageMapNavParam>(packageMapNavParam);
        }

        /// <summary>
        /// Public, so it can be called directly as well as through NewGeotechnicalAssetCommand; the
        /// new-asset page needs only the package id.
        /// </summary>
        public async Task OpenNewGeotechnicalAssetView()
        {
            var geotechnicalAssetDetailsParam = new NewGeotechnicalAssetDetailsNavParam
            {
                PackageId = _parameter.PackageId
            };

            await _navigationService.Navigate<NewGeotechnicalAssetViewModel, NewGeotechnicalAssetDetailsNavParam>(geotechnicalAssetDetailsParam);
        }

        private void ViewGeotechnicalAssetContents(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_geotechnicalAssetsGrid.SelectedItems))
            {
                // Only the first selected row is used when several are selected.
                var selectedAsset = _geotechnicalAssetsGrid.SelectedItems?.Cast<GeotechnicalAssetSummary>().FirstOrDefault();
                if (selectedAsset == null)
                    return;
                var geotechnicalAssetContentsParam = new GeotechnicalAssetContentsNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAssetId = _assetDictionary[selectedAsset].Id
                };
                // Selecting an asset opens its details page keyed by the asset's own Id, looked up
                // through the summary-to-asset dictionary. The navigation task is not awaited,
                // because a property-changed handler cannot await. An empty or null selection is
                // ignored, and a summary not in the dictionary throws KeyNotFoundException.
                _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(geotechnicalAssetContentsParam);
            }
        }
    }
}
