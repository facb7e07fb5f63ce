using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.InventorySets.NewInventorySet;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.ViewModels.InventorySets.NewInventorySet
{
    /// <summary>
    /// First step of a new inventory set: the set's own details. The unsaved set then travels on
    /// the navigation parameter to the items step, which picks its items and stores it.
    /// </summary>
    public class NewInventorySetDetailsFormViewModel : FormViewModel<NewInventorySetDetailsNavParam>
    {
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private PicklistsService _picklistsService;
        private NewInventorySetDetailsNavParam _parameter;
        private InventorySetExtended _inventorySet;

        public NewInventorySetDetailsFormViewModel(
            IMvxNavigationService navigationService,
            IPicklistsServiceFactory picklistsServiceFactory)
            : base(navigationService)
        {
            _picklistsServiceFactory = picklistsServiceFactory;
            FormTitle = "Create new inventory set";
            IsEditing = true;
            _inventorySet = new InventorySetExtended();
        }

        public override void Prepare(NewInventorySetDetailsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
            // The items are picked in the next step.
            IsFormStep = true;
        }

        public override async Task Initialize()
        {
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);

            await base.Initialize();
        }

        public override Task InitializeFormInputs()
        {
            FormInputs = new List<IFormInputViewModel>
            {
                new FormInputViewModel<string>("Description", false, value => _inventorySet.Description = value, new List<ValidationAttribute>{ new StringLengthAttribute(2000) }),
                new FormPicklistViewModel(GeotechnicalPicklistGroup.Review.ToString(), _picklistsService, "Review required", false, value => _inventorySet.ReviewRequired = value),
            };

            return Task.CompletedTask;
        }

        /// <summary>
        /// The service is recreated each time the view appears because ViewDisappeared disposes
        /// it; the items step's Previous returns here.
        /// </summary>
        public override void ViewAppeared()
        {
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            base.ViewAppeared();
        }

        public override void ViewDisappeared()
        {
            _picklistsService.Dispose();
            base.ViewDisappeared();
        }

        /// <summary>
        /// Fills the values the engineer does not enter, status and parent asset, then moves the
        /// unsaved set on to the item-picking step.
        /// </summary>
        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            var status = _picklistsService.GetPicklists(GeotechnicalPicklistGroup.InventorySetStatus.ToString()).First(p => p.Value == Models.Picklists.Statuses.ServiceAvailable.ToString());
            _inventorySet.Status = status.Id;
            _inventorySet.GeotechnicalAsset = _parameter.GeotechnicalAssetId;

            _parameter.InventorySet = _inventorySet;
            await _navigationService.Navigate<NewInventorySetItemsFormViewModel, NewInventorySetDetailsNavParam>(_parameter);
        }

        public override async Task CancelAsync()
        {
            await _navigationService.Close(this);
        }
    }
}
