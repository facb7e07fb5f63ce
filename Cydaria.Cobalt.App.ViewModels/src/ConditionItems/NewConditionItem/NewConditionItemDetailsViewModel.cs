/*
 * Runs the first form step of creating a condition item. Prepare takes the navigation parameter,
 * adopts its ConditionItem and links it to the parent asset or inventory item. Initialize then
 * opens a picklist service for the package, and InitializeFormInputs builds inputs whose callbacks
 * write each entry into that item. Submitting stamps the item with the Draft status and moves on
 * to the custom details page with the same parameter, while cancelling asks for confirmation
 * through ConfirmationInteraction before returning to the condition items list. The picklist
 * service is disposed when the view disappears and recreated when it appears again, and a change
 * of the Type input switches IsFormStep.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using ConditionItem = Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem
{
    public class NewConditionItemDetailsViewModel : FormViewModel<NewConditionItemDetailsNavParam>
    {
        /// <summary>
        /// Kept so that a fresh PicklistsService can be made for the package each time the view
        /// comes back.
        /// </summary>
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;

        private PicklistsService _picklistsService;
        /// <summary>
        /// True between ViewDisappeared and the next CreateServices; ViewAppearing reads it to
        /// decide whether to recreate the service.
        /// </summary>
        private bool _servicesDisposed;

        // Form inputs
        private FormPicklistViewModel _typeFormPicklist;
        // Keep a reference to the parameters and the object created by the user
        private NewConditionItemDetailsNavParam _parameters;
        /// <summary>
        /// The item that the input callbacks write into and whose Status SubmitAsync sets.
        /// </summary>
        private ConditionItem _conditionItem;

        /// <summary>
        /// The view subscribes to this to show the lose-changes prompt raised by CancelAsync and to
        /// answer through its callback.
        /// </summary>
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();


        public NewConditionItemDetailsViewModel(IMvxNavigationService navigationService, IPicklistsServiceFactory picklistsServiceFactory) : base(navigationService)
        {
            _picklistsServiceFactory = picklistsServiceFactory;
            FormTitle = "Create new condition item";
            IsEditing = true;
            IsFormStep = true;
            // A placeholder only until Prepare runs, which overwrites it with the parameter's
            // ConditionItem.
            _conditionItem = new ConditionItem { IsLocal = true };
        }

        public override void Prepare(NewConditionItemDetailsNavParam parameters)
        {
            base.Prepare();
            _parameters = parameters;
            _conditionItem = _parameters.ConditionItem;
                    // Links the item to its parent by id: an asset parent fills GeotechnicalAsset,
                    // an inventory parent fills InventoryItem, and any other ParentType leaves
                    // both as they were.
                    switch (_parameters.ParentType)
                    {
                        case EntityType.GeotechnicalAsset:
                            _conditionItem.GeotechnicalAsset = _parameters.ParentId;
                            break;
                        case EntityType.InventoryItem:
                            _conditionItem.InventoryItem = _parameters.ParentId;
                            break;
                    }
        }

        public override async Task Initialize()
        {
            // CreateServices reads _parameters.PackageId, so this depends on Prepare having run
            // first.
            CreateServices();
            await base.Initialize();
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // On the first appearance the flag is still false, so the service made by Initialize
            // is kept rather than replaced.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewDisappeared()
        {
            // The service is disposed of whenever the view disappears, so after that it must not
            // be used until ViewAppearing creates a new one.
            _picklistsService.Dispose();
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Each call makes a new service for the package given in Prepare, replacing the
            // reference held in _picklistsService.
            _picklistsService = _picklistsServiceFactory.Create(_parameters.PackageId);
            _servicesDisposed = false;
        }

        public override async Task SubmitAsync()
        {
            // The base step runs first; then the picklist named after Statuses.Draft is fetched
            // and its id is written to the item's Status, and navigation waits until that is
            // stored.
            await base.SubmitAsync();
            var statusPicklist = await _picklistsService.GetPicklistAsync(Statuses.Draft.ToString());
            _conditionItem.Status = statusPicklist.Id;
            // The same parameter object is passed on, so the next page gets the package, parent
            // and ConditionItem that Prepare used.
            await _navigationService.Navigate<NewConditionItemCustomDetailsViewModel, NewConditionItemDetailsNavParam>(_parameters);
        }

        public override async Task CancelAsync()
        {
            // Nothing is closed here; the prompt is only raised, and the work happens in the
            // callback once the view answers.
            var msg = new ConfirmationMessage
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    // A negative answer does nothing and leaves the form as it is.
                    if (ok)
                    {
                        // This page is closed first, then the list is opened for the same package
                        // and parent, so the user lands back on that parent's items.
                        await _navigationService.Close(this);
                        await _navigationService.Navigate<ConditionItemsViewModel, ConditionItemsNavParam>(new ConditionItemsNavParam
                        {
                            PackageId = _parameters.PackageId,
                            ParentId = _parameters.ParentId,
                            ParentVisibleId = _parameters.ParentVisibleId,
                            ParentType = _parameters.ParentType
                        });
                    }
                }
            };

            _confirmationInteraction.Raise(msg);
        }

        /// <summary>
        /// The Status input is given no callback; the item's Status is set in SubmitAsync instead.
        /// Each picklist input receives the service instance current at the moment this runs.
        /// </summary>
        public override async Task InitializeFormInputs()
        {
            // Create the picklist and take a reference
            _typeFormPicklist = new FormPicklistViewModel(
                GeotechnicalPicklistGroup.ConditionItemsTypes.ToString(), _picklistsService,
                "Type",
                true, value => _conditionItem.Type = value);

            // The Status default is awaited inside the initializer, so FormInputs is assigned only
            // after that lookup completes.
            FormInputs = new List<IFormInputViewModel> {
                _typeFormPicklist,
                new FormPicklistViewModel(
                    GeotechnicalPicklistGroup.Statuses.ToString(),
                    _picklistsService,
                    "Status",
                    true)
                {
                    // Default the Status to 'Draft'
                    Value = (await _picklistsService.GetPicklistAsync(Statuses.Draft.ToString())).Id,
                },
                new FormInputViewModel<string>(
                    "Description",
                    false,
                    value => _conditionItem.Description = value,
                    new List<ValidationAttribute>
                    {
                        // Set the StringLength Annotation, as per the API
                        new StringLengthAttribute(2000)
                    }),
                new FormPicklistViewModel(
                    GeotechnicalPicklistGroup.ReviewRequired.ToString(),
                    _picklistsService,
                    "Review Required",
                    false,
                    value => _conditionItem.ReviewRequired = value),
                // Proximity fields
                new FormNumberViewModel<double?>(
                    "Min distance to running lane (m)",
                    false,
                    value => _conditionItem.MinDistanceRunning = (decimal?)value, // Cast the double into a decimal
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    // Each distance accepts null or 0 to 10000 inclusive, with one fraction digit.
                    // The callback casts double? to decimal?, so null stays null and 12.3 becomes
                    // 12.3m.
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to comms cable (m)",
                    false,
                    value => _conditionItem.MinDistanceCommsCable = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to hardshoulder (m)",
                    false,
                    value => _conditionItem.MinDistanceHardshoulder = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to inhabited buildings (m)",
                    false,
                    value => _conditionItem.MinDistanceInhabited = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to safety barrier (m)",
                    false,
                    value => _conditionItem.MinDistanceSafetyBarrier = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to non-inhabited buildings (m)",
                    false,
                    value => _conditionItem.MinDistanceNonInhabited = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to comms cabinet (m)",
                    false,
                    value => _conditionItem.MinDistanceCommsCabiner = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to structure (m)",
                    false,
                    value => _conditionItem.MinDistanceStructure = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to drainage (m)",
                    false,
                    value => _conditionItem.MinDistanceDrainage = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to pylon (m)",
                    false,
                    value => _conditionItem.MinDistancePylon = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                new FormNumberViewModel<double?>(
                    "Min distance to boundary (m)",
                    false,
                    value => _conditionItem.MinDistanceBoundary = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    FractionDigits = 1
                },
                // Other field
                new FormNumberViewModel<double?>(
                    "Min distance to other (m)",
                    false,
                    value => _conditionItem.MinDistanceOther = (decimal?)value,
                    new List<ValidationAttribute>
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                {
                    // The 'other' distance has the same limits as the proximity distances above,
                    // and the text field after it is capped at 2000 characters like Description.
                    FractionDigits = 1
                },
                new FormInputViewModel<string>(
                    "Description of 'other'",
                    false,
                    value => _conditionItem.DescriptionOther = value,
                    new List<ValidationAttribute>
                    {
                        // Set the StringLength Annotation, as per the API
                        new StringLengthAttribute(2000)
                    })
            };
            // Subscribed only after the list is built; the handler runs on every property change
            // of the Type input, not just on its Value.
            _typeFormPicklist.PropertyChanged += Attribute_PropertyChanged;
        }

        private void Attribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // With no type chosen, IsFormStep keeps its last value.
            if (_typeFormPicklist.Value != null)
            {
                // The input's Value is a picklist id, and the lookup returns the entry whose
                // display Value is compared below; .Result blocks until that lookup completes.
                var selectedType = _picklistsService.GetPicklistAsync(_typeFormPicklist.Value.Value).Result.Value;
                // Example: choosing Marshy sets IsFormStep to false, and then choosing any type
                // outside these four sets it back to true. The comparison is exact and
                // case-sensitive.
                if (selectedType == "High Moisture Content" ||
                    selectedType == "Hydrophilic Vegetation" ||
                    selectedType == "Landfill Proximity" ||
                    selectedType == "Marshy")
                {
                    IsFormStep = false;
                    // The notice is raised in both branches, even when the value did not change,
                    // so bindings re-read IsFormStep each time.
                    RaisePropertyChanged(() => IsFormStep);
                }
                else
                {
                    IsFormStep = true;
                    RaisePropertyChanged(() => IsFormStep);
                }
            }
        }
    }
}
