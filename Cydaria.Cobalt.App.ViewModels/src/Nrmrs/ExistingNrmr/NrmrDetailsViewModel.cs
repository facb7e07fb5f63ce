/*
 * Shows one non-routine maintenance requirement in a form, lets the user edit or delete it, and
 * navigates back to the list of such requirements for the same parent. Prepare stores the
 * navigation parameter and the record. Initialize creates services scoped to the parameter's
 * package, finds the parent geotechnical asset and sets the Edit and Delete buttons from that
 * asset's inspection status. The form inputs write their values straight into the shared record,
 * and the Type input's value drives the validation of the Frequency, Frequency unit and To be
 * confirmed inputs. The services are disposed when the view disappears and created again when it
 * reappears.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.Models.Nrmrs.ExistingNrmr;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Nrmrs;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.ViewModels.Nrmrs.ExistingNrmr
{
    /// <summary>
    /// Details form for an existing record, opened with the package, the parent and the record in a
    /// NrmrDetailsNavParam.
    /// </summary>
    public class NrmrDetailsViewModel : FormViewModel<NrmrDetailsNavParam>
    {
        #region services

        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly INrmrsServiceFactory _nrmrsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;

        /// <summary>
        /// Package-scoped services built by CreateServices from the factories above; they are
        /// replaced each time CreateServices runs.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private ConditionSetsService _conditionSetsService;
        private NrmrsService _nrmrsService;
        private PicklistsService _picklistsService;
        /// <summary>
        /// Set by ViewDisappeared so that ViewAppearing knows the services must be created again.
        /// </summary>
        private bool _servicesDisposed;

        #endregion

        #region fields

        private NrmrDetailsNavParam _parameter;
        /// <summary>
        /// The record shown and edited; the input callbacks change it in place, and CancelAsync
        /// replaces it with a fresh copy from the service.
        /// </summary>
        private NrmrExtended _nrmr;
        /// <summary>
        /// Asset the record belongs to, found by GetAssetParent; InitFlags reads its inspection
        /// status.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;

        private FormPicklistViewModel _typeFormViewModel;
        private FormInputViewModel<string> _detailsFormViewModel;
        private FormPicklistViewModel _frequencyFormViewModel;
        private FormPicklistViewModel _frequencyUnitFormViewModel;
        private FormCheckboxViewModel _isToBeConfirmedFormViewModel;

        /// <summary>
        /// One DependentOnAttribute per dependent input, each holding the current Type value;
        /// Attribute_PropertyChanged keeps all of them in step with the Type input.
        /// </summary>
        private DependentOnAttribute _frequencyDependentOnTypeAttribute;
        private DependentOnAttribute _frequencyUnitDependentOnTypeAttribute;
        private DependentOnAttribute _isToBeConfirmedDependentOnTypeAttribute;

        /// <summary>
        /// One RequiredIfNotNullAttribute per dependent input, fed the same Type value as the
        /// DependentOn attributes.
        /// </summary>
        private RequiredIfNotNullAttribute _frequencyRequiredIfTypeNotNullAttribute;
        private RequiredIfNotNullAttribute _frequencyUnitRequiredIfTypeNotNullAttribute;
        private RequiredIfNotNullAttribute _isToBeConfirmedRequiredIfTypeNotNullAttribute;

        private bool _showEdit;
        private bool _showDelete;

        #endregion

        #region properties

        public IMvxAsyncCommand ViewNrmrsCommand { get; private set; }
        public IMvxCommand DeleteCommand { get; private set; }
        public IMvxCommand EditCommand { get; private set; }

        /// <summary>
        /// Delete raises a confirmation through this interaction, and the view answers through the
        /// message's callback.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        public bool ShowEdit
        {
            get => _showEdit;
            private set => SetProperty(ref _showEdit, value);
        }

        public bool ShowDelete
        {
            get => _showDelete;
            private set => SetProperty(ref _showDelete, value);
        }

        /// <summary>
        /// Reads _nrmr, so it is only valid after Prepare has run.
        /// </summary>
        public string Subtitle => $"Non Routine Maintenance Requirement {_nrmr.VisibleId}";

        #endregion

        #region constructor

        public NrmrDetailsViewModel(
            IMvxNavigationService navigationService,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            INrmrsServiceFactory nrmrsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory) : base(navigationService)
        {
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _nrmrsServiceFactory = nrmrsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;

            FormTitle = "Details";
            ViewNrmrsCommand = new MvxAsyncCommand(() => OpenNrmrsView());
            DeleteCommand = new MvxCommand(() => { Delete(); });
            // Enters editing mode and hides both buttons; InitFlags brings them back after a
            // submit or a cancel.
            EditCommand = new MvxCommand(() =>
            {
                IsEditing = true;
                ShowEdit = false;
                ShowDelete = false;
            });
        }

        #endregion

        #region overrides

        public override void Prepare(NrmrDetailsNavParam parameter)
        {
            base.Prepare();

            // The record and the parameter must be in place before Initialize, since
            // CreateServices reads PackageId and Subtitle reads the record.
            _nrmr = parameter.Nrmr;
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            // Services come first, because GetAssetParent reads through them and
            // InitializeFormInputs passes _picklistsService to the picklist inputs.
            CreateServices();

            await base.Initialize();

            FormSubtitle = Subtitle;

            // The parent asset must be loaded before InitFlags, which reads its inspection status.
            _parentAsset = await GetAssetParent();
            InitFlags();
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

        public override void ViewDisappeared()
        {
            // All six services are released here; ViewAppearing creates a new set if the page is
            // shown again.
            _nrmrsService.Dispose();
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _conditionSetsService.Dispose();
            _picklistsService.Dispose();
            _servicesDisposed = true;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Every service is created for the same PackageId, so all lookups stay within the
            // package passed in Prepare.
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _nrmrsService = _nrmrsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            // The input callbacks have already copied the edited values onto _nrmr, so the record
            // is saved as the form left it.
            await _nrmrsService.UpdateNrmrAsync(_nrmr);

            // Leaves editing mode and shows the Edit and Delete buttons again.
            InitFlags();
        }

        public override async Task CancelAsync()
        {
            // Throws away the in-form changes by reloading the saved record by Id; Initialize then
            // rebuilds the subtitle, the parent asset and the flags from it.
            _nrmr = await _nrmrsService.GetNrmrAsync(_nrmr.Id);

            await Initialize();
        }

        public override Task InitializeFormInputs()
        {
            // Each input's callback writes straight into _nrmr, so the record changes while the
            // user types, before any submit.
            _typeFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.NrmrType.ToString(), _picklistsService, "Type", false,
            value =>
            {
                _nrmr.Type = value;
            })
            {
                Value = _nrmr.Type
            };

            // StringLengthAttribute(2000) limits the details text to 2000 characters.
            _detailsFormViewModel = new FormInputViewModel<string>("Details", false,
            value =>
            {
                _nrmr.Details = value;
            },
            new List<ValidationAttribute>
            {
                new StringLengthAttribute(2000),
            })
            {
                Value = _nrmr.Details
            };

            // The attributes are seeded with the Type value at build time; later Type changes
            // reach them only through Attribute_PropertyChanged.
            _frequencyDependentOnTypeAttribute = new DependentOnAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);
            _frequencyRequiredIfTypeNotNullAttribute = new RequiredIfNotNullAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);

            _frequencyFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.NrmrFrequency.ToString(), _picklistsService, "Frequency", false, 
            value =>
            {
                _nrmr.Frequency = value;
            },
            new List<ValidationAttribute>
            {
                _frequencyDependentOnTypeAttribute,
                _frequencyRequiredIfTypeNotNullAttribute
            })
            {
                Value = _nrmr.Frequency
            };

            _frequencyUnitDependentOnTypeAttribute = new DependentOnAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);
            _frequencyUnitRequiredIfTypeNotNullAttribute = new RequiredIfNotNullAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);

            _frequencyUnitFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.NrmrFrequencyUnit.ToString(), _picklistsService, "Frequency unit", false,
            value =>
            {
                _nrmr.FrequencyUnit = value;
            },
            new List<ValidationAttribute>
            {
                _frequencyUnitDependentOnTypeAttribute,
                _frequencyUnitRequiredIfTypeNotNullAttribute
            })
            {
                Value = _nrmr.FrequencyUnit
            };

            _isToBeConfirmedDependentOnTypeAttribute = new DependentOnAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);
            _isToBeConfirmedRequiredIfTypeNotNullAttribute = new RequiredIfNotNullAttribute(_typeFormViewModel.AttributeName, _typeFormViewModel.Value);

            _isToBeConfirmedFormViewModel = new FormCheckboxViewModel("To be confirmed", false,
            value =>
            {
                _nrmr.IsToBeConfirmed = value;
            },
            false,
            new List<ValidationAttribute>
            {
                _isToBeConfirmedDependentOnTypeAttribute,
                _isToBeConfirmedRequiredIfTypeNotNullAttribute,
            })
            {
                // IsToBeConfirmed is nullable, and the checkbox shows null as unchecked: null
                // gives false, true gives true, false gives false.
                Value = _nrmr.IsToBeConfirmed != null && _nrmr.IsToBeConfirmed.Value
            };

            // The inputs appear in this order, with the visible ID as a whole number
            // (FractionDigits 0) at the top.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormNumberViewModel<int>("ID", true)
                {
                    Value = _nrmr.VisibleId,
                    FractionDigits = 0
                },
                _typeFormViewModel,
                _detailsFormViewModel,
                _frequencyFormViewModel,
                _frequencyUnitFormViewModel,
                _isToBeConfirmedFormViewModel,
            };

            // Only these four inputs trigger the re-validation; a change to Details or the ID does
            // not.
            _typeFormViewModel.PropertyChanged += Attribute_PropertyChanged;
            _frequencyFormViewModel.PropertyChanged += Attribute_PropertyChanged;
            _frequencyUnitFormViewModel.PropertyChanged += Attribute_PropertyChanged;
            _isToBeConfirmedFormViewModel.PropertyChanged += Attribute_PropertyChanged;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs when any of the four inputs changes its Value, and re-validates the dependent
        /// inputs against the current Type.
        /// </summary>
        private void Attribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Pushes the current Type into all six attributes before any Validate call, so
                // each check sees the new Type.
                _frequencyDependentOnTypeAttribute.AttributeValue = _typeFormViewModel.Value;
                _frequencyUnitDependentOnTypeAttribute.AttributeValue = _typeFormViewModel.Value;
                _isToBeConfirmedDependentOnTypeAttribute.AttributeValue = _typeFormViewModel.Value;

                _frequencyRequiredIfTypeNotNullAttribute.AttributeValue = _typeFormViewModel.Value;
                _frequencyUnitRequiredIfTypeNotNullAttribute.AttributeValue = _typeFormViewModel.Value;
                _isToBeConfirmedRequiredIfTypeNotNullAttribute.AttributeValue = _typeFormViewModel.Value;

                // When a Type is chosen, all three dependent inputs are validated at once, so
                // missing required values show right away.
                if (_typeFormViewModel.Value != null)
                {
                    _frequencyFormViewModel.Validate();
                    _frequencyUnitFormViewModel.Validate();
                    _isToBeConfirmedFormViewModel.Validate();
                }

                // These checks also run when Type is cleared. For example, with Frequency set and
                // Type now null, Frequency is validated again against the null Type.
                if (_frequencyFormViewModel.Value != null) 
                { 
                    _frequencyFormViewModel.Validate();
                }

                if (_frequencyUnitFormViewModel.Value != null)
                {
                    _frequencyUnitFormViewModel.Validate();
                }

                // The checkbox is only validated again when it is ticked; an unticked box is not
                // checked here when Type is empty.
                if (_isToBeConfirmedFormViewModel.Value == true)
                {
                    _isToBeConfirmedFormViewModel.Validate();
                }
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Opens the list for the same package and parent; ViewNrmrsCommand uses it, and so does
        /// Delete after a confirmed deletion.
        /// </summary>
        public async Task OpenNrmrsView() =>
            await _navigationService.Navigate<NrmrsViewModel, NrmrsNavParam>(new NrmrsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = _parameter.ParentType,
                ParentId = _parameter.ParentId,
                ParentVisibleId = _parameter.ParentVisibleId,
            });

        #endregion

        #region helpers

        private void InitFlags()
        {
            // Any submit or cancel ends in this method, so the form always returns to read-only
            // mode.
            IsEditing = false;

            // Edit is shown only while the parent's inspection is in progress; Delete also needs
            // the record to be local. For example, InProgress with IsLocal false shows Edit but
            // hides Delete.
            ShowEdit = _parentAsset.InspectionStatus == InspectionStatus.InProgress;
            ShowDelete = _nrmr.IsLocal && _parentAsset.InspectionStatus == InspectionStatus.InProgress;
        }

        private void Delete()
        {
            var message = new ConfirmationMessage
            {
                Message = Confirmations.ConfirmDelete,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    // Only a confirmed answer deletes the record and returns to the list; "Cancel"
                    // leaves the record and the page as they are.
                    if (ok)
                    {
                        await _nrmrsService.DeleteNrmrAsync(_nrmr);
                        await OpenNrmrsView();
                    }
                }
            };

            _confirmationInteraction.Raise(message);
        }

        private async Task<GeotechnicalAssetExtended> GetAssetParent()
        {
            // The three links are checked in turn and each match overwrites asset, so
            // ConditionItem wins over ConditionSet, which wins over InventoryItem; with none set
            // the result is null.
            GeotechnicalAssetExtended asset = null;

            if (_nrmr.InventoryItem != null)
            {
                // An inventory item leads to its asset through its GeotechnicalAsset id.
                var item = await _inventoryItemsService.GetInventoryItemAsync(_nrmr.InventoryItem.Value);
                asset = await _assetsService.GetAssetAsync(item.GeotechnicalAsset.Value);
            }

            if (_nrmr.ConditionSet != null)
            {
                var conditionSet = await _conditionSetsService.GetConditionSetAsync(_nrmr.ConditionSet.Value);
                asset = await _assetsService.GetAssetAsync(conditionSet.GeotechnicalAsset.Value);
            }

            if (_nrmr.ConditionItem != null)
            {
                var conditionItem = await _conditionItemsService.GetConditionItemAsync(_nrmr.ConditionItem.Value);

                // A condition item attached to an inventory item resolves through that item's
                // asset; otherwise its own GeotechnicalAsset is used.
                if (conditionItem.InventoryItem != null)
                {
                    var inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(conditionItem.InventoryItem.Value);
                    asset = await _assetsService.GetAssetAsync(inventoryItem.GeotechnicalAsset.Value);
                }
                else
                {
                    asset = await _assetsService.GetAssetAsync(conditionItem.GeotechnicalAsset.Value);
                }
            }

            return asset;
        }

        #endregion
    }
}
