/*
 * First step of creating an activity: it asks for type, description and date, and writes type and
 * description straight into the Activity carried by the navigation parameter. On submit it passes
 * that same parameter on to NewActivityCustomDetailsViewModel, which adds the fields for the
 * chosen type and saves. A picklists service for the package is created in Initialize and disposed
 * when the view disappears.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities.NewActivity;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Navigation;

namespace Cydaria.Cobalt.App.ViewModels.Activities.NewActivity
{
    public class NewActivityDetailsViewModel : FormViewModel<NewActivityDetailsNavParam>
    {
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IPackagesService _packagesService;

        private PicklistsService _picklistsService;

        private NewActivityDetailsNavParam _parameter;

        public string PackageTitle;

        public NewActivityDetailsViewModel(IMvxNavigationService navigationService, IPicklistsServiceFactory picklistsServiceFactory, IPackagesService packagesService)
            : base(navigationService)
        {
            _picklistsServiceFactory = picklistsServiceFactory;
            _packagesService = packagesService;

            FormTitle = "Create new activity";
            IsEditing = true;
            IsFormStep = true;
        }

        public override void Prepare(NewActivityDetailsNavParam parameter)
        {
            base.Prepare();

            _parameter = parameter;
        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            // The parameter object is passed on unchanged. The next page therefore sees the Type
            // and Description the setters wrote, and nothing is saved on this page.
            await _navigationService.Navigate<NewActivityCustomDetailsViewModel, NewActivityDetailsNavParam>(_parameter);
        }

        public override async Task CancelAsync()
        {
            await _navigationService.Close(this);
        }

        public override async Task Initialize()
        {
            // Created before base.Initialize, since the Type input built in InitializeFormInputs
            // is given this service.
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);

            await base.Initialize();

            var package = await _packagesService.GetPackageAsync(_parameter.PackageId);
            PackageTitle = package.Title + " (Package)";
            await RaisePropertyChanged(nameof(PackageTitle));
        }

        public override Task InitializeFormInputs()
        {
            // Approval and Archive are left out of the Type choices, and Description is capped at
            // 2000 characters. The Date input is given only an initial Value, taken from the
            // activity's current Date.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormPicklistViewModel(GeotechnicalPicklistGroup.ActivityTypes.ToString(), _picklistsService, "Type", true, value => { _parameter.Activity.Type = value; }, ignoreValues: new List<string>(){ "Approval", "Archive"}),
                new FormInputViewModel<string>("Description", false, value => { _parameter.Activity.Description = value; }, new List<ValidationAttribute> { new StringLengthAttribute(2000) }),
                new FormInputViewModel<System.DateTimeOffset?>("Date", false)
                {
                    Value = _parameter.Activity.Date
                }
            };
            return Task.CompletedTask;
        }

        public override void ViewDisappeared()
        {
            _picklistsService.Dispose();
           
            base.ViewDisappeared();
        }
    }
}
