/*
 * Confirms deletion of a package by making the user retype its title. Prepare stores the package
 * from the navigation parameter. InitializeFormInputs builds a read-only field showing the title
 * and an editable field whose callback copies each typed value into _packageTitleInput.
 * SubmitAsync deletes the package only when that copy exactly matches the title, then returns to
 * the package list, while CancelAsync goes back to the package's contents. Prepare has to run
 * first, because the inputs, validation and submit all read _package.
 */
namespace Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Models.Packages;
    using Models.Packages.ExistingPackage;
    using MvvmCross.Navigation;
    using Shared.Form;
    using Services.Packages;
    using Shared.Form.Inputs;
    using Windows.UI.Core;

    public class DeletePackageViewModel : FormViewModel<DeletePackageNavParam>
    {
        private readonly IPackagesService _packagesService;

        private Package _package;
        private string _packageTitleInput;

        private FormInputViewModel<string> _packageTitleFormViewModel;

        public DeletePackageViewModel(
            IMvxNavigationService navigationService,
            IPackagesService packagesService) : base(navigationService)
        {
            _packagesService = packagesService;

            FormTitle = "Enter the package name to confirm its deletion:";
            IsEditing = true;
        }

        public override void Prepare(DeletePackageNavParam parameter)
        {
            base.Prepare();
            _package = parameter.Package;
            FormSubtitle = "Package " + _package.Title;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Collapses the system back button for the app view while this form is shown.
            var currentView = SystemNavigationManager.GetForCurrentView();
            currentView.AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }


        public override async Task InitializeFormInputs()
        {
            // The callback records every value the user types into this field; SubmitAsync later
            // compares that recorded copy with the package title.
            _packageTitleFormViewModel = new FormInputViewModel<string>("Re-enter package title", true, delegate (string value)
            {
                _packageTitleInput = value;
            }, null);

            FormInputs = new List<IFormInputViewModel>
            {
                new FormInputViewModel<string>("Package title", false, null, null)
                {
                    Value = _package.Title
                },
                _packageTitleFormViewModel
            };
        }

        public override bool IsValid()
        {
            // The comparison is ordinal and case-sensitive, so typing "site a" for a package
            // titled "Site A" is not valid.
            return _packageTitleFormViewModel.Value == _package.Title;
        }

        public async Task OpenHomeView()
        {
            await _navigationService.Navigate<PackagesViewModel>();
        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();
            // This applies the same exact-match rule as IsValid but to the callback copy; on a
            // mismatch no deletion or navigation happens after the base submit.
            if (_packageTitleInput == _package.Title)
            {
                // The delete is awaited, so the package list view opens only after
                // DeleteDatabase's task completes.
                await _packagesService.DeleteDatabase(_package);
                await _navigationService.Navigate<PackagesViewModel>();
            }
        }

        public override async Task CancelAsync()
        {
            // Returns to the contents view of the same package, identified by its Id.
            await _navigationService.Navigate<PackageContentsViewModel, PackageContentsNavParam>(new PackageContentsNavParam { PackageId = _package.Id });
        }
    }
}
