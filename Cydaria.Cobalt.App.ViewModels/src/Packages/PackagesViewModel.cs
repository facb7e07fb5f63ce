/*
 * Shows the list of stored packages and starts the new-package flow. Initialize wraps each package
 * in a PackagesItemViewModel, giving each one its own asset service from the factory, keyed by
 * package Id. NewPackage pings the geotechnical service and opens DefinePackageExtentsViewModel,
 * which leads on to asset selection and then package details. The details screen and the cancel
 * actions return here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.Services.Pings;
using Cydaria.Cobalt.App.ViewModels.Packages.NewPackage;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Packages
{
    public class PackagesViewModel : MvxViewModel
    {
        // --------------------------------------------------------------------------------
        // Private members
        // --------------------------------------------------------------------------------

        private readonly IPackagesService _packagesService;
        private readonly IGeotechnicalAssetsServiceFactory _geotechnicalAssetsServiceFactory;
        private readonly IPingsService _pingsService;

        private readonly IMvxNavigationService _navigationService;

        // --------------------------------------------------------------------------------
        // Public properties
        // --------------------------------------------------------------------------------

        public IMvxAsyncCommand NewPackageCommand { get; private set; }

        private IEnumerable<PackagesItemViewModel> _packages;
        public IEnumerable<PackagesItemViewModel> Packages
        {
            get { return _packages; }
            private set { SetProperty(ref _packages, value); }
        }

        // --------------------------------------------------------------------------------
        // Lifecycle
        // --------------------------------------------------------------------------------

        public PackagesViewModel(IPackagesService packagesService, IGeotechnicalAssetsServiceFactory geotechnicalAssetsServiceFactory,
            IPingsService pingsService, IMvxNavigationService navigationService)
        {
            _packagesService = packagesService;
            _geotechnicalAssetsServiceFactory = geotechnicalAssetsServiceFactory;
            _pingsService = pingsService;

            _navigationService = navigationService;

            NewPackageCommand = new MvxAsyncCommand(() => NewPackage());
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Select is deferred, so item view models are built only when Packages is enumerated
            // and are rebuilt on every enumeration, each rerunning its asset queries. Packages
            // itself is assigned once per Initialize.
            Packages = (await _packagesService.GetPackagesAsync()).Select(package => new PackagesItemViewModel(
                package, _geotechnicalAssetsServiceFactory.Create(package.Id), _navigationService));
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
        }

        // --------------------------------------------------------------------------------
        // Commands
        // --------------------------------------------------------------------------------

        public async Task NewPackage()
        {
            // Called without awaiting, so navigation does not wait on the ping.
            _pingsService.PingGeotechnical();
            await _navigationService.Navigate<DefinePackageExtentsViewModel>();
        }
    }
}
