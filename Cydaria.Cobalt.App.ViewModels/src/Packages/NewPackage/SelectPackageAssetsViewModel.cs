/*
 * Lets the user pick which geotechnical assets go into a new package. Initialize checks the
 * network and downloads the assets within the parameter's extents, along with areas and picklists.
 * It then builds a dictionary that maps trimmed summary rows to full asset objects, and the
 * summaries fill the grid. Selection changes keep the counters and the Select All / Deselect All
 * flags current. SubmitAsync maps the selected rows back through the dictionary, stores the assets
 * on the shared parameter and moves to the details step. A loading failure shows a message whose
 * callback closes this view, and a ThrowErrorMessage received before cleanup also closes it.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Packages.NewPackage;
using Cydaria.Cobalt.App.Services.Areas;
using Cydaria.Cobalt.App.Services.Exceptions;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InternetConnection;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.ViewModels.Packages.NewPackage
{
    public class SelectPackageAssetsViewModel : FormViewModel<NewPackageNavParam>
    {
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IAreasServiceFactory _areasServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IInternetConnectionService _internetConnectionService;

        private readonly IMvxMessenger _messenger;

        private GeotechnicalAssetsService _assetsService;
        private AreasService _areasService;
        private PicklistsService _picklistsService;
        private NewPackageNavParam _parameter;

        /// <summary>
        /// Keys are the row objects shown in the grid, and values are their full assets.
        /// SubmitAsync looks rows up by instance, which works because the grid rows come straight
        /// from these Keys.
        /// </summary>
        private IDictionary<GeotechnicalAssetSummaryTrimmed, GeotechnicalAsset> _assetDictionary;
        private readonly MvxSubscriptionToken _throwErrorMessageToken;

        private bool _isLoading;
        private bool _canDeselectAll;
        private string _assetCount;
        private string _selectedAssetCount;
        public IMvxAsyncCommand SelectAllCommand { get; private set; }
        public IMvxAsyncCommand DeselectAllCommand { get; private set; }

        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        public SelectPackageAssetsViewModel(IGeotechnicalAssetsServiceFactory assetsServiceFactory, 
            IAreasServiceFactory areasServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IInternetConnectionService internetConnectionService,
            IMvxNavigationService navigationService,
            IMvxMessenger messenger) : base(navigationService)
        {
            _assetsServiceFactory = assetsServiceFactory;
            _areasServiceFactory = areasServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _internetConnectionService = internetConnectionService;

            _messenger = messenger;

            // The subscription is active from construction until Dispose runs at the end of
            // Initialize. Until then, any ThrowErrorMessage closes this view.
            _throwErrorMessageToken = _messenger.Subscribe<ThrowErrorMessage>(OnThrowNoInternetConnection);

            IsFormStep = true;
            IsEditing = true;

            FormTitle = "Create Package";
            FormSubtitle = "Select Assets";

            SelectAllCommand = new MvxAsyncCommand(() => SelectAll());
            DeselectAllCommand = new MvxAsyncCommand(() => DeselectAll());
        }

        public override void Prepare(NewPackageNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            IsLoading = true;

            // All three services are created for the package being built, using its Id.
            _assetsService = _assetsServiceFactory.Create(_parameter.Package.Id);
            _areasService = _areasServiceFactory.Create(_parameter.Package.Id);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.Package.Id);

            try
            {
                // The network is checked before any download, so starting offline goes straight to
                // the catch block, which shows the message and closes the view.
                if (!_internetConnectionService.IsNetworkConnected())
                {
                    throw ExceptionHandler.NoInternet();
                }

                // This is paired with NetworkConnectionChangedUnsubscribe in Dispose, which runs
                // on both the success and the failure paths.
                _internetConnectionService.NetworkConnectionChanged();

                // Null results from the asset and area downloads become empty lists. The picklists
                // are passed on exactly as returned.
                var assets = await _assetsService.DownloadAssetsAsync(_parameter.Extents) ?? new List<GeotechnicalAsset>();
                var areas = await _areasService.DownloadAreasAsync() ?? new List<SDK.Models.Network.Areas.Area>();
                var picklists = await _picklistsService.DownloadPicklistsAsync();

                _assetDictionary = _assetsService.GetAssetsDictionaryAsync(assets, areas, picklists);
                // With no assets the grid gets an empty list, so the counters read "Total assets:
                // 0" and "Selected assets: 0".
                var items = _assetDictionary.Keys.Any() ? _assetDictionary.Keys.ToList() : new List<GeotechnicalAssetSummaryTrimmed>();

                GeotechnicalAssetsGrid.ItemsSource = new ObservableCollection<GeotechnicalAssetSummaryTrimmed>(items);
                // SelectItems reacts when the grid reports a new SelectedItems collection and
                // hooks that collection's change events.
                GeotechnicalAssetsGrid.PropertyChanged += SelectItems;
                GeotechnicalAssetsGrid.DefaultSortColumn = "ID";

                AssetCount = $"Total assets: {_assetDictionary.Keys.Count()}";
                SelectedAssetCount = $"Selected assets: {GeotechnicalAssetsGrid.SelectedItems.Count}";

                // Loading has finished, so the busy flag is cleared and the error subscription and
                // network watch are dropped. From here on, a ThrowErrorMessage no longer closes
                // this view.
                Dispose();
            }
            catch (Exception ex)
            {
                // Cleanup runs before the message is raised, so the busy flag is already off when
                // the message appears.
                Dispose();
                // Whatever the error, including having no network, acknowledging the message
                // closes this view.
                var informationMessage = new InformationMessage
                {
                    Message = ex.Message,
                    Callback = () => { _navigationService.Close(this); }
                };

                _informationInteraction.Raise(informationMessage);
            }
        }

        public override async Task SubmitAsync()
        {
            // Selected rows are cast to summaries and mapped to their full assets through the
            // dictionary. The Select query is deferred, so it runs when the next step enumerates
            // it. If SelectedItems is null, the parameter gets null.
            _parameter.GeotechnicalAssets = GeotechnicalAssetsGrid.SelectedItems?.Cast<GeotechnicalAssetSummaryTrimmed>().Select(a => _assetDictionary[a]);
            // The same parameter object carries the selection on to the details step.
            await _navigationService.Navigate<NewPackageDetailsViewModel, NewPackageNavParam>(_parameter);
        }

        public override async Task CancelAsync()
        {
            await _navigationService.Navigate<PackagesViewModel>();
        }

        public async Task SelectAll()
        {
            // Once every row is selected, only deselection stays enabled.
            GeotechnicalAssetsGrid.SelectAll();
            CanSelectAll = false;
            CanDeselectAll = true;
        }

        public async Task DeselectAll()
        {
            GeotechnicalAssetsGrid.DeselectAll();
            CanSelectAll = true;
            CanDeselectAll = false;
        }

        /// <summary>
        /// Cleans up and closes this view whatever the message contains.
        /// </summary>
        private void OnThrowNoInternetConnection(ThrowErrorMessage throwErrorMessage)
        {
            Dispose();
            _navigationService.Close(this);
        }

        /// <summary>
        /// Shared cleanup for successful loading, load failure and the error message: it clears the
        /// busy flag, disposes the ThrowErrorMessage token and stops the network watch.
        /// </summary>
        private void Dispose()
        {
            IsLoading = false;
            _throwErrorMessageToken.Dispose();
            _internetConnectionService.NetworkConnectionChangedUnsubscribe();
        }

        #region Grids configuration
        private GridViewModel _geotechnicalAssetsGrid = new GridViewModel();

        public GridViewModel GeotechnicalAssetsGrid
        {
            get => _geotechnicalAssetsGrid;
            set => SetProperty(ref _geotechnicalAssetsGrid, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// Starts true, so Select All is offered as soon as the grid loads.
        /// </summary>
        private bool _canSelectAll = true;
        public bool CanSelectAll
        {
            get => _canSelectAll;
            set => SetProperty(ref _canSelectAll, value);
        }

        public bool CanDeselectAll
        {
            get => _canDeselectAll;
            set => SetProperty(ref _canDeselectAll, value);
        }

        public string AssetCount
        {
            get => _assetCount;
            set => SetProperty(ref _assetCount, value);
        }

        public string SelectedAssetCount
        {
            get => _selectedAssetCount;
            set => SetProperty(ref _selectedAssetCount, value);
        }

        private void SelectItems(object sender, PropertyChangedEventArgs e)
        {
            // Only a new SelectedItems collection is handled, and other grid property changes are
            // ignored.
            if (e.PropertyName == nameof(GeotechnicalAssetsGrid.SelectedItems))
            {
                if (GeotechnicalAssetsGrid.SelectedItems != null)
                {
                    // Each newly assigned collection gets its change events hooked, and the counts
                    // are refreshed at once for its current contents.
                    GeotechnicalAssetsGrid.SelectedItems.CollectionChanged += GeotechnicalAssetsGrid_CollectionChanged;
                    GeotechnicalAssetsGridItemsSelectionChanged();
                }
            }
        }

        private void GeotechnicalAssetsGrid_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            GeotechnicalAssetsGridItemsSelectionChanged();
        }
        private void GeotechnicalAssetsGridItemsSelectionChanged()
        {
            // Any selection enables both buttons, while an empty selection disables only Deselect
            // All and leaves Select All as it was. For example, 3 selected rows give "Selected
            // assets: 3" with both buttons enabled.
            if (GeotechnicalAssetsGrid.SelectedItems.Count > 0)
            {
                CanSelectAll = true;
                CanDeselectAll = true;
            }
            else
            {
                CanDeselectAll = false;
            }

            SelectedAssetCount = $"Selected assets: {GeotechnicalAssetsGrid.SelectedItems.Count}";
        }

        #endregion
    }
}
