/*
 * Backs one row of the package list. It exposes a stored Package's fields, counts that package's
 * geotechnical assets by inspection status, and opens the package's contents. The asset service is
 * the one PackagesViewModel creates for this package's Id. The constructor starts Initialize
 * without awaiting it, so the counts begin at zero and each one updates, with change notification,
 * as its query completes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Models.Packages.ExistingPackage;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Packages
{
    public class PackagesItemViewModel : MvxNotifyPropertyChanged
    {
        // --------------------------------------------------------------------------------
        // Private members
        // --------------------------------------------------------------------------------

        private readonly IMvxNavigationService _navigationService;
        private readonly IGeotechnicalAssetsService _geotechnicalAssetsService;

        // --------------------------------------------------------------------------------
        // Public properties
        // --------------------------------------------------------------------------------

        public Package Package { get; private set; }

        public IMvxAsyncCommand ViewPackageCommand { get; private set; }

        private int _assetCountTotal;
        public int AssetCountTotal
        {
            get { return _assetCountTotal; }
            set { SetProperty(ref _assetCountTotal, value); }
        }

        private int _assetCountOpen;
        public int AssetCountOpen
        {
            get { return _assetCountOpen; }
            set { SetProperty(ref _assetCountOpen, value); }
        }

        private int _assetCountClosed;
        public int AssetCountClosed
        {
            get { return _assetCountClosed; }
            set { SetProperty(ref _assetCountClosed, value); }
        }

        private int _assetCountUploaded;
        public int AssetCountUploaded
        {
            get { return _assetCountUploaded; }
            set { SetProperty(ref _assetCountUploaded, value); }
        }

        public string PackageTitle
        {
            get { return Package.Title; }
        }

        public string PackageComments
        {
            get { return Package.Comments; }
        }

        public string PackageErrorMessage
        {
            get { return Package.ErrorMessage; }
        }

        public string DownloadedDate
        {
            // InitialDownload is formatted in its default string form; NewPackageDetailsViewModel
            // sets it from DateTime.UtcNow after a completed download.
            get { return $"Initial download: {Package.InitialDownload}"; }
        }
        

        // --------------------------------------------------------------------------------
        // Lifecycle
        // --------------------------------------------------------------------------------

        public PackagesItemViewModel(Package package, IGeotechnicalAssetsService geotechnicalAssetsService, IMvxNavigationService navigationService)
        {
            Package = package;
            _navigationService = navigationService;
            _geotechnicalAssetsService = geotechnicalAssetsService;
            ViewPackageCommand = new MvxAsyncCommand(() => ViewPackage());

            Initialize();
        }

        /// <summary>
        /// The total comes from its own count call, while each of the other three fetches the
        /// assets again and filters them by one status. Assets in any other status appear only in
        /// the total. For example, with 10 assets of which 3 are Inspecting, 4 Complete and 1
        /// Uploaded, the counts are 10, 3, 4 and 1.
        /// </summary>
        public async Task Initialize()
        {
            // Populate package details
            AssetCountTotal = await _geotechnicalAssetsService.GetAssetCountAsync();
            AssetCountOpen = (await _geotechnicalAssetsService.GetAssetsAsync()).Where(a => a.InspectionStatus == InspectionStatus.Inspecting).Count();
            AssetCountClosed = (await _geotechnicalAssetsService.GetAssetsAsync()).Where(a => a.InspectionStatus == InspectionStatus.Complete).Count();
            AssetCountUploaded = (await _geotechnicalAssetsService.GetAssetsAsync()).Where(a => a.InspectionStatus == InspectionStatus.Uploaded).Count();
        }

        // --------------------------------------------------------------------------------
        // Commands
        // --------------------------------------------------------------------------------

        public async Task ViewPackage()
        {
            // Passes only the package's Id to the contents screen.
            await _navigationService.Navigate<PackageContentsViewModel, PackageContentsNavParam>(new PackageContentsNavParam{PackageId = Package.Id});
        }
    }
}
