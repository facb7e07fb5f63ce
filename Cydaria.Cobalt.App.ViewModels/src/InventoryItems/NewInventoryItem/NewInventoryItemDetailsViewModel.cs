/*
 * Drives the first form step of creating an inventory item. Prepare takes the navigation
 * parameter, adopts its InventoryItem and stamps it with the geotechnical asset id; Initialize
 * then opens a picklist service for the parameter's package, which InitializeFormInputs hands to
 * every picklist input. Each input writes its value into the item through a setter lambda, while
 * two PropertyChanged handlers copy the construction and decommission dates into the validation
 * attributes of the fields that depend on them. SubmitAsync sets the item's status to the Proposed
 * picklist id and moves on with the same parameter; CancelAsync asks for confirmation before
 * returning to the asset's item list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Geotechnical;
using Geometry = Esri.ArcGISRuntime.Geometry.Geometry;

namespace Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem
{
    public class NewInventoryItemDetailsViewModel : FormViewModel<NewInventoryItemDetailsNavParam>
    {
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        /// <summary>
        /// Exposed read-only so only this class can raise it; CancelAsync raises it with the
        /// confirmation message, and the answer returns through that message's callback.
        /// </summary>
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => this._confirmationInteraction;
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        private PicklistsService _picklistsService;
        /// <summary>
        /// True from ViewDisappeared until CreateServices runs again; ViewAppearing checks it so a
        /// service is only recreated after it was disposed.
        /// </summary>
        private bool _servicesDisposed;
        private NewInventoryItemDetailsNavParam _parameters;
        
        /// <summary>
        /// The item every form input's setter writes into; it must be assigned before any of those
        /// setters run.
        /// </summary>
        private InventoryItem _inventoryItem;

        /// <summary>
        /// The date inputs and their dependent picklists are kept as fields so the PropertyChanged
        /// handlers can read the dates and re-validate the dependents.
        /// </summary>
        private FormInputViewModel<DateTimeOffset?> _constructionDateFormViewModel;
        private FormPicklistViewModel _constructionDateSourceFormViewModel;
        private FormPicklistViewModel _constructionDateSourceQualityFormViewModel;
        private FormInputViewModel<DateTimeOffset?> _decommissionDateFormViewModel;
        private FormPicklistViewModel _decommissionDateSourceFormViewModel;
        private FormPicklistViewModel _decommissionDateSourceQualityFormViewModel;
        private FormPicklistViewModel _decommissionReasonFormViewModel;
        /// <summary>
        /// One DependentOn and one RequiredIfNotNull attribute per dependent field; both start from
        /// the date's value at construction, so the handlers must overwrite AttributeValue whenever
        /// the date changes or validation would keep judging against the first value.
        /// </summary>
        private DependentOnAttribute _constructionDateSourceDependentOnConstructionDateAttribute;
        private DependentOnAttribute _constructionDateSourceQualityDependentOnConstructionDateAttribute;
        private DependentOnAttribute _decommissionDateSourceDependentOnDecommissionDateAttribute;
        private DependentOnAttribute _decommissionDateSourceQualityDependentOnDecommissionDateAttribute;
        private DependentOnAttribute _decommissionReasonDependentOnDecommissionDateAttribute;
        private RequiredIfNotNullAttribute _constructionDateSourceRequiredIfConstructionDateAttribute;
        private RequiredIfNotNullAttribute _constructionDateSourceQualityRequiredIfConstructionDateAttribute;
        private RequiredIfNotNullAttribute _decommissionDateSourceRequiredIfDecommissionDateAttribute;
        private RequiredIfNotNullAttribute _decommissionDateSourceQualityRequiredIfDecommissionDateAttribute;
        private RequiredIfNotNullAttribute _decommissionReasonRequiredIfDecommissionDateAttribute;
        
        public NewInventoryItemDetailsViewModel(
            IMvxNavigationService navigationService, 
            IPicklistsServiceFactory picklistsServiceFactory) : base(navigationService)
        {
            this._picklistsServiceFactory = picklistsServiceFactory;
            // Fixed title; the form opens already editable and marked as a form step. The local
            // InventoryItem created here is replaced in Prepare.
            this.FormTitle = "Create new inventory item";
            this.IsEditing = true;
            this.IsFormStep = true;
            this._inventoryItem = new InventoryItem(){IsLocal = true};
        }

        public override void Prepare(NewInventoryItemDetailsNavParam parameters)
        {
            // base.Prepare is the parameterless overload, so the parameter is stored here;
            // CreateServices reads its PackageId and SubmitAsync and CancelAsync read it too, so
            // Prepare must run before Initialize.
            base.Prepare();
            this._parameters = parameters;
            this._inventoryItem = this._parameters.InventoryItem;
            // The item is tied to its parent asset by the id from the parameter before any input
            // writes into it.
            this._inventoryItem.GeotechnicalAsset = this._parameters.GeotechnicalAssetId;
        }

        public override async Task Initialize()
        {
            // The picklist service must exist before InitializeFormInputs runs, since each
            // picklist input receives it and the Status default is fetched through it.
            this.CreateServices();
            await base.Initialize();
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // CreateServices leaves the flag false after Initialize, so the first appearance
            // reuses the service Initialize created instead of opening a second one.
            if (this._servicesDisposed) this.CreateServices();
            base.ViewAppearing();
        }

        public override void ViewDisappeared()
        {
            // Disposed whenever the view disappears; ViewAppearing creates it again when the view
            // comes back.
            this._picklistsService.Dispose();
            this._servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            this._picklistsService = this._picklistsServiceFactory.Create(this._parameters.PackageId);
            this._servicesDisposed = false;
        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();
            
            // Set status to Proposed
            Picklist proposedPicklist = await this._picklistsService.GetPicklistAsync(Statuses.Proposed.ToString());
            // The Status input has no setter lambda, so its displayed default never reaches the
            // item; this assignment is the only place the item's status is set, using the picklist
            // found by the name of Statuses.Proposed.
            this._inventoryItem.Status = proposedPicklist.Id;
            
            // Hands the same parameter object, with its PackageId and asset ids, on to the
            // custom-details step.
            await this._navigationService.Navigate<NewInventoryItemCustomDetailsViewModel, NewInventoryItemDetailsNavParam>(_parameters);
        }

        public override async Task CancelAsync()
        {
            // The dialog only offers a way back; its No button reads Cancel and, when declined,
            // the callback does nothing and the form stays open.
            ConfirmationMessage confirmationMessage = new ConfirmationMessage()
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async (ok) => {
                    if (ok)
                    {
                        // Closes this page first, then opens the list of inventory items under the
                        // same geotechnical asset, using the package and asset ids carried in the
                        // parameter.
                        await _navigationService.Close(this);
                        await _navigationService.Navigate<InventoryItemsViewModel, InventoryItemsNavParam>(
                            new InventoryItemsNavParam()
                            {
                                PackageId = _parameters.PackageId,
                                ParentType = EntityType.GeotechnicalAsset,
                                ParentVisibleId = _parameters.GeotechnicalAssetVisibleId,
                                ParentId = _parameters.GeotechnicalAssetId
                            });
                    }
                }
            };

            // Raising the interaction only shows the question; CancelAsync returns right away, and
            // the close and navigation happen later inside the callback.
            _confirmationInteraction.Raise(confirmationMessage);
            
            
        }

        public override async Task InitializeFormInputs()
        {
            // A null fourth argument means the date itself has no validation attributes. The
            // setter drops the offset and stores the DateTime; a cleared date stores null.
            this._constructionDateFormViewModel = new FormInputViewModel<DateTimeOffset?>(
                "Date of construction",
                false,
                value => _inventoryItem.ConstructionDate = value?.DateTime,
                null
            );
            // Both attributes of each dependent are bound to the date by its AttributeName and
            // seeded with its current Value; construction source and source quality each get their
            // own pair.
            this._constructionDateSourceDependentOnConstructionDateAttribute =
                new DependentOnAttribute(this._constructionDateFormViewModel.AttributeName, this._constructionDateFormViewModel.Value);
            this._constructionDateSourceRequiredIfConstructionDateAttribute =
                new RequiredIfNotNullAttribute(
                    this._constructionDateFormViewModel.AttributeName,
                    this._constructionDateFormViewModel.Value
                    );
            this._constructionDateSourceFormViewModel = new FormPicklistViewModel(
                GeotechnicalPicklistGroup.ConstructionDateSource.ToString(),
                this._picklistsService,
                "Construction date source",
                false,
                value => _inventoryItem.ConstructionDateSource = value,
                new List<ValidationAttribute>()
                {
                    this._constructionDateSourceDependentOnConstructionDateAttribute,
                    this._constructionDateSourceRequiredIfConstructionDateAttribute
                }
            );
            this._constructionDateSourceQualityDependentOnConstructionDateAttribute =
                new DependentOnAttribute(this._constructionDateFormViewModel.AttributeName, this._constructionDateFormViewModel.Value);
            this._constructionDateSourceQualityRequiredIfConstructionDateAttribute =
                new RequiredIfNotNullAttribute(
                    this._constructionDateFormViewModel.AttributeName,
                    this._constructionDateFormViewModel.Value
                );
            this._constructionDateSourceQualityFormViewModel = new FormPicklistViewModel(
                GeotechnicalPicklistGroup.ConstructionDateQuality.ToString(),
                this._picklistsService,
                "Quality of construction date source",
                false,
                value => _inventoryItem.ConstructionDateSourceQuality = value,
                new List<ValidationAttribute>()
                {
                    this._constructionDateSourceQualityDependentOnConstructionDateAttribute,
                    this._constructionDateSourceQualityRequiredIfConstructionDateAttribute
                }
            );
            
            // The decommission date follows the same pattern as the construction date but governs
            // three dependents: source, source quality and reason.
            this._decommissionDateFormViewModel = new FormInputViewModel<DateTimeOffset?>(
                "Date of decommission",
                false,
                value => _inventoryItem.DecommissionDate = value?.DateTime,
                null
            );
            this._decommissionDateSourceDependentOnDecommissionDateAttribute =
                new DependentOnAttribute(this._decommissionDateFormViewModel.AttributeName, this._decommissionDateFormViewModel.Value);
            this._decommissionDateSourceRequiredIfDecommissionDateAttribute =
                new RequiredIfNotNullAttribute(
                    this._decommissionDateFormViewModel.AttributeName,
                    this._decommissionDateFormViewModel.Value
                );
            this._decommissionDateSourceFormViewModel = new FormPicklistViewModel(
                GeotechnicalPicklistGroup.DecommissionDateSource.ToString(),
                this._picklistsService,
                "Decommission date source",
                false,
                value => _inventoryItem.DecommissionDateSource = value,
                new List<ValidationAttribute>()
                {
                    this._decommissionDateSourceDependentOnDecommissionDateAttribute,
                    this._decommissionDateSourceRequiredIfDecommissionDateAttribute
                }
            );
            this._decommissionDateSourceQualityDependentOnDecommissionDateAttribute =
                new DependentOnAttribute(this._decommissionDateFormViewModel.AttributeName, this._decommissionDateFormViewModel.Value);
            this._decommissionDateSourceQualityRequiredIfDecommissionDateAttribute =
                new RequiredIfNotNullAttribute(
                    this._decommissionDateFormViewModel.AttributeName,
                    this._decommissionDateFormViewModel.Value
                );
            this._decommissionDateSourceQualityFormViewModel = new FormPicklistViewModel(
                GeotechnicalPicklistGroup.DecommissionDateQuality.ToString(),
                this._picklistsService,
                "Quality of decommission date source",
                false,
                value => _inventoryItem.DecommissionDateSourceQuality = value,
                new List<ValidationAttribute>()
                {
                    this._decommissionDateSourceQualityDependentOnDecommissionDateAttribute,
                    this._decommissionDateSourceQualityRequiredIfDecommissionDateAttribute
                }
            );
            this._decommissionReasonDependentOnDecommissionDateAttribute =
                new DependentOnAttribute(this._decommissionDateFormViewModel.AttributeName, this._decommissionDateFormViewModel.Value);
            this._decommissionReasonRequiredIfDecommissionDateAttribute =
                new RequiredIfNotNullAttribute(
                    this._decommissionDateFormViewModel.AttributeName,
                    this._decommissionDateFormViewModel.Value
                );
            this._decommissionReasonFormViewModel = new FormPicklistViewModel(
                GeotechnicalPicklistGroup.DecommissionReason.ToString(),
                this._picklistsService,
                "Reason for decommissioning",
                false,
                value => _inventoryItem.DecommissionReason = value,
                new List<ValidationAttribute>()
                {
                    this._decommissionReasonDependentOnDecommissionDateAttribute,
                    this._decommissionReasonRequiredIfDecommissionDateAttribute
                }
            );

            // Status starts at the id of the Proposed picklist, fetched with an await while the
            // list is built, and has no setter, so edits to it never reach the item. Description
            // allows at most 2000 characters. The seven date-related inputs come last, after the
            // four general fields.
            this.FormInputs = new List<IFormInputViewModel>()
            {
                new FormPicklistViewModel(
                    GeotechnicalPicklistGroup.INVENTORY_ITEMS_TYPES.ToString(),
                    this._picklistsService,
                    "Type",
                    true,
                    value => _inventoryItem.Type = value
                ),
                new FormPicklistViewModel(
                    GeotechnicalPicklistGroup.Statuses.ToString(),
                    this._picklistsService,
                    "Status",
                    true
                )
                {
                    Value = (await this._picklistsService.GetPicklistAsync(Statuses.Proposed.ToString())).Id
                },
                new FormInputViewModel<string>(
                    "Description",
                    false,
                    value => _inventoryItem.Description = value,
                    new List<ValidationAttribute>()
                    {
                        new StringLengthAttribute(2000)
                    }
                ),
                new FormPicklistViewModel(
                    GeotechnicalPicklistGroup.ReviewRequired.ToString(),
                    this._picklistsService,
                    "Review Required",
                    false,
                    value => _inventoryItem.ReviewRequired = value
                ),
                this._constructionDateFormViewModel,
                this._constructionDateSourceFormViewModel,
                this._constructionDateSourceQualityFormViewModel,
                this._decommissionDateFormViewModel,
                this._decommissionDateSourceFormViewModel,
                this._decommissionDateSourceQualityFormViewModel,
                this._decommissionReasonFormViewModel
            };
            // Handlers are attached only after every input exists, since each handler touches the
            // date input and all of its dependents; subscribing the dependents too means choosing
            // a source or reason also refreshes and re-checks the group.
            this._constructionDateFormViewModel.PropertyChanged += ConstructionAttribute_PropertyChanged;
            this._constructionDateSourceFormViewModel.PropertyChanged += ConstructionAttribute_PropertyChanged;
            this._constructionDateSourceQualityFormViewModel.PropertyChanged += ConstructionAttribute_PropertyChanged;
            this._decommissionDateFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            this._decommissionDateSourceFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            this._decommissionDateSourceQualityFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            this._decommissionReasonFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
        }

        private void ConstructionAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof gives just "Value" whatever the type argument, so this matches the Value
            // property of both date and picklist inputs and ignores other property changes.
            if (e.PropertyName == nameof(FormInputViewModel<bool>.Value))
            {
                // Every attribute gets the current date before any validation, so a dependent
                // never checks against a stale date.
                this._constructionDateSourceDependentOnConstructionDateAttribute.AttributeValue =
                    this._constructionDateFormViewModel.Value;
                this._constructionDateSourceQualityDependentOnConstructionDateAttribute.AttributeValue =
                    this._constructionDateFormViewModel.Value;
                this._constructionDateSourceRequiredIfConstructionDateAttribute.AttributeValue =
                    this._constructionDateFormViewModel.Value;
                this._constructionDateSourceQualityRequiredIfConstructionDateAttribute.AttributeValue = 
                    this._constructionDateFormViewModel.Value;

                // Re-validation runs only when a date is set: choosing a construction date
                // re-checks source and quality at once, while clearing it updates the attributes
                // but leaves the dependents' current validation state untouched until they
                // validate again.
                if (this._constructionDateFormViewModel.Value != null)
                {
                    this._constructionDateSourceFormViewModel.Validate();
                    this._constructionDateSourceQualityFormViewModel.Validate();
                }
            }
        }
        /// <summary>
        /// Mirrors the construction handler for the decommission date, which has three dependents:
        /// source, source quality and reason.
        /// </summary>
        private void DecommissionAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FormInputViewModel<bool>.Value))
            {
                this._decommissionDateSourceDependentOnDecommissionDateAttribute.AttributeValue =
                    this._decommissionDateFormViewModel.Value;
                this._decommissionDateSourceQualityDependentOnDecommissionDateAttribute.AttributeValue =
                    this._decommissionDateFormViewModel.Value;
                this._decommissionReasonDependentOnDecommissionDateAttribute.AttributeValue =
                    this._decommissionDateFormViewModel.Value;
                this._decommissionDateSourceRequiredIfDecommissionDateAttribute.AttributeValue =
                    this._decommissionDateFormViewModel.Value;
                this._decommissionDateSourceQualityRequiredIfDecommissionDateAttribute.AttributeValue = 
                    this._decommissionDateFormViewModel.Value;
                this._decommissionReasonRequiredIfDecommissionDateAttribute.AttributeValue = 
                    this._decommissionDateFormViewModel.Value;
                
                // Same rule: a set decommission date re-checks all three dependents, while a
                // cleared one only updates the attributes.
                if (this._decommissionDateFormViewModel.Value != null)
                {
                    this._decommissionDateSourceFormViewModel.Validate();
                    this._decommissionDateSourceQualityFormViewModel.Validate();
                    this._decommissionReasonFormViewModel.Validate();
                }
            }
        }
    }
}
