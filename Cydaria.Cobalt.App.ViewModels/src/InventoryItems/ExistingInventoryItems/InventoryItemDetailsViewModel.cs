/*
 * Shows one inventory item of a geotechnical asset as a form, lets the user edit it while the
 * parent asset's inspection is in progress, and saves, confirms or deletes it through services
 * bound to one package. Prepare stores the item and the package, Initialize creates the services,
 * loads the parent asset and sets the button flags, and InitializeFormInputs builds the common
 * inputs plus the inputs for the item's type, whose setter callbacks write edits straight into the
 * held item or its typed record. Saving and confirming both look for a default activity: the user
 * either accepts it in a confirmation dialog or is sent to pick one, and the typed record is first
 * brought in line with the edited base item. Rules between fields, such as a date source that is
 * required once a date is set, live in validation attributes, and PropertyChanged handlers keep
 * the value each rule compares against up to date. Services are disposed when the view disappears
 * and created again when it comes back.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.UniclassAdmmCodes;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems
{
    /// <summary>
    /// Form view model for an existing inventory item; the type argument is the navigation
    /// parameter that Prepare receives and that supplies the package id and the item.
    /// </summary>
    public class InventoryItemDetailsViewModel : FormViewModel<InventoryItemDetailsNavParam>
    {
        /// <summary>
        /// The factories are kept for the whole life of the page, so that CreateServices can build
        /// fresh services for the same package after ViewDisappeared has disposed the previous
        /// ones.
        /// </summary>
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        private readonly IUniclassAdmmCodesServiceFactory _uniclassAdmmCodesServiceFactory;

        /// <summary>
        /// Current service instances, replaced on every CreateServices call and disposed together
        /// in ViewDisappeared; ViewAppearing reads _servicesDisposed to decide whether they must be
        /// built again.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private PicklistsService _picklistsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        private UniclassAdmmCodesService _uniclassAdmmCodesService;
        /// <summary>
        /// True from the end of ViewDisappeared until the next CreateServices call has finished.
        /// </summary>
        private bool _servicesDisposed;

        /// <summary>
        /// Kept whole because PackageId and ParentType are reused when creating services and when
        /// navigating to other pages.
        /// </summary>
        private InventoryItemDetailsNavParam _parameter;
        /// <summary>
        /// The item the form edits: the setter callbacks of the common and legacy inputs write into
        /// this object, and CancelAsync replaces it with a copy reloaded from the service.
        /// </summary>
        private SDK.Models.Geotechnical.InventoryItems.InventoryItem _inventoryItem;

        /// <summary>
        /// Picklist entry of the item's type, looked up in InitializeFormInputs; its Value text
        /// picks the type branch there and in OnOkClicked and OpenSelectActivity, so those two
        /// actions depend on the form inputs having been built first.
        /// </summary>
        private SDK.Models.Picklists.Picklist _inventoryItemType;
        /// <summary>
        /// Entry looked up with the text "Other (please specify)"; the rule on the additional
        /// reason compares the selected access constraint reason against it.
        /// </summary>
        private SDK.Models.Picklists.Picklist _otherReasonPicklist;
        /// <summary>
        /// Entry looked up with the text "None"; the shrub and tree height rules compare the
        /// density selections against it.
        /// </summary>
        private SDK.Models.Picklists.Picklist _densityPicklist;

        /// <summary>
        /// Loaded only for Drainage and SGM items; SubTypeForm_PropertyChanged searches it for the
        /// entry whose Picklist matches the selected type.
        /// </summary>
        private IEnumerable<SDK.Models.Geotechnical.UniclassAdmmCodes.UniclassAdmm> _uniclassAdmmCodes;

        /// <summary>
        /// These typed records start as empty instances so that Delete and OpenSelectActivity can
        /// read all five for any item type; only the branch matching the item's type replaces one
        /// with the record loaded from the service.
        /// </summary>
        private SDK.Models.Geotechnical.InventoryItems.AccessConstraint _accessConstraint = new SDK.Models.Geotechnical.InventoryItems.AccessConstraint();
        private SDK.Models.Geotechnical.InventoryItems.Drainage _drainage = new SDK.Models.Geotechnical.InventoryItems.Drainage();
        private SDK.Models.Geotechnical.InventoryItems.GeologyMaterial _geologyMaterial = new SDK.Models.Geotechnical.InventoryItems.GeologyMaterial();
        private SDK.Models.Geotechnical.InventoryItems.SGM _sgm = new SDK.Models.Geotechnical.InventoryItems.SGM();
        private SDK.Models.Geotechnical.InventoryItems.Vegetation _vegetation = new SDK.Models.Geotechnical.InventoryItems.Vegetation();

        /// <summary>
        /// Loaded in Initialize; its inspection status drives the edit and delete flags, and its
        /// geometry is passed to the recalculations after a delete.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;
        /// <summary>
        /// Length inputs in whole metres; the item length is built on every InitializeFormInputs
        /// call, the calculated length only for items that have a mid location.
        /// </summary>
        private FormNumberViewModel<int?> _itemLengthForm;
        private FormNumberViewModel<int?> _calculatedLengthForm;

        private FormPicklistViewModel _reasonForm;
        private FormInputViewModel<string> _additionalReasonForm;
        private FormPicklistViewModel _drainagePositionForm;
        private FormPicklistViewModel _drainageTypeForm;

        // Generally shared between Drainage and SGM
        private FormInputViewModel<string> _uniclassCode2015Form;
        /// <summary>
        /// Both code inputs are filled from the Uniclass/ADMM table when the drainage or SGM type
        /// changes; they are built without a setter callback, so OnOkClicked and OpenSelectActivity
        /// copy their values into the typed record themselves.
        /// </summary>
        private FormInputViewModel<string> _admmCodeForm;

        // Generally shared between Geology Material and SGM
        private FormPicklistViewModel _informationSourceForm;
        /// <summary>
        /// Only the Geology Material branch creates the information source and geology inputs, and
        /// only the SGM branch creates the SGM type, vertical extent and temporary repair inputs.
        /// </summary>
        private FormPicklistViewModel _inSituGeologyForm;
        private FormPicklistViewModel _embankmentGeologyForm;
        private FormPicklistViewModel _shwFillClassForm;
        private FormPicklistViewModel _sgmTypeForm;
        private FormPicklistViewModel _verticalExtentForm;
        private FormCheckboxViewModel _temporaryRepairForm;

        // Vegetation
        private FormPicklistViewModel _bareGroundForm;
        private FormPicklistViewModel _grassForm;
        private FormPicklistViewModel _bramblesForm;
        private FormPicklistViewModel _shrubsForm;
        /// <summary>
        /// Height inputs whose validation depends on the shrubs and trees selections through the
        /// attributes declared further down.
        /// </summary>
        private FormPicklistViewModel _shrubHeightForm;
        private FormPicklistViewModel _treesForm;
        private FormPicklistViewModel _treeHeightForm;

        // Legacy
        private FormInputViewModel<DateTimeOffset?> _constructionDateFormViewModel;
        /// <summary>
        /// The two date inputs write DateTime values back into the item; each source, quality and
        /// reason picklist that belongs to a date is governed by the attributes declared below.
        /// </summary>
        private FormPicklistViewModel _constructionDateSourceFormViewModel;
        private FormPicklistViewModel _constructionDateSourceQualityFormViewModel;

        private FormInputViewModel<DateTimeOffset?> _decommissionDateFormViewModel;
        private FormPicklistViewModel _decommissionDateSourceFormViewModel;
        private FormPicklistViewModel _decommissionDateSourceQualityFormViewModel;
        private FormPicklistViewModel _decommissionReasonFormViewModel;

        /// <summary>
        /// Each of these is built with the date input's AttributeName and the date value at build
        /// time; the Construction and Decommission handlers copy every later date change into
        /// AttributeValue, so validation judges the current date.
        /// </summary>
        private DependentOnAttribute _constructionDateSourceDependentOnConstructionDateAttribute;
        private DependentOnAttribute _constructionDateSourceQualityDependentOnConstructionDateAttribute;

        private DependentOnAttribute _decommissionDateSourceDependentOnDecommissionDateAttribute;
        private DependentOnAttribute _decommissionDateSourceQualityDependentOnDecommissionDateAttribute;
        private DependentOnAttribute _decommissionReasonDependentOnDecommissionDateAttribute;

        /// <summary>
        /// Paired one to one with the DependentOn attributes above; both members of a pair hold the
        /// same date and are updated together by the same handler.
        /// </summary>
        private RequiredIfNotNullAttribute _constructionDateSourceRequiredIfConstructionDateAttribute;
        private RequiredIfNotNullAttribute _constructionDateSourceQualityRequiredIfConstructionDateAttribute;

        private RequiredIfNotNullAttribute _decommissionDateSourceRequiredIfDecommissionDateAttribute;
        private RequiredIfNotNullAttribute _decommissionDateSourceQualityRequiredIfDecommissionDateAttribute;
        private RequiredIfNotNullAttribute _decommissionReasonRequiredIfDecommissionDateAttribute;

        /// <summary>
        /// Rules for the type-specific inputs: the additional reason is tied to the reason
        /// selection, and each height to its density selection compared with the "None" entry.
        /// </summary>
        private RequiredIfValueAttribute _additionalReasonRequiredIfReasonOtherAttribute;
        private RequiredIfNotValueAttribute _shrubHeightRequiredIfShrubsNotNoneAttribute;
        private RequiredIfNotValueAttribute _treeHeightRequiredIfHeightNotNoneAttribute;
        private DepedentOnCertainValueAttribute _shrubHeightDependentOnCertainShrubValueAttribute;
        private DepedentOnCertainValueAttribute _treeHeightDependentOnCertainTreeValueAttribute;

        private bool _showEdit;
        private bool _canConfirm;
        private bool _showDelete;

        /// <summary>
        /// Raised to ask the view for a yes/no dialog; each ConfirmationMessage carries the
        /// callback that runs the path for the chosen answer.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();

        public IMvxAsyncCommand ViewContentsCommand { get; private set; }
        public IMvxAsyncCommand ConfirmCommand { get; private set; }
        public IMvxCommand DeleteCommand { get; private set; }
        public IMvxCommand EditCommand { get; private set; }

        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        public bool ShowEdit
        {
            get => _showEdit;
            private set => SetProperty(ref _showEdit, value);
        }

        /// <summary>
        /// Backed by _canConfirm; it turns false when editing starts, after a confirm with the
        /// default activity, after a save, and whenever an activity is already linked at
        /// Initialize.
        /// </summary>
        public bool ShowConfirm
        {
            get => _canConfirm;
            private set => SetProperty(ref _canConfirm, value);
        }

        public bool ShowDelete
        {
            get => _showDelete;
            private set => SetProperty(ref _showDelete, value);
        }

        /// <summary>
        /// Reads _inventoryItem, so it can only be evaluated after Prepare has stored the item.
        /// </summary>
        public string Subtitle => $"Inventory Item {_inventoryItem.VisibleId}";

        public InventoryItemDetailsViewModel(IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,
            IUniclassAdmmCodesServiceFactory uniclassAdmmCodesServiceFactory) : base(navigationService)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _uniclassAdmmCodesServiceFactory = uniclassAdmmCodesServiceFactory;

            // Each command wraps a private action; Edit switches the form to editing and hides the
            // edit, confirm and delete buttons until InitFlags and Initialize set them again.
            FormTitle = "Details";
            ViewContentsCommand = new MvxAsyncCommand(() => OpenInventoryItemContentsView());
            ConfirmCommand = new MvxAsyncCommand(() => Confirm());
            DeleteCommand = new MvxCommand(() => Delete());
            EditCommand = new MvxCommand(() =>
            {
                IsEditing = true;
                ShowEdit = false;
                ShowConfirm = false;
                ShowDelete = false;
            });
        }

        public override void Prepare(InventoryItemDetailsNavParam parameter)
        {
            // Stores the item and the whole parameter; the PackageId inside it is needed before
            // any service can be created.
            base.Prepare();
            _inventoryItem = parameter.InventoryItem;
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            // Services are created first because every later step in this method reads one of
            // them; CancelAsync calls this method again, so each call builds a new set of
            // services.
            CreateServices();
            await base.Initialize();
            FormSubtitle = Subtitle;
            // GeotechnicalAsset is read with .Value, so the item must carry the id of its parent
            // asset.
            _parentAsset = await _assetsService.GetAssetAsync(_inventoryItem.GeotechnicalAsset.Value);
            // InitFlags reads _parentAsset, so it can only run after the asset has been loaded.
            await InitFlags();
            int linkCount = await _activitiesService.GetLinksForEntityCountAsync(_inventoryItem.Id, EntityType.InventoryItem);
            // Confirm is offered only when no activity is linked yet and editing is allowed; for
            // example 0 links with an in-progress inspection gives true, while 1 link, or an
            // inspection in any other status, gives false.
            ShowConfirm = linkCount == 0 && ShowEdit;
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

        /// <summary>
        /// Every service is disposed when the view disappears. ViewAppearing creates new ones when
        /// the view comes back.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _picklistsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _uniclassAdmmCodesService.Dispose();
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Every service is bound to the same package id; the flag is cleared only after all
            // seven services exist.
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _uniclassAdmmCodesService = _uniclassAdmmCodesServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        public override async Task SubmitAsync()
        {
            // The base submit runs before the activity lookup; the item itself is written only
            // later, in OnOkClicked or from the activity selection page.
            await base.SubmitAsync();
            // The default activity decides the path: with one, the user is asked whether to apply
            // it; without one, the activity selection page opens straight away.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_inventoryItem.Id, EntityType.InventoryItem);
            if (defaultActivity != null)
            {
                // The activity's Type id is resolved to its picklist so that the message can show
                // its Value; the format arguments are the activity's visible id, that value and
                // the activity's date, in that order.
                var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                ConfirmationMessage msg = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
                    ConfirmationCallback = async (ok) =>
                    {
                        if (ok)
                        {
                            // Accepting links the default activity and saves the item in one step.
                            await OnOkClicked(defaultActivity);
                        }
                        else
                        {
                            // Declining sends the user to choose another activity, with the
                            // UpdateInventoryItem action type passed along.
                            await OpenSelectActivity(ActionType.UpdateInventoryItem);
                        }
                    }
                };
                // The save runs inside the callback once the user answers, not in SubmitAsync
                // itself.
                _confirmationInteraction.Raise(msg);
                
            }
            else
            {
                await OpenSelectActivity(ActionType.UpdateInventoryItem);
            }
        }

        public override async Task CancelAsync()
        {
            // The edited object is kept so it can be compared with a copy reloaded from the
            // service; _inventoryItem is replaced by that copy before the question is asked, so
            // the held item loses its edits whichever answer is given.
            SDK.Models.Geotechnical.InventoryItems.InventoryItem currentInventoryItem = _inventoryItem;
            _inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_inventoryItem.Id);
            // The != operator of the item type decides whether there is a difference; when it
            // finds one, the user is warned that changes will be lost before anything is rebuilt.
            if (currentInventoryItem != _inventoryItem)
            {
                ConfirmationMessage msg = new ConfirmationMessage
                {
                    Message = Confirmations.LoseChanges,
                    NoText = "Cancel",
                    ConfirmationCallback = async (ok) =>
                    {
                        if (ok)
                        {
                            // OK rebuilds the page through Initialize from the reloaded item; the
                            // answer labelled Cancel does nothing, so the form keeps showing its
                            // inputs.
                            await Initialize();
                        }
                    }
                };
                _confirmationInteraction.Raise(msg);
            }
            else
            {
                await Initialize();
            }
        }

        public async Task OpenInventoryItemContentsView()
        {
            // Opens the contents page of this item, passing on the package and the parent type
            // from the incoming parameter together with this item's id.
            await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam {
                PackageId = _parameter.PackageId,
                InventoryItemId = _inventoryItem.Id,
                ParentType = _parameter.ParentType
            });
        }

        #region Validation

        private async Task Confirm()
        {
            // Confirming follows the same default-activity choice as SubmitAsync, but on OK it
            // only links the activity, passing true as the last argument where a save passes
            // false, and writes nothing to the item.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_inventoryItem.Id, EntityType.InventoryItem);
            if (defaultActivity != null)
            {
                var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                ConfirmationMessage msg = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value,  defaultActivity.Date),
                    ConfirmationCallback = async (ok) =>
                    {
                        if (ok)
                        {
                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _inventoryItem.Id, EntityType.InventoryItem, true);
                            // Only the Confirm button is hidden here; the edit and delete flags
                            // keep their values.
                            ShowConfirm = false;
                        }
                        else
                        {
                            // Declining opens activity selection with the Confirm action type
                            // instead of UpdateInventoryItem.
                            await OpenSelectActivity(ActionType.Confirm);
                        }
                    }
                };
                _confirmationInteraction.Raise(msg);
            }
            else
            {
                await OpenSelectActivity(ActionType.Confirm);
            }
        }

        #endregion

        #region FormInputs

        public override async Task InitializeFormInputs()
        {
            #region Initialize

            // Items with a mid location show both the stored ItemLength and a length derived from
            // the chainages, each rounded with Math.Round's default round-half-to-even rule; for
            // example StartChainage 100.4 and EndChainage 120.9 give 20.5, which rounds to 20.
            // ItemLength, StartChainage and EndChainage are read with .Value, so all three must be
            // set on such items.
            if(_inventoryItem.MidLocation != null)
            {
                _itemLengthForm = new FormNumberViewModel<int?>("Length (m)")
                {
                    Value = (int?)Math.Round(_inventoryItem.ItemLength.Value),
                    FractionDigits = 0
                };
                _calculatedLengthForm = new FormNumberViewModel<int?>("Calculated length (m)")
                {
                    Value = (int?)Math.Round(Math.Abs(_inventoryItem.EndChainage.Value - _inventoryItem.StartChainage.Value)),
                    FractionDigits = 0
                };
            }
            else
            {
                // Without a mid location only one length input is shown, taken from the chainages,
                // or 0 when EndChainage is null; _calculatedLengthForm is not touched in this
                // branch.
                _itemLengthForm = new FormNumberViewModel<int?>("Length (m)")
                {
                    Value = _inventoryItem.EndChainage is null ? 0 : (int?)Math.Round(Math.Abs(_inventoryItem.EndChainage.Value - _inventoryItem.StartChainage.Value)),
                    FractionDigits = 0
                };
            }


            #endregion

            #region Legacy Fields

            // The callback stores x?.DateTime, which keeps the clock time of the DateTimeOffset
            // and drops its offset; a cleared input stores null.
            _constructionDateFormViewModel = new FormInputViewModel<DateTimeOffset?>("Date of construction", false, x => { _inventoryItem.ConstructionDate = x?.DateTime; })
            {
                Value = _inventoryItem.ConstructionDate
            };

            // Two attributes are built for each dependent field, both from the date as it is now;
            // ConstructionAttribute_PropertyChanged keeps them in step afterwards.
            _constructionDateSourceDependentOnConstructionDateAttribute = new DependentOnAttribute(_constructionDateFormViewModel.AttributeName, _constructionDateFormViewModel.Value);
            _constructionDateSourceRequiredIfConstructionDateAttribute = new RequiredIfNotNullAttribute(_constructionDateFormViewModel.AttributeName, _constructionDateFormViewModel.Value);

            _constructionDateSourceFormViewModel =
                new FormPicklistViewModel(GeotechnicalPicklistGroup.ConstructionDateSource.ToString(), _picklistsService, "Construction date source", false, x => { _inventoryItem.ConstructionDateSource = x; }, new List<System.ComponentModel.DataAnnotations.ValidationAttribute>
                {
                    _constructionDateSourceDependentOnConstructionDateAttribute,
                    _constructionDateSourceRequiredIfConstructionDateAttribute
                })
                {
                    Value = _inventoryItem.ConstructionDateSource
                };


            // The quality input gets its own pair of attribute instances, so the handler must
            // update both pairs for the two fields to agree.
            _constructionDateSourceQualityDependentOnConstructionDateAttribute = new DependentOnAttribute(_constructionDateFormViewModel.AttributeName, _constructionDateFormViewModel.Value);
            _constructionDateSourceQualityRequiredIfConstructionDateAttribute = new RequiredIfNotNullAttribute(_constructionDateFormViewModel.AttributeName, _constructionDateFormViewModel.Value);

            _constructionDateSourceQualityFormViewModel =
                new FormPicklistViewModel(GeotechnicalPicklistGroup.ConstructionDateQuality.ToString(), _picklistsService, "Quality of construction date source", false, x => { _inventoryItem.ConstructionDateSourceQuality = x; }, new List<System.ComponentModel.DataAnnotations.ValidationAttribute>
                {
                    _constructionDateSourceQualityDependentOnConstructionDateAttribute,
                    _constructionDateSourceQualityRequiredIfConstructionDateAttribute
                })
                {
                    Value = _inventoryItem.ConstructionDateSourceQuality
                };

            // The decommission date is written back the same way, offset dropped and null kept.
            _decommissionDateFormViewModel = new FormInputViewModel<DateTimeOffset?>("Date of decommission", false, x => { _inventoryItem.DecommissionDate = x?.DateTime; })
            {
                Value = _inventoryItem.DecommissionDate
            };

            // Three dependants hang off the decommission date (source, quality and reason), each
            // with its own DependentOn and RequiredIfNotNull pair.
            _decommissionDateSourceDependentOnDecommissionDateAttribute = new DependentOnAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);
            _decommissionDateSourceRequiredIfDecommissionDateAttribute = new RequiredIfNotNullAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);

            _decommissionDateSourceFormViewModel =
                new FormPicklistViewModel(GeotechnicalPicklistGroup.DecommissionDateSource.ToString(), _picklistsService, "Decommission date source", false, x => { _inventoryItem.DecommissionDateSource = x; }, new List<System.ComponentModel.DataAnnotations.ValidationAttribute>
                {
                    _decommissionDateSourceDependentOnDecommissionDateAttribute,
                    _decommissionDateSourceRequiredIfDecommissionDateAttribute
                })
                {
                    Value = _inventoryItem.DecommissionDateSource
                };

            _decommissionDateSourceQualityDependentOnDecommissionDateAttribute = new DependentOnAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);
            _decommissionDateSourceQualityRequiredIfDecommissionDateAttribute = new RequiredIfNotNullAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);

            _decommissionDateSourceQualityFormViewModel =
                new FormPicklistViewModel(GeotechnicalPicklistGroup.DecommissionDateQuality.ToString(), _picklistsService, "Quality of decommission date source", false, x => { _inventoryItem.DecommissionDateSourceQuality = x; },
                    new List<System.ComponentModel.DataAnnotations.ValidationAttribute>
                    {
                        _decommissionDateSourceQualityDependentOnDecommissionDateAttribute,
                        _decommissionDateSourceQualityRequiredIfDecommissionDateAttribute
                    })
                {
                    Value = _inventoryItem.DecommissionDateSourceQuality
                };

            _decommissionReasonDependentOnDecommissionDateAttribute = new DependentOnAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);
            _decommissionReasonRequiredIfDecommissionDateAttribute = new RequiredIfNotNullAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);

            _decommissionReasonFormViewModel =
                new FormPicklistViewModel(GeotechnicalPicklistGroup.DecommissionReason.ToString(), _picklistsService, "Reason for decommissioning", false, x => { _inventoryItem.DecommissionReason = x; }, new List<System.ComponentModel.DataAnnotations.ValidationAttribute>
                {
                    _decommissionReasonDependentOnDecommissionDateAttribute,
                    _decommissionReasonRequiredIfDecommissionDateAttribute
                })
                {
                    Value = _inventoryItem.DecommissionReason
                };

            #endregion

            #region Common Fields

            // FormInputs is rebuilt from scratch on each call, in this order: ID, Type, Status,
            // Description, Review required, then the seven legacy date inputs; the insert
            // positions below count from this list. Status is built without a setter callback, so
            // a new status selection is not written into _inventoryItem here.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormNumberViewModel<int>("ID", isReadOnly : true)
                {
                    Value = _inventoryItem.VisibleId,
                    FractionDigits = 0
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.INVENTORY_ITEMS_TYPES.ToString(), _picklistsService, "Type", isReadOnly : true)
                {
                    Value = _inventoryItem.Type
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.Statuses.ToString(), _picklistsService, "Status")
                {
                    Value = _inventoryItem.Status
                },
                new FormInputViewModel<string>("Description", false, x => { _inventoryItem.Description = x; }, new List<System.ComponentModel.DataAnnotations.ValidationAttribute>
                {
                    new System.ComponentModel.DataAnnotations.StringLengthAttribute(2000)
                })
                {
                    Value = _inventoryItem.Description
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.ReviewRequired.ToString(), _picklistsService, "Review required", false, x => { _inventoryItem.ReviewRequired = x; }, null)
                {
                    Value = _inventoryItem.ReviewRequired
                },
                _constructionDateFormViewModel,
                _constructionDateSourceFormViewModel,
                _constructionDateSourceQualityFormViewModel,
                _decommissionDateFormViewModel,
                _decommissionDateSourceFormViewModel,
                _decommissionDateSourceQualityFormViewModel,
                _decommissionReasonFormViewModel
            };

            // Both branches above set _itemLengthForm, so it is placed at index 4, between
            // Description and Review required; the calculated length follows at index 5 only when
            // it differs, so 20 and 20 show one input while 20 and 23 show both.
            if (_itemLengthForm is not null)
            {
                FormInputs.Insert(4, _itemLengthForm);
                if (_calculatedLengthForm is not null && _calculatedLengthForm.Value != _itemLengthForm.Value)
                {
                    FormInputs.Insert(5, _calculatedLengthForm);
                }
            }

            #endregion

            #region Specific Fields
            // The type's picklist Value is matched as exact text; any other type gets no specific
            // inputs and keeps the empty placeholder records.
            _inventoryItemType = await _picklistsService.GetPicklistAsync(_inventoryItem.Type.Value);
            switch (_inventoryItemType.Value)
            {
                case "Access Constraint":
                    // Each branch loads its typed record first, because the inputs built next take
                    // their initial values from it and their setter callbacks write into it.
                    _accessConstraint = await _inventoryItemsService.GetAccessConstraintAsync(_inventoryItem.Id);
                    _reasonForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.AccessConstraintReason.ToString(), _picklistsService, "Access constraint reason", true, x => { _accessConstraint.Reason = x; })
                    {
                        Value = _accessConstraint.Reason
                    };
                    // The "Other" entry is fetched before the rule is built, so the rule has
                    // something to compare the reason against.
                    _otherReasonPicklist = await _picklistsService.GetPicklistAsync("Other (please specify)");
                    _additionalReasonRequiredIfReasonOtherAttribute = new RequiredIfValueAttribute(
                        _reasonForm.AttributeName, _reasonForm.Value, _otherReasonPicklist);
                    _additionalReasonForm = new FormInputViewModel<string>("Access constraint other reason", false, x => { _accessConstraint.AdditionalReason = x; }, new List<System.ComponentModel.DataAnnotations.ValidationAttribute>
                    {
                        _additionalReasonRequiredIfReasonOtherAttribute,
                        new System.ComponentModel.DataAnnotations.StringLengthAttribute(2000),
                    })
                    {
                        Value = _accessConstraint.AdditionalReason
                    };
                    // Both inputs share one handler, which refreshes the rule's compared value and
                    // revalidates the additional reason.
                    _reasonForm.PropertyChanged += AccessConstraintAttribute_PropertyChanged;
                    _additionalReasonForm.PropertyChanged += AccessConstraintAttribute_PropertyChanged;
                    FormInputs.Add(_reasonForm);
                    FormInputs.Add(_additionalReasonForm);
                    break;
                case "Drainage":
                    _drainage = await _inventoryItemsService.GetDrainageAsync(_inventoryItem.Id);
                    // The full code table is loaded here so that a type change can fill both codes
                    // without another service call.
                    _uniclassAdmmCodes = await _uniclassAdmmCodesService.GetUniclassAdmmCodes();
                    _drainagePositionForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.DrainagePosition.ToString(), _picklistsService, "Drainage position", true, x => { _drainage.Position = x; })
                    {
                        Value = _drainage.Position
                    };
                    _drainageTypeForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.DrainageType.ToString(), _picklistsService, "Drainage type", true, x => { _drainage.DrainageType = x; })
                    {
                        Value = _drainage.DrainageType
                    };

                    _uniclassCode2015Form = new FormInputViewModel<string>("Uniclass 2015 code")
                    {
                        Value = _drainage.UniclassCode2015
                    };

                    _admmCodeForm = new FormInputViewModel<string>("ADMM code")
                    {
                        Value = _drainage.AdmmCode
                    };

                    // Only the type input is watched; changing the position does not touch the
                    // codes.
                    _drainageTypeForm.PropertyChanged += SubTypeForm_PropertyChanged;

                    FormInputs.Add(_drainagePositionForm);
                    FormInputs.Add(_drainageTypeForm);
                    FormInputs.Add(_uniclassCode2015Form);
                    FormInputs.Add(_admmCodeForm);

                    break;
                case "Geology Material":
                    // Geology inputs carry no rules between fields, so no handlers are attached in
                    // this branch.
                    _geologyMaterial = await _inventoryItemsService.GetGeologyMaterialAsync(_inventoryItem.Id);
                    _informationSourceForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.InformationSource.ToString(), _picklistsService, "Source of information", true, x => { _geologyMaterial.InformationSource = x; })
                    {
                        Value = _geologyMaterial.InformationSource
                    };
                    _inSituGeologyForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.GeologyMaterial.ToString(), _picklistsService, "In situ geology", false, x => { _geologyMaterial.InsituGeology = x; })
                    {
                        Value = _geologyMaterial.InsituGeology
                    };
                    _embankmentGeologyForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.GeologyMaterial.ToString(), _picklistsService, "Embankment geology", false, x => { _geologyMaterial.EmbankmentGeology = x; })
                    {
                        Value = _geologyMaterial.EmbankmentGeology
                    };
                    _shwFillClassForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.ShwFillClass.ToString(), _picklistsService, "SHW fill class", false, x => { _geologyMaterial.ShwFillClass = x; })
                    {
                        Value = _geologyMaterial.ShwFillClass
                    };

                    FormInputs.Add(_informationSourceForm);
                    FormInputs.Add(_inSituGeologyForm);
                    FormInputs.Add(_embankmentGeologyForm);
                    FormInputs.Add(_shwFillClassForm);
                    break;
                case "SGM":
                    _sgm = await _inventoryItemsService.GetSgmAsync(_inventoryItem.Id);
                    // The same code table as for drainage is loaded, because the SGM type selects
                    // the codes in the same way.
                    _uniclassAdmmCodes = await _uniclassAdmmCodesService.GetUniclassAdmmCodes();
                    _sgmTypeForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.SgmType.ToString(), _picklistsService, "SGM type", true, x => { _sgm.SgmType = x; })
                    {
                        Value = _sgm.SgmType
                    };
                    _verticalExtentForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.VerticalExtent.ToString(), _picklistsService, "Vertical extent (%)", true, x => { _sgm.VerticalExtent = x; })
                    {
                        Value = _sgm.VerticalExtent
                    };
                    _temporaryRepairForm = new FormCheckboxViewModel("Temporary repair?", false, x => { _sgm.TemporaryRepair = x; })
                    {
                        // A null TemporaryRepair is shown as unchecked.
                        Value = _sgm.TemporaryRepair ?? false
                    };

                    _uniclassCode2015Form = new FormInputViewModel<string>("Uniclass 2015 code")
                    {
                        Value = _sgm.UniclassCode2015
                    };

                    _admmCodeForm = new FormInputViewModel<string>("ADMM code")
                    {
                        Value = _sgm.AdmmCode
                    };

                    // Shares the drainage handler, which works out from the non-null type input
                    // which of the two item types is on screen.
                    _sgmTypeForm.PropertyChanged += SubTypeForm_PropertyChanged;

                    FormInputs.Add(_sgmTypeForm);
                    FormInputs.Add(_verticalExtentForm);
                    FormInputs.Add(_temporaryRepairForm);
                    FormInputs.Add(_uniclassCode2015Form);
                    FormInputs.Add(_admmCodeForm);
                    break;
                case "Vegetation":
                    _vegetation = await _inventoryItemsService.GetVegetationAsync(_inventoryItem.Id);
                    _bareGroundForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Bare ground", true, x => { _vegetation.BareGround = x; })
                    {
                        Value = _vegetation.BareGround
                    };
                    _grassForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Grass", true, x => { _vegetation.Grass = x; })
                    {
                        Value = _vegetation.Grass
                    };
                    _bramblesForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Brambles", true, x => { _vegetation.Brambles = x; })
                    {
                        Value = _vegetation.Brambles
                    };
                    _shrubsForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Shrubs", true, x => { _vegetation.Shrubs = x; })
                    {
                        Value = _vegetation.Shrubs
                    };
                    // Looked up once and shared by the shrub and tree rules.
                    _densityPicklist = await _picklistsService.GetPicklistAsync("None");

                    // The rules are built before the height input so they can go into its
                    // validation list; "Shrub height" is passed to the dependent rule as the
                    // field's label.
                    _shrubHeightRequiredIfShrubsNotNoneAttribute = new RequiredIfNotValueAttribute(_shrubsForm.AttributeName, _shrubsForm.Value, _densityPicklist);
                    _shrubHeightDependentOnCertainShrubValueAttribute = new DepedentOnCertainValueAttribute("Shrub height", _shrubsForm.AttributeName, _shrubsForm.Value, _densityPicklist);

                    _shrubHeightForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.VegetationHeight.ToString(), _picklistsService, "Shrub height", false, x => { _vegetation.ShrubHeight = x; }, new List<System.ComponentModel.DataAnnotations.ValidationAttribute>
                    {
                        _shrubHeightRequiredIfShrubsNotNoneAttribute,
                        _shrubHeightDependentOnCertainShrubValueAttribute
                    })
                    {
                        Value = _vegetation.ShrubHeight
                    };
                    _treesForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Trees", true, x => { _vegetation.Trees = x; })
                    {
                        Value = _vegetation.Trees
                    };

                    // The tree height gets the same pair of rules, compared against the trees
                    // selection and the same "None" entry.
                    _treeHeightRequiredIfHeightNotNoneAttribute = new RequiredIfNotValueAttribute(_treesForm.AttributeName, _treesForm.Value, _densityPicklist);
                    _treeHeightDependentOnCertainTreeValueAttribute = new DepedentOnCertainValueAttribute("Tree height", _treesForm.AttributeName, _treesForm.Value, _densityPicklist);

                    _treeHeightForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.VegetationHeight.ToString(), _picklistsService, "Tree height", false, x => { _vegetation.TreeHeight = x; }, new List<System.ComponentModel.DataAnnotations.ValidationAttribute>
                    {
                        _treeHeightRequiredIfHeightNotNoneAttribute,
                        _treeHeightDependentOnCertainTreeValueAttribute
                    })
                    {
                        Value = _vegetation.TreeHeight
                    };

                    // All four inputs share one handler that refreshes every height rule from both
                    // density selections, whichever input changed.
                    _shrubsForm.PropertyChanged += VegetationAttribute_PropertyChanged;
                    _shrubHeightForm.PropertyChanged += VegetationAttribute_PropertyChanged;
                    _treesForm.PropertyChanged += VegetationAttribute_PropertyChanged;
                    _treeHeightForm.PropertyChanged += VegetationAttribute_PropertyChanged;

                    FormInputs.Add(_bareGroundForm);
                    FormInputs.Add(_grassForm);
                    FormInputs.Add(_bramblesForm);
                    FormInputs.Add(_shrubsForm);
                    FormInputs.Add(_shrubHeightForm);
                    FormInputs.Add(_treesForm);
                    FormInputs.Add(_treeHeightForm);

                    break;
                default:
                    break;
            }

            #endregion
            #region Legacy Fields
            // Legacy observation fields appear only when a legacy observation id exists; they come
            // last, after the type-specific inputs, and are built without setter callbacks.
            if (_inventoryItem.LegacyObservationId != null)
                {
                FormInputs.Add(new FormNumberViewModel<int?>("Observation ID (legacy)")
                    {
                        Value = _inventoryItem.LegacyObservationId
                    });
                FormInputs.Add(new FormNumberViewModel<int?>("Observation number (legacy)")
                    {
                        Value = _inventoryItem.LegacyObservationNumber
                    });
                FormInputs.Add(new FormInputViewModel<string>("Observation reference (legacy)")
                    {
                        Value = _inventoryItem.LegacyObservationReference
                    });
            }
            // Handlers are attached after every input already has its initial value, so assigning
            // those values above does not run them.
            _constructionDateFormViewModel.PropertyChanged += ConstructionAttribute_PropertyChanged;
            _constructionDateSourceFormViewModel.PropertyChanged += ConstructionAttribute_PropertyChanged;
            _constructionDateSourceQualityFormViewModel.PropertyChanged += ConstructionAttribute_PropertyChanged;

            _decommissionDateFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            _decommissionDateSourceFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            _decommissionDateSourceQualityFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            _decommissionReasonFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            #endregion
        }

        /// <summary>
        /// Maps a selected drainage or SGM type to its codes: the first table entry whose Picklist
        /// equals the selected id supplies both the Uniclass 2015 and the ADMM code. Clearing the
        /// type leaves the codes unchanged. Both type fields are checked because one handler serves
        /// both item types.
        /// </summary>
        private void SubTypeForm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FormPicklistViewModel.Value))
            {
                if (_drainageTypeForm != null)
                {
                    if (_drainageTypeForm.Value.HasValue)
                    {
                        var selectedUniclassPicklist = _uniclassAdmmCodes.FirstOrDefault(c => c.Picklist == _drainageTypeForm.Value);
                        _uniclassCode2015Form.Value = selectedUniclassPicklist.UniclassCode2015;
                        _admmCodeForm.Value = selectedUniclassPicklist.AdmmCode;
                    }
                }
                if (_sgmTypeForm != null)
                {
                    if (_sgmTypeForm.Value.HasValue)
                    {
                        var selectedUniclassPicklist = _uniclassAdmmCodes.FirstOrDefault(c => c.Picklist == _sgmTypeForm.Value);
                        _uniclassCode2015Form.Value = selectedUniclassPicklist.UniclassCode2015;
                        _admmCodeForm.Value = selectedUniclassPicklist.AdmmCode;
                    }
                }
            }
        }

        /// <summary>
        /// The current reason is copied into the rule before validating, so the additional reason
        /// is judged against the new selection; validation runs when a reason is selected and again
        /// when the additional text is non-null, so with both true it runs twice.
        /// </summary>
        private void AccessConstraintAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FormPicklistViewModel.Value))
            {
                _additionalReasonRequiredIfReasonOtherAttribute.AttributeValue = _reasonForm.Value;
                if (_reasonForm.Value.HasValue)
                {
                    _additionalReasonForm.Validate();
                }
                if (_additionalReasonForm.Value != null)
                {
                    _additionalReasonForm.Validate();
                }
            }
        }

        /// <summary>
        /// Refreshes all four height rules whichever input fired, then revalidates each height
        /// whose density or own value is set; for example choosing shrubs with no shrub height
        /// validates the shrub height once, and with both set it runs twice.
        /// </summary>
        private void VegetationAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FormPicklistViewModel.Value))
            {
                _shrubHeightRequiredIfShrubsNotNoneAttribute.AttributeValue = _shrubsForm.Value;
                _shrubHeightDependentOnCertainShrubValueAttribute.AttributeValue = _shrubsForm.Value;
                _treeHeightRequiredIfHeightNotNoneAttribute.AttributeValue = _treesForm.Value;
                _treeHeightDependentOnCertainTreeValueAttribute.AttributeValue = _treesForm.Value;
                if (_shrubsForm.Value.HasValue)
                {
                    _shrubHeightForm.Validate();
                }
                if (_shrubHeightForm.Value.HasValue)
                {
                    _shrubHeightForm.Validate();
                }
                if (_treesForm.Value.HasValue)
                {
                    _treeHeightForm.Validate();
                }
                if (_treeHeightForm.Value.HasValue)
                {
                    _treeHeightForm.Validate();
                }
            }
        }

        /// <summary>
        /// Pushes the new date into all four rules; source and quality are validated only when a
        /// date is present, so clearing the date updates the rules without a validation run here.
        /// Changes to source or quality also fire this handler and copy the same date again.
        /// </summary>
        private void ConstructionAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FormInputViewModel<DateTimeOffset?>.Value))
            {
                _constructionDateSourceDependentOnConstructionDateAttribute.AttributeValue = _constructionDateFormViewModel.Value;
                _constructionDateSourceQualityDependentOnConstructionDateAttribute.AttributeValue = _constructionDateFormViewModel.Value;
                _constructionDateSourceRequiredIfConstructionDateAttribute.AttributeValue = _constructionDateFormViewModel.Value;
                _constructionDateSourceQualityRequiredIfConstructionDateAttribute.AttributeValue = _constructionDateFormViewModel.Value;

                if (_constructionDateFormViewModel.Value.HasValue)
                {
                    _constructionDateSourceFormViewModel.Validate();
                    _constructionDateSourceQualityFormViewModel.Validate();
                }
            }
        }

        /// <summary>
        /// Same pattern for the decommission date with three dependants: the six rules receive the
        /// new date, and source, quality and reason are validated only while a date is set.
        /// </summary>
        private void DecommissionAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FormInputViewModel<DateTimeOffset?>.Value))
            {
                _decommissionDateSourceDependentOnDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;
                _decommissionDateSourceQualityDependentOnDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;
                _decommissionReasonDependentOnDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;

                _decommissionDateSourceRequiredIfDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;
                _decommissionDateSourceQualityRequiredIfDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;
                _decommissionReasonRequiredIfDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;

                if (_decommissionDateFormViewModel.Value.HasValue)
                {
                    _decommissionDateSourceFormViewModel.Validate();
                    _decommissionDateSourceQualityFormViewModel.Validate();
                    _decommissionReasonFormViewModel.Validate();
                }
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Leaves edit mode and recomputes the buttons: Edit needs the parent asset's inspection to
        /// be InProgress, and Delete needs that as well as an item that IsLocal. Each flag is
        /// announced again with RaisePropertyChanged after its setter has run.
        /// </summary>
        private async Task InitFlags()
        {
            IsEditing = false;
            
            ShowEdit = _parentAsset.InspectionStatus == InspectionStatus.InProgress;
            await RaisePropertyChanged(nameof(ShowEdit));
            
            ShowDelete = _inventoryItem.IsLocal && _parentAsset.InspectionStatus == InspectionStatus.InProgress;
            await RaisePropertyChanged(nameof(ShowDelete));
        }

        /// <summary>
        /// Copies the base item's shared fields onto a typed record that was loaded separately, so
        /// the record sent to the service carries the edits made through the common and legacy
        /// inputs; fields outside this list keep the values the record was loaded with.
        /// </summary>
        private void AssignInventoryItem<T>(T childInventoryItem, SDK.Models.Geotechnical.InventoryItems.InventoryItem inventoryItem) where T : SDK.Models.Geotechnical.InventoryItems.InventoryItem
        {
            childInventoryItem.Id = inventoryItem.Id;
            childInventoryItem.VisibleId = inventoryItem.VisibleId;
            childInventoryItem.Status = inventoryItem.Status;
            childInventoryItem.Type = inventoryItem.Type;
            childInventoryItem.StartLocation = inventoryItem.StartLocation;
            childInventoryItem.StartEasting = inventoryItem.StartEasting;
            childInventoryItem.StartNorthing = inventoryItem.StartNorthing;
            childInventoryItem.StartChainage = inventoryItem.StartChainage;
            childInventoryItem.Geometry = inventoryItem.Geometry;
            childInventoryItem.Offset = inventoryItem.Offset;
            childInventoryItem.GeotechnicalAsset = inventoryItem.GeotechnicalAsset;
            childInventoryItem.ConstructionDate = inventoryItem.ConstructionDate;
            childInventoryItem.ConstructionDateSource = inventoryItem.ConstructionDateSource;
            childInventoryItem.ConstructionDateSourceQuality = inventoryItem.ConstructionDateSourceQuality;
            childInventoryItem.DecommissionDate = inventoryItem.DecommissionDate;
            childInventoryItem.DecommissionDateSource = inventoryItem.DecommissionDateSource;
            childInventoryItem.DecommissionDateSourceQuality = inventoryItem.DecommissionDateSourceQuality;
            childInventoryItem.DecommissionReason = inventoryItem.DecommissionReason;
            childInventoryItem.Description = inventoryItem.Description;
            childInventoryItem.ReviewRequired = inventoryItem.ReviewRequired;
            childInventoryItem.ItemLength = inventoryItem.ItemLength;
            childInventoryItem.EndLocation = inventoryItem.EndLocation;
            childInventoryItem.EndEasting = inventoryItem.EndEasting;
            childInventoryItem.EndNorthing = inventoryItem.EndNorthing;
            childInventoryItem.EndChainage = inventoryItem.EndChainage;
            childInventoryItem.MidLocation = inventoryItem.MidLocation;
        }

        /// <summary>
        /// Links the default activity, then saves the typed record matching the item's type, or the
        /// base item for any other type, and finally resets the flags and hides Confirm.
        /// </summary>
        private async Task OnOkClicked(SDK.Models.Geotechnical.Activities.Activity defaultActivity)
        {
            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _inventoryItem.Id, EntityType.InventoryItem, false);
            switch (_inventoryItemType.Value)
            {
                case "Access Constraint":
                    AssignInventoryItem(_accessConstraint, _inventoryItem);
                    await _inventoryItemsService.UpdateInventoryItemAsync(_accessConstraint, true);
                    break;
                case "Drainage":
                    // The code inputs write nothing back by themselves, so their values are copied
                    // into the record before it is saved.
                    _drainage.UniclassCode2015 = _uniclassCode2015Form.Value;
                    _drainage.AdmmCode = _admmCodeForm.Value;
                    AssignInventoryItem(_drainage, _inventoryItem);
                    await _inventoryItemsService.UpdateInventoryItemAsync(_drainage, true);
                    break;
                case "Geology Material":
                    AssignInventoryItem(_geologyMaterial, _inventoryItem);
                    await _inventoryItemsService.UpdateInventoryItemAsync(_geologyMaterial, true);
                    break;
                case "SGM":
                    // The SGM record takes the two codes from the same shared inputs as drainage
                    // does.
                    _sgm.UniclassCode2015 = _uniclassCode2015Form.Value;
                    _sgm.AdmmCode = _admmCodeForm.Value;
                    AssignInventoryItem(_sgm, _inventoryItem);
                    await _inventoryItemsService.UpdateInventoryItemAsync(_sgm, true);
                    break;
                case "Vegetation":
                    AssignInventoryItem(_vegetation, _inventoryItem);
                    await _inventoryItemsService.UpdateInventoryItemAsync(_vegetation, true);
                    break;
                default:
                    await _inventoryItemsService.UpdateInventoryItemAsync(_inventoryItem, true);
                    break;
            }
            await InitFlags();
            ShowConfirm = false;
        }

        /// <summary>
        /// Asks first; on OK it deletes the item, recalculates the geometry of the inventory set
        /// and of the condition sets the item belonged to against the parent asset's geometry, and
        /// returns to the asset's contents page.
        /// </summary>
        private void Delete()
        {
            ConfirmationMessage msg = new ConfirmationMessage
            {
                Message = Confirmations.ConfirmDelete,
                NoText = "Cancel",
                ConfirmationCallback = async (ok) =>
                {
                    if (ok)
                    {
                        // A non-null Status marks a typed record that was actually loaded, because
                        // the placeholder instances have no Status. An item of any other type has
                        // no typed record, so the base item itself is deleted, as OnOkClicked saves it.
                        if (_accessConstraint.Status is not null)
                            await _inventoryItemsService.DeleteInventoryItemAsync(_accessConstraint);
                        else if (_drainage.Status is not null)
                            await _inventoryItemsService.DeleteInventoryItemAsync(_drainage);
                        else if (_geologyMaterial.Status is not null)
                            await _inventoryItemsService.DeleteInventoryItemAsync(_geologyMaterial);
                        else if (_sgm.Status is not null)
                            await _inventoryItemsService.DeleteInventoryItemAsync(_sgm);
                        else if (_vegetation.Status is not null)
                            await _inventoryItemsService.DeleteInventoryItemAsync(_vegetation);
                        else
                            await _inventoryItemsService.DeleteInventoryItemAsync(_inventoryItem);

                        // Condition items are read after the delete call, keyed by this item's id;
                        // only those that belong to a ConditionSet lead to a recalculation.
                        var conditionItems = await _conditionItemsService.GetConditionItemsAsync(EntityType.InventoryItem, _inventoryItem.Id);

                        if (_inventoryItem.InventorySet != null)
                        {
                            // InventorySet is nullable, so the cast only runs after the null check
                            // above.
                            await _geometryRecalculationsService.UpdateInventorySet((Guid)_inventoryItem.InventorySet, _parentAsset.Geometry);
                        }
                        foreach (var conditionItem in conditionItems)
                        {
                            if (conditionItem.ConditionSet != null)
                            {
                                await _geometryRecalculationsService.UpdateConditionSet((Guid)conditionItem.ConditionSet, _parentAsset.Geometry);
                            }
                        }
                        // Navigation goes to the parent asset's contents page, since this item has
                        // just been deleted.
                        await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(
                                new GeotechnicalAssetContentsNavParam
                                {
                                    PackageId = _parameter.PackageId,
                                    GeotechnicalAssetId = _inventoryItem.GeotechnicalAsset.Value
                                });
                    }
                }
            };
            _confirmationInteraction.Raise(msg);
        }

        /// <summary>
        /// Brings the matching typed record in line with the edited base item, then opens activity
        /// selection with the base item and all five typed records; the records that do not match
        /// the type are still the empty placeholders.
        /// </summary>
        private async Task OpenSelectActivity(ActionType actionType)
        {
            switch (_inventoryItemType.Value)
            {
                case "Access Constraint":
                    AssignInventoryItem(_accessConstraint, _inventoryItem);
                    break;
                case "Drainage":
                    // The code inputs are copied by hand as in OnOkClicked, because they write
                    // nothing back themselves.
                    _drainage.UniclassCode2015 = _uniclassCode2015Form.Value;
                    _drainage.AdmmCode = _admmCodeForm.Value;
                    AssignInventoryItem(_drainage, _inventoryItem);
                    break;
                case "Geology Material":
                    AssignInventoryItem(_geologyMaterial, _inventoryItem);
                    break;
                case "SGM":
                    _sgm.UniclassCode2015 = _uniclassCode2015Form.Value;
                    _sgm.AdmmCode = _admmCodeForm.Value;
                    AssignInventoryItem(_sgm, _inventoryItem);
                    break;
                case "Vegetation":
                    AssignInventoryItem(_vegetation, _inventoryItem);
                    break;
                default:
                    break;
            }

            // The action type passed in, UpdateInventoryItem or Confirm, goes along with the
            // package, the entity type and the records.
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(
                new SelectActivityNavParam
                {
                    PackageId = _parameter.PackageId,
                    InventoryItem = _inventoryItem,
                    AccessConstraint = _accessConstraint,
                    Drainage = _drainage,
                    GeologyMaterial = _geologyMaterial,
                    Sgm = _sgm,
                    Vegetation = _vegetation,
                    EntityType = EntityType.InventoryItem,
                    ActionType = actionType
                });
        }

        #endregion
    }
}
