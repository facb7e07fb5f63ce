/*
 * A form for creating one Nrmr record: the type, details, frequency, frequency unit and
 * to-be-confirmed inputs each write their value into the same NrmrExtended through a setter
 * callback. Prepare must run first, because it stores the navigation parameter whose PackageId the
 * services are created for. The services are created in Initialize, disposed when the view
 * disappears and created again when it reappears. The Type picklist drives validation of the
 * frequency, unit and checkbox inputs, and on submit the record is linked to its parent, added
 * through the Nrmr service and opened on its details page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.Models.Nrmrs.ExistingNrmr;
using Cydaria.Cobalt.App.Models.Nrmrs.NewNrmr;
using Cydaria.Cobalt.App.Services.Nrmrs;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Nrmrs.ExistingNrmr;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Navigation;

namespace Cydaria.Cobalt.App.ViewModels.Nrmrs.NewNrmr
{
    public class NewNrmrDetailsFormViewModel : FormViewModel<NewNrmrDetailsNavParam>
    {
        private readonly INrmrsServiceFactory _nrmrsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private NrmrsService _nrmrsService;
        private PicklistsService _picklistsService;
        private bool _servicesDisposed;
        private NewNrmrDetailsNavParam _parameter;
        /// <summary>
        /// The single record that every input setter writes into; it is created once in the
        /// constructor and never replaced here, so entered values survive the view disappearing and
        /// reappearing.
        /// </summary>
        private NrmrExtended _nrmr;

        private FormPicklistViewModel _typeFormViewModel;
        private FormInputViewModel<string> _detailsFormViewModel;
        private FormPicklistViewModel _frequencyFormViewModel;
        private FormPicklistViewModel _frequencyUnitFormViewModel;
        private FormCheckboxViewModel _isToBeConfirmedFormViewModel;

        /// <summary>
        /// These six attributes are kept as fields so that Attribute_PropertyChanged can update the
        /// Type value they compare against; each dependent input gets its own instances.
        /// </summary>
        private DependentOnAttribute _frequencyDependentOnTypeAttribute;
        private DependentOnAttribute _frequencyUnitDependentOnTypeAttribute;
        private DependentOnAttribute _isToBeConfirmedDependentOnTypeAttribute;
        private RequiredIfNotNullAttribute _frequencyRequiredIfTypeNotNullAttribute;
        private RequiredIfNotNullAttribute _frequencyUnitRequiredIfTypeNotNullAttribute;
        private RequiredIfNotNullAttribute _isToBeConfirmedRequiredIfTypeNotNullAttribute;

        public NewNrmrDetailsFormViewModel(
            IMvxNavigationService navigationService,
            INrmrsServiceFactory nrmrsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory) : base(navigationService)
        {
            _nrmrsServiceFactory = nrmrsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;

            FormTitle = "Create new non routine maintenance requirement";
            IsEditing = true;
            _nrmr = new NrmrExtended();
        }

        public override void Prepare(NewNrmrDetailsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            // InitializeFormInputs hands _picklistsService to the picklists, so the services must
            // exist before any form setup that the base initialization performs.
            CreateServices();

            await base.Initialize();
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // On the first appearance the flag is still false, so the services created in
            // Initialize are kept rather than replaced by a second set.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewDisappeared()
        {
            // After this the services are unusable until ViewAppearing creates them again for a
            // view that reappears.
            _picklistsService.Dispose();
            _nrmrsService.Dispose();
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Both services are scoped to the same package; if Prepare has not stored a parameter,
            // reading PackageId throws a NullReferenceException.
            _nrmrsService = _nrmrsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        public override Task InitializeFormInputs()
        {
            // The Type input has no validators of its own; its value is what the other picklists
            // and the checkbox are validated against.
            _typeFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.NrmrType.ToString(), _picklistsService, "Type", false, value => _nrmr.Type = value);
            // StringLengthAttribute(2000) caps Details at 2000 characters, so a 2001-character
            // entry fails validation.
            _detailsFormViewModel = new FormInputViewModel<string>("Details", false, value => _nrmr.Details = value, new List<ValidationAttribute> { new StringLengthAttribute(2000) });

            // The attribute is seeded with whatever Type holds when the inputs are built; later
            // changes reach it only through Attribute_PropertyChanged.
            _frequencyDependentOnTypeAttribute = new DependentOnAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);
            _frequencyRequiredIfTypeNotNullAttribute = new RequiredIfNotNullAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);
            _frequencyFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.NrmrFrequency.ToString(), _picklistsService, "Frequency", false, value => _nrmr.Frequency = value, new List<ValidationAttribute> { _frequencyDependentOnTypeAttribute, _frequencyRequiredIfTypeNotNullAttribute });

            _frequencyUnitDependentOnTypeAttribute = new DependentOnAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);
            _frequencyUnitRequiredIfTypeNotNullAttribute = new RequiredIfNotNullAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);
            _frequencyUnitFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.NrmrFrequencyUnit.ToString(), _picklistsService, "Frequency unit", false, value => _nrmr.FrequencyUnit = value, new List<ValidationAttribute> { _frequencyUnitDependentOnTypeAttribute, _frequencyUnitRequiredIfTypeNotNullAttribute });

            _isToBeConfirmedDependentOnTypeAttribute = new DependentOnAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);
            _isToBeConfirmedRequiredIfTypeNotNullAttribute = new RequiredIfNotNullAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);
            _isToBeConfirmedFormViewModel = new FormCheckboxViewModel("To be confirmed", false, value => _nrmr.IsToBeConfirmed = value, false, new List<ValidationAttribute> { _isToBeConfirmedDependentOnTypeAttribute, _isToBeConfirmedRequiredIfTypeNotNullAttribute });

            FormInputs = new List<IFormInputViewModel> { _typeFormViewModel, _detailsFormViewModel, _frequencyFormViewModel, _frequencyUnitFormViewModel, _isToBeConfirmedFormViewModel };

            // The checkbox is not subscribed, so ticking or clearing it does not re-run the
            // cross-input validation below.
            _typeFormViewModel.PropertyChanged += Attribute_PropertyChanged;
            _frequencyFormViewModel.PropertyChanged += Attribute_PropertyChanged;
            _frequencyUnitFormViewModel.PropertyChanged += Attribute_PropertyChanged;

            return Task.CompletedTask;
        }

        private void Attribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Value changes matter here, and any other property notification from the three
            // picklists is ignored.
            if (e.PropertyName == nameof(FormPicklistViewModel.Value))
            {
                // Whichever picklist raised the event, the current Type value is copied into all
                // six attributes, so a Frequency change also refreshes them.
                _frequencyDependentOnTypeAttribute.AttributeValue = _typeFormViewModel.Value;
                _frequencyUnitDependentOnTypeAttribute.AttributeValue = _typeFormViewModel.Value;
                _isToBeConfirmedDependentOnTypeAttribute.AttributeValue = _typeFormViewModel.Value;
                _frequencyRequiredIfTypeNotNullAttribute.AttributeValue = _typeFormViewModel.Value;
                _frequencyUnitRequiredIfTypeNotNullAttribute.AttributeValue = _typeFormViewModel.Value;
                _isToBeConfirmedRequiredIfTypeNotNullAttribute.AttributeValue = _typeFormViewModel.Value;

                // Once a Type is chosen, all three dependent inputs are validated at once against
                // the new value. For example, picking a Type while Frequency is still empty checks
                // Frequency's required-if-not-null rule immediately rather than waiting for the
                // user to touch it.
                if (_typeFormViewModel.Value != null)
                {
                    _frequencyFormViewModel.Validate();
                    _frequencyUnitFormViewModel.Validate();
                    _isToBeConfirmedFormViewModel.Validate();
                }

                // A filled input is checked again even when Type is null, so clearing Type
                // re-tests a Frequency that is still set. When both are set, Frequency is
                // validated twice in one event.
                if (_frequencyFormViewModel.Value != null)
                {
                    _frequencyFormViewModel.Validate();
                }

                if (_frequencyUnitFormViewModel.Value != null)
                {
                    _frequencyUnitFormViewModel.Validate();
                }

                // Value is a bool here, so the checkbox is only re-validated while it is ticked.
                if (_isToBeConfirmedFormViewModel.Value)
                {
                    _isToBeConfirmedFormViewModel.Validate();
                }

            }
        }

        public override async Task CancelAsync()
        {
            // The form closes without adding anything, and the partly filled _nrmr is left
            // unsaved.
            await _navigationService.Close(this);
        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            // Set the parent property
            switch (_parameter.ParentType)
            {
                case EntityType.InventoryItem:
                    _nrmr.InventoryItem = _parameter.ParentId;
                    break;
                case EntityType.ConditionItem:
                    _nrmr.ConditionItem = _parameter.ParentId;
                    break;
                case EntityType.ConditionSet:
                    _nrmr.ConditionSet = _parameter.ParentId;
                    break;
            }

            // The add is awaited before navigating, so the details page opens only after it
            // completes; if AddNrmrAsync throws, no navigation happens.
            await _nrmrsService.AddNrmrAsync(_nrmr);
            // The details page receives the same _nrmr instance together with the parent
            // identifiers from the original parameter; this form is not closed here.
            await _navigationService.Navigate<NrmrDetailsViewModel, NrmrDetailsNavParam>(new NrmrDetailsNavParam()
            {
                PackageId = _parameter.PackageId,
                Nrmr = _nrmr,
                ParentType = _parameter.ParentType,
                ParentId = _parameter.ParentId,
                ParentVisibleId = _parameter.ParentVisibleId
            });
        }
    }
}
