/*
 * Backs the contents page of one existing package. It loads the package, shows its asset and
 * activity counts, and offers commands to go home, open the map, open assets or activities, delete
 * the package or sync it. Prepare stores the navigation parameter and Initialize loads the package
 * and creates that package's asset and activity services. ViewDisappeared disposes those services
 * and ViewAppearing creates them again. Sync and delete first raise a confirmation to the view,
 * and the callback does the work. A sync run and the messenger error handler share the _disposed
 * flag through Dispose, which decides whether the run saves and opens the asset list or records an
 * interruption and closes the page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Models.Packages.ExistingPackage;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InternetConnection;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage
{
    public class PackageContentsViewModel : MvxViewModel<PackageContentsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IPackagesService _packagesService;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IInternetConnectionService _internetConnectionService;
        /// <summary>
        /// Created by CreateServices for _parameter.PackageId and disposed in ViewDisappeared;
        /// _servicesDisposed records that, so ViewAppearing knows to create them again.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private ActivitiesService _activitiesService;
        private bool _servicesDisposed;
        private PackageContentsNavParam _parameter;
        /// <summary>
        /// Filled by a sync run; its Count decides whether synced data is downloaded and is passed
        /// on to the asset list.
        /// </summary>
        private List<GeotechnicalAssetExtended> _syncedAssets = new List<GeotechnicalAssetExtended>();
        /// <summary>
        /// The view subscribes to this interaction; each raised ConfirmationMessage carries a
        /// callback that receives the user's answer.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Both tokens are kept so that Dispose can end the subscriptions made in the constructor.
        /// </summary>
        private readonly MvxSubscriptionToken _throwErrorMessageToken;
        private readonly MvxSubscriptionToken _updateTextMessageToken;
        private Package _package;
        /// <summary>
        /// A lazy filter over the assets fetched at the start of a sync; it is counted only when
        /// ViewAssets is called after the run.
        /// </summary>
        private IEnumerable<GeotechnicalAssetExtended> _closedAssets;
        /// <summary>
        /// Shown until an UpdateTextMessage replaces it.
        /// </summary>
        private string _loadingText = "Sync data";

        public IMvxAsyncCommand ViewHomeCommand { get; private set; }
        public IMvxAsyncCommand MapViewCommand { get; private set; }
        public IMvxAsyncCommand DeleteCommand { get; private set; }
        public IMvxCommand SyncCommand { get; private set; }
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        public PackageContentsViewModel(
            IMvxNavigationService navigationService,
            IPackagesService packagesService,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IActivitiesServiceFactory activitiesServiceFactory,
            IInternetConnectionService internetConnectionService,
            IMvxMessenger messenger)
        {
            _navigationService = navigationService;
            _packagesService = packagesService;
            _assetsServiceFactory = assetsServiceFactory;
            _activitiesServiceFactory = activitiesServiceFactory;
            _internetConnectionService = internetConnectionService;
            _messenger = messenger;

            // The returned token is kept in a field because an MvvmCross messenger subscription
            // lasts only while its token is referenced and not disposed.
            _throwErrorMessageToken = _messenger.Subscribe<ThrowErrorMessage>(OnThrowNoInternetConnection);

            ViewHomeCommand = new MvxAsyncCommand(() => OpenHomeView());
            MapViewCommand = new MvxAsyncCommand(() => OpenMapView());
            DeleteCommand = new MvxAsyncCommand(() => DeletePackage());
            // A plain command is enough here: SyncData only raises the confirmation, and the
            // asynchronous work runs in its callback.
            SyncCommand = new MvxCommand(() => SyncData());

            _updateTextMessageToken = _messenger.Subscribe<UpdateTextMessage>(OnUpdateText);
        }
        /// <summary>
        /// Shows no title if read before Initialize has loaded _package; a change is raised once
        /// it is loaded.
        /// </summary>
        public string PackageTitle => $"Package {_package?.Title}";

        public IEnumerable<ContentsItemViewModel> Contents
        {
            get => _contents;
            private set => SetProperty(ref _contents, value);
        }

        public bool CanSync
        {
            get => _canSync;
            private set => SetProperty(ref _canSync, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            private set => SetProperty(ref _isLoading, value);
        }

        public string LoadingText
        {
            get { return _loadingText; }
            set { SetProperty(ref _loadingText, value); }
        }

        public override void Prepare(PackageContentsNavParam parameter)
        {
            // Prepare runs before Initialize, and Initialize, CreateServices and OpenMapView all
            // read the stored parameter.
            base.Prepare();
            _parameter = parameter;
        }

        public async override Task Initialize()
        {
            await base.Initialize();
            // The package must be loaded before the title is raised and before ViewAssets or
            // ViewActivities read _package.Id.
            _package = await _packagesService.GetPackageAsync(_parameter.PackageId);
            RaisePropertyChanged(nameof(PackageTitle));
            CreateServices();

            // Get all assets. Check if any inspection status is finished.
            var assets = await _assetsService.GetAssetsAsync();
            // True only if at least one asset is Finished, so an empty package cannot sync.
            // CanSync is set only here.
            CanSync = assets.Any(a => a.InspectionStatus == InspectionStatus.Finished);

            // Initialize contents page
            var contents = new List<ContentsItemViewModel>
            {
                new ContentsItemViewModel(
                    "Geotechnical Assets",
                    new MvxAsyncCommand(() => ViewAssets()),
                    await _assetsService.GetAssetCountAsync()),

                new ContentsItemViewModel(
                    "Activities",
                    new MvxAsyncCommand(() => ViewActivities()),
                    await _activitiesService.GetActivitiesCountAsync())
            };
            // Both counts are awaited in turn, assets then activities, before the list is
            // published in one assignment.
            Contents = contents;
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Hide back button
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            // Nothing here checks _servicesDisposed; the flag only tells ViewAppearing to create
            // the services again.
            _assetsService.Dispose();
            _activitiesService.Dispose();
            _servicesDisposed = true;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        public async Task OpenHomeView()
        {
            await _navigationService.Navigate<PackagesViewModel>();
        }

        public async Task OpenMapView()
        {
            await _navigationService.Navigate<PackageMapViewModel, PackageMapNavParam>(new PackageMapNavParam
            {
                PackageId = _parameter.PackageId
            });
        }

        /// <summary>
        /// Both counts are null when the page is opened from the contents list. After a sync with 5
        /// assets, 3 of them Finished, and 2 returned as synced, the call is ViewAssets(3, 2).
        /// </summary>
        public async Task ViewAssets(int? assetsToBeSyncedCount = null, int? syncedAssetsCount = null)
        {
            await _navigationService.Navigate<GeotechnicalAssetsViewModel, GeotechnicalAssetsNavParam>(new GeotechnicalAssetsNavParam
            {
                PackageId = _package.Id,
                AssetsToBeSyncedCount = assetsToBeSyncedCount,
                SyncedAssetsCount = syncedAssetsCount,
            });
        }

        public async Task ViewActivities()
        {
            await _navigationService.Navigate<ActivitiesViewModel, ActivitiesNavParam>(new ActivitiesNavParam
            {
                PackageId = _package.Id,
            });
        }

        private void SyncData()
        {
            // Nothing happens unless the user confirms. The callback then reads assets, syncs,
            // downloads, saves the package and opens the asset list, with IsLoading set for the
            // run.
            var message = new ConfirmationMessage
            {
                Message = Models.Confirmations.Confirmations.ConfirmSync,
                NoText = "Cancel",
                ConfirmationCallback = async (ok) =>
                {
                    if (ok)
                    {
                        IsLoading = true;
                        // Each confirmed run starts undisposed, so a later run on this page still
                        // ends, saves and navigates.
                        _disposed = false;
                        try
                        {
                            var assets = await _assetsService.GetAssetsAsync();
                            _closedAssets = assets.Where(a => a.InspectionStatus == InspectionStatus.Finished);

                            // Paired with NetworkConnectionChangedUnsubscribe in Dispose, which
                            // ends the network listening once the run finishes or fails.
                            _internetConnectionService.NetworkConnectionChanged();

                            _syncedAssets = await _packagesService.SyncData(_package);

                            // When syncing has finished, download data from feature service and update local sqlite database with new data.
                            if(_syncedAssets.Count > 0)
                                await _packagesService.DownloadSyncedData(_package, _syncedAssets);

                            // If a ThrowErrorMessage arrived during the awaits,
                            // OnThrowNoInternetConnection has already run Dispose, saved the error
                            // and closed the page, so this run stops without saving.
                            if (_disposed)
                                return;

                            // Clearing the message removes an interruption notice left by an
                            // earlier failed run.
                            _package.ErrorMessage = null;
                            await _packagesService.UpdatePackageAsync(_package);
                            // Ends the subscriptions and clears IsLoading before navigating, so a
                            // late error message no longer reaches this page.
                            Dispose();
                            await ViewAssets(_closedAssets.Count(), _syncedAssets.Count);
                        }
                        catch
                        {
                            // Any exception counts as an interruption, unless the error handler
                            // has already run for this sync.
                            if (!_disposed)
                                OnThrowNoInternetConnection(null);
                        }
                    }
                }
            };
            _confirmationInteraction.Raise(message);   
        }

        /// <summary>
        /// Async void fits the messenger callback signature. The catch in SyncData also calls it
        /// with null, and the argument is never read.
        /// </summary>
        private async void OnThrowNoInternetConnection(ThrowErrorMessage throwErrorMessage)
        {
            Dispose();

            // The stored message marks the package as partly synced until a later successful sync
            // clears it.
            _package.ErrorMessage = $"!!! Package syncing has been interrupted. Some records might not have completed syncing!";
            await _packagesService.UpdatePackageAsync(_package);

            await _navigationService.Close(this);
        }

        /// <summary>
        /// Runs its teardown only while _disposed is false, so the sync and error paths do not tear
        /// down twice for one run.
        /// </summary>
        private void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            IsLoading = false;
            _throwErrorMessageToken.Dispose();
            _updateTextMessageToken.Dispose();
            _internetConnectionService.NetworkConnectionChangedUnsubscribe();
        }

        private void OnUpdateText(UpdateTextMessage updateTextMessage)
        {
            // Lets other code report progress text while IsLoading shows the sync in progress.
            LoadingText = updateTextMessage.Text;
            RaisePropertyChanged(() => LoadingText);
        }

        private async Task DeletePackage()
        {
            // A link count of 0 gives the plain delete confirmation. Any other count, such as 4,
            // gives the warning about unsynced changes.
            string confirmationMessage = (await _activitiesService.GetAllLinksCount()) == 0
                ? Models.Confirmations.Confirmations.ConfirmDeleteDatabase
                : Models.Confirmations.Confirmations.ConfirmDeleteDatabaseWithChanges;

            var message = new ConfirmationMessage
            {
                Message = confirmationMessage,
                NoText = "Cancel",
                ConfirmationCallback = async (ok) =>
                {
                    if (ok)
                    {
                        // The package object itself is passed on, and the deletion happens on that
                        // page.
                        await _navigationService.Navigate<DeletePackageViewModel, DeletePackageNavParam>(new DeletePackageNavParam
                        {
                            Package = _package
                        });
                    }
                }
            };
            _confirmationInteraction.Raise(message);
        }

        private IEnumerable<ContentsItemViewModel> _contents;
        private bool _canSync;
        private bool _isLoading;
        /// <summary>
        /// Shared by SyncData, Dispose and the error handler to tell whether the current sync has
        /// already finished or failed.
        /// </summary>
        private bool _disposed;
    }
}
