/*
 * Lists the slope geometries that belong to either a geotechnical asset or an activity, as chosen
 * by the navigation parameter. Prepare stores that parameter, and Initialize then creates
 * package-scoped services, loads a dictionary keyed by grid summary rows, fills the grid and sets
 * which create buttons show. Selecting a row looks up its full record in the dictionary and opens
 * its contents. The commands open the parent, a new intermediate or end geometry, or the gadget
 * view. The services are disposed when the view disappears.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.Models.SlopeGeometries.NewSlopeGeometry;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries.NewSlopeGeometry;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.SlopeGeometries
{
    public class SlopeGeometriesViewModel : MvxViewModel<SlopeGeometriesNavParam>
    {
        private readonly IMvxNavigationService _navigationService;

        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private GeotechnicalAssetsService _assetsService;
        private SlopeGeometriesService _slopeGeometriesService;

        public IMvxAsyncCommand ViewParentCommand { get; private set; }
        public IMvxAsyncCommand NewSlopeGeometryCommand { get; private set; }
        public IMvxAsyncCommand NewEndSlopeGeometryCommand { get; private set; }
        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }

        private SlopeGeometriesNavParam _parameter;

        public GridViewModel SlopeGeometriesGrid { get => _slopeGeometriesGrid; set => SetProperty(ref _slopeGeometriesGrid, value); }

        /// <summary>
        /// Maps each summary row to its full record. The grid is filled from these same keys, so a
        /// selected row can be used directly as a lookup key.
        /// </summary>
        private IDictionary<SlopeGeometrySummary, SlopeGeometryExtended> _slopeGeometryDictionary;
        /// <summary>
        /// Loaded only for asset parents, so it stays null when the parent is an activity.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;

        private GridViewModel _slopeGeometriesGrid = new GridViewModel();

        private bool _showCreateIntermSlope;
        public bool ShowCreateIntermSlope { get => _showCreateIntermSlope; set => SetProperty(ref _showCreateIntermSlope, value); }

        /// <summary>
        /// Stays false until the dictionary is loaded, because Initialize raises its change only
        /// after loading.
        /// </summary>
        public bool ShowCreateEndSlope {
            get {
                // True only for an asset parent with no "End" summary. For example, two
                // "Intermediate" rows give true, but once one "End" row exists it gives false.
                if (_slopeGeometryDictionary != null &&
                    _slopeGeometryDictionary.Keys != null &&
                    !_slopeGeometryDictionary.Keys.Any(s => s.Type == "End"))
                {
                    return _parameter.ParentType == EntityType.Asset;
                }
                return false;
            }
        }

        public bool ShowViewAsset { get => _parameter.ParentType == EntityType.Asset; }
        public bool ShowViewActivity { get => _parameter.ParentType == EntityType.Activity; }
        /// <summary>
        /// For an activity whose visible id is 42, this gives "Activity ID 42".
        /// </summary>
        public string Subtitle { get => _parameter.ParentType == EntityType.Activity ? $"Activity ID {_parameter.ParentVisibleId}" : $"Geotechnical Asset ID {_parameter.ParentVisibleId}"; }

        public SlopeGeometriesViewModel(IMvxNavigationService navigationService, IGeotechnicalAssetsServiceFactory assetsServiceFactory, ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory)
        {
            _navigationService = navigationService;

            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;

            ViewParentCommand = new MvxAsyncCommand(() => OpenParentView());

            // These type strings are passed straight through, and "End" is the value
            // ShowCreateEndSlope checks for.
            NewSlopeGeometryCommand = new MvxAsyncCommand(() => OpenNewSlopeGeometryView("Intermediate"));
            NewEndSlopeGeometryCommand = new MvxAsyncCommand(() => OpenNewSlopeGeometryView("End"));

            ViewGadgetCommand = new MvxAsyncCommand(() => ViewGadget());
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Depends on Prepare having already stored _parameter, because the service is scoped
            // to the package id.
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);

            // Activity parents are looked up by ActivityId and asset parents by ParentId.
            _slopeGeometryDictionary = _parameter.ParentType == EntityType.Activity
                ? await _slopeGeometriesService.GetActivitySlopeGeometriesDictionaryAsync(_parameter.ActivityId.Value)
                : await _slopeGeometriesService.GetSlopeGeometriesDictionaryAsync(_parameter.ParentId);
            // ShowCreateEndSlope is computed rather than stored, so bindings must be told once the
            // dictionary is set.
            await RaisePropertyChanged(nameof(ShowCreateEndSlope));

            // set the intermediate slope visibility
            ShowCreateIntermSlope = _parameter.ParentType == EntityType.Asset;

            // For asset parents, the true set above is replaced by the asset's inspection status,
            // so intermediate creation shows only while inspection is in progress. For activity
            // parents it stays false.
            if (_parameter.ParentType == EntityType.Asset)
            {
                _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
                _parentAsset = await _assetsService.GetAssetAsync(_parameter.ParentId);

                // set the intermediate slope visibility
                ShowCreateIntermSlope = _parentAsset.InspectionStatus == InspectionStatus.InProgress;
            }

            // An empty dictionary yields an empty list, so the grid always gets a collection.
            var slopeGeometries = _slopeGeometryDictionary.Keys.Any()
                ? _slopeGeometryDictionary.Keys.ToList()
                : new List<SlopeGeometrySummary>();

            SlopeGeometriesGrid.ItemsSource = new ObservableCollection<SlopeGeometrySummary>(slopeGeometries);
            // Every grid property change reaches the handler, which filters for selection changes
            // itself.
            SlopeGeometriesGrid.PropertyChanged += ViewSlopeGeometryContents;
            // Rows are sorted by Chainage unless the user picks another column.
            SlopeGeometriesGrid.DefaultSortColumn = nameof(SlopeGeometrySummary.Chainage);
        }

        private void ViewSlopeGeometryContents(object sender, PropertyChangedEventArgs e)
        {
            #region subscribe to selected item updates only
            if (e.PropertyName != nameof(SlopeGeometriesGrid.SelectedItems))
            {
                return;
            }
            #endregion

            // When several rows are selected, only the first is opened. A cleared selection gives
            // null and does nothing.
            var selected = SlopeGeometriesGrid.SelectedItems?.Cast<SlopeGeometrySummary>().FirstOrDefault();
            if (selected == null)
            {
                return;
            }

            // An event handler cannot await, so the navigation task is discarded and any failure
            // in it is not observed here.
            _ = _navigationService.Navigate<SlopeGeometryContentsViewModel, SlopeGeometryContentsNavParam>(new SlopeGeometryContentsNavParam()
            {
                PackageId = _parameter.PackageId,
                SlopeGeometryId = _slopeGeometryDictionary[selected].Id
            });
        }

        public override void Prepare(SlopeGeometriesNavParam parameter)
        {
            // MvvmCross calls Prepare before Initialize, which is why Initialize can read
            // _parameter.
            _parameter = parameter;

            base.Prepare();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Hides the system back button while this view is shown, so leaving goes through the
            // view's own commands.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            // The slope geometry service is always created in Initialize, but the assets service
            // exists only for asset parents, hence the null-conditional call.
            _slopeGeometriesService.Dispose();

            _assetsService?.Dispose();

            base.ViewDisappeared();
        }

        public async Task OpenNewSlopeGeometryView(string slopeGeometryType)
        {
            // ParentId is sent as the asset id. Both create buttons are shown only for asset
            // parents.
            await _navigationService.Navigate<NewSlopeGeometryViewModel, NewSlopeGeometryNavParam>(new NewSlopeGeometryNavParam()
            {
                PackageId = _parameter.PackageId,
                SlopeGeometryType = slopeGeometryType,
                GeotechnicalAssetId = _parameter.ParentId,
                GeotechnicalAssetVisibleId = _parameter.ParentVisibleId
            });
        }

        public async Task OpenParentView()
        {
            // Any other parent type falls through without navigating.
            switch (_parameter.ParentType)
            {
                case EntityType.Asset:

                    await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam()
                    {
                        PackageId = _parameter.PackageId,
                        GeotechnicalAssetId = _parameter.ParentId
                    });
                    break;

                case EntityType.Activity:

                    // The activity contents view is given ParentId as its activity id.
                    await _navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(new ActivityContentsNavParam()
                    {
                        PackageId = _parameter.PackageId,
                        ActivityId = _parameter.ParentId
                    });
                    break;
            }
        }

        public async Task ViewGadget()
        {
            // Passes the asset loaded in Initialize, which is null when the parent is an activity.
            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(new GeotechnicalAssetDetailsNavParam()
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parentAsset
            });
        }
    }
}
