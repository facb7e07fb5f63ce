/*
 * Handles the second step of creating an inventory item: it shows the fields specific to the
 * item's type, then saves the item or passes it on. Prepare takes the item, its locations and any
 * slope geometries from the navigation parameter. InitializeFormInputs looks up the item's type
 * picklist and, for five type names, builds inputs whose setters write into one of five typed
 * models. PropertyChanged handlers keep conditional validation and the Uniclass/ADMM code fields
 * up to date. SubmitAsync sets the Active status and the location links, then offers the default
 * activity: yes saves everything through OnOkClicked, while no, or no default, hands it all to
 * activity selection. The six package services come from Prepare's package id, are created before
 * base initialization and are disposed whenever the view disappears.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.Services.UniclassAdmmCodes;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.UniclassAdmmCodes;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem
{
    /// <summary>
    /// The navigation parameter supplies the package id used by CreateServices, the creation flags
    /// read at submit time and the geotechnical asset ids used by the cancel route.
    /// </summary>
    public class NewInventoryItemCustomDetailsViewModel : FormViewModel<NewInventoryItemDetailsNavParam>
    {
        /// <summary>
        /// Factories are kept for the page's lifetime so that CreateServices can build fresh
        /// services after ViewDisappeared has disposed the previous set.
        /// </summary>
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IUniclassAdmmCodesServiceFactory _uniclassAdmmCodesServiceFactory;

        /// <summary>
        /// These are the current services, all for _parameters.PackageId. After disposal they are
        /// replaced rather than reused, so any reference held elsewhere would point at a disposed
        /// instance once the view disappears.
        /// </summary>
        private ActivitiesService _activitiesService;
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private UniclassAdmmCodesService _uniclassAdmmCodesService;
        /// <summary>
        /// ViewDisappeared sets this flag and CreateServices clears it. ViewAppearing reads it so
        /// that services are rebuilt only when the previous set was disposed, not on the first
        /// appearance after Initialize.
        /// </summary>
        private bool _servicesDisposed;

        private NewInventoryItemDetailsNavParam _parameters;
        /// <summary>
        /// This is the base record for the new item. It starts as the local placeholder from the
        /// constructor, and Prepare replaces it with the instance from the navigation parameter.
        /// </summary>
        private InventoryItem _inventoryItem;
        private Picklist _inventoryItemType;
        /// <summary>
        /// Typed models for the five supported type names. They are readonly and created with the
        /// view model, so the setters built in InitializeFormInputs write into the same instance
        /// that OnOkClicked saves or OpenSelectActivity passes on.
        /// </summary>
        private readonly AccessConstraint _accessConstraint = new AccessConstraint();
        private readonly Drainage _drainage = new Drainage();
        private readonly GeologyMaterial _geologyMaterial = new GeologyMaterial();
        private readonly SGM _sgm = new SGM();
        private readonly Vegetation _vegetation = new Vegetation();
        /// <summary>
        /// The code table is loaded only for Drainage and SGM. SubTypeForm_PropertyChanged searches
        /// it for the sub-type picklist the user chose.
        /// </summary>
        private IEnumerable<UniclassAdmm> _uniclassAdmmCodes;
        /// <summary>
        /// Item locations from the navigation parameter. SubmitAsync and OnOkClicked test the mid
        /// location against null directly to decide whether mid and end are linked and saved.
        /// </summary>
        private Models.Locations.LocationExtended _startLocation;
        private Models.Locations.LocationExtended _midLocation;
        private Models.Locations.LocationExtended _endLocation;
        /// <summary>
        /// SubmitAsync creates one copy of an item location for each slope geometry being created.
        /// A copy stays null when its matching Create flag is false.
        /// </summary>
        private Models.Locations.LocationExtended _startSlopeLocation;
        private Models.Locations.LocationExtended _midSlopeLocation;
        private Models.Locations.LocationExtended _endSlopeLocation;
        private SlopeGeometryExtended _startSlopeGeometry;
        private SlopeGeometryExtended _midSlopeGeometry;
        private SlopeGeometryExtended _endSlopeGeometry;

        private FormPicklistViewModel _reasonForm;
        private FormInputViewModel<string> _additionalReasonForm;
        private FormPicklistViewModel _drainagePositionForm;
        private FormPicklistViewModel _drainageTypeForm;
        private FormInputViewModel<string> _uniclassCode2015Form;
        private FormInputViewModel<string> _admmCodeForm;
        private FormPicklistViewModel _informationSourceForm;
        private FormPicklistViewModel _inSituGeologyForm;
        private FormPicklistViewModel _embankmentGeologyForm;
        private FormPicklistViewModel _shwFillClassForm;
        private FormPicklistViewModel _sgmTypeForm;
        private FormPicklistViewModel _verticalExtentForm;
        private FormCheckboxViewModel _temporaryRepairForm;
        private FormPicklistViewModel _bareGroundForm;
        private FormPicklistViewModel _grassForm;
        private FormPicklistViewModel _bramblesForm;
        private FormPicklistViewModel _shrubsForm;
        private FormPicklistViewModel _shrubHeightForm;
        private FormPicklistViewModel _treesForm;
        private FormPicklistViewModel _treeHeightForm;
        /// <summary>
        /// Conditional validators shared with the dependent forms. The handlers below update their
        /// AttributeValue when the controlling form changes, so the next Validate call sees the
        /// current selection.
        /// </summary>
        private RequiredIfValueAttribute _additionalReasonRequiredIfReasonOtherAttribute;
        private RequiredIfNotValueAttribute _shrubHeightRequiredIfShrubsNotNoneAttribute;
        private RequiredIfNotValueAttribute _treeHeightRequiredIfHeightNotNoneAttribute;
        private DepedentOnCertainValueAttribute _shrubHeightDependentOnCertainShrubValueAttribute;
        private DepedentOnCertainValueAttribute _treeHeightDependentOnCertainTreeValueAttribute;
        /// <summary>
        /// Picklists fetched by their display text and handed to the validators: the access
        /// constraint "Other (please specify)" entry, and the vegetation "None" entry, which serves
        /// both the shrub and the tree validators.
        /// </summary>
        private Picklist _otherReasonPicklist;
        private Picklist _densityPicklist;
        /// <summary>
        /// Raised to ask the view for a yes/no answer. The message's callback carries the follow-up
        /// action, so the save or navigation runs when the view reports the answer, not inside the
        /// awaited method that raised it.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();

        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        public NewInventoryItemCustomDetailsViewModel(
            IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IUniclassAdmmCodesServiceFactory uniclassAdmmCodesServiceFactory) : base(navigationService)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _uniclassAdmmCodesServiceFactory = uniclassAdmmCodesServiceFactory;

            // The title and edit mode are fixed here because this page only builds new items.
            FormTitle = "Create new inventory item";
            IsEditing = true;
            // This placeholder lasts only until Prepare, which replaces it with the parameter's
            // item, so the IsLocal value set here is not kept.
            _inventoryItem = new InventoryItem() { IsLocal = true };
        }

        public override void Prepare(NewInventoryItemDetailsNavParam parameter)
        {
            base.Prepare();
            // The parameter is kept whole because later steps read its flags (CreateEnd,
            // IsLocatedByMidPoint and the three slope geometry flags), PackageId and the
            // geotechnical asset ids.
            _parameters = parameter;

            _inventoryItem = _parameters.InventoryItem;
            _startLocation = _parameters.StartLocation;
            _midLocation = _parameters.MidLocation;
            _endLocation = _parameters.EndLocation;
            _startSlopeGeometry = _parameters.StartSlopeGeometry;
            _midSlopeGeometry = _parameters.MidSlopeGeometry;
            _endSlopeGeometry = _parameters.EndSlopeGeometry;
        }

        public override async Task Initialize()
        {
            // Services are built first. MvvmCross calls Prepare before Initialize, and
            // CreateServices needs _parameters.PackageId. If the base runs form setup,
            // InitializeFormInputs then finds _picklistsService and _uniclassAdmmCodesService
            // ready.
            CreateServices();

            await base.Initialize();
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
            // All six services are disposed every time the view disappears, including when another
            // page opens on top, such as after SubmitAsync opens activity selection. The flag
            // below lets ViewAppearing rebuild them on return.
            _activitiesService.Dispose();
            _slopeGeometriesService.Dispose();
            _inventoryItemsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _uniclassAdmmCodesService.Dispose();
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            _activitiesService = _activitiesServiceFactory.Create(_parameters.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameters.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameters.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameters.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameters.PackageId);
            _uniclassAdmmCodesService = _uniclassAdmmCodesServiceFactory.Create(_parameters.PackageId);
            // The flag is cleared last, so if a factory call throws partway the flag keeps its
            // earlier value.
            _servicesDisposed = false;
        }

        /// <summary>
        /// Copies one location into a freshly constructed target, field by field. GpsEasting,
        /// GpsNorthing and Chainage are read through .Value, so the origin must have all three set.
        /// Each snap pair (OS, IAMS) is copied only when both of its coordinates exist; a half-set
        /// pair leaves the target's pair as constructed. The target's Id is not touched, so the
        /// copy keeps its own identity.
        /// </summary>
        private void AssignLocation(Models.Locations.LocationExtended targetLocation, Models.Locations.LocationExtended originLocation)
        {
            targetLocation.GpsEasting = originLocation.GpsEasting.Value;
            targetLocation.GpsNorthing = originLocation.GpsNorthing.Value;
            if (originLocation.SnapEastingOS.HasValue && originLocation.SnapNorthingOS.HasValue)
            {
                targetLocation.SnapEastingOS = originLocation.SnapEastingOS.Value;
                targetLocation.SnapNorthingOS = originLocation.SnapNorthingOS.Value;
            }
            if (originLocation.SnapEastingIAMS.HasValue && originLocation.SnapNorthingIAMS.HasValue)
            {
                targetLocation.SnapEastingIAMS = originLocation.SnapEastingIAMS.Value;
                targetLocation.SnapNorthingIAMS = originLocation.SnapNorthingIAMS.Value;
            }
            targetLocation.Chainage = originLocation.Chainage.Value;
            targetLocation.CarriagewayType = originLocation.CarriagewayType;
            targetLocation.Description = originLocation.Description;
            targetLocation.NetworkSegmentOS = originLocation.NetworkSegmentOS;
            targetLocation.NetworkSegmentIAMS = originLocation.NetworkSegmentIAMS;
            targetLocation.ManualOverrideOS = originLocation.ManualOverrideOS;
            targetLocation.ManualOverrideIAMS = originLocation.ManualOverrideIAMS;
            targetLocation.ReferenceDirection = originLocation.ReferenceDirection;
            targetLocation.ReferenceDistance = originLocation.ReferenceDistance;
            targetLocation.ReferenceNonGps = originLocation.ReferenceNonGps;
            targetLocation.RoadChainage = originLocation.RoadChainage;
        }

        /// <summary>
        /// Copies the base item's shared fields, including its Id, into a typed subclass instance.
        /// Because the Id is shared, OnOkClicked can link the activity by _inventoryItem.Id after
        /// saving the typed record.
        /// </summary>
        private void AssignInventoryItem<T>(T childInventoryItem, InventoryItem inventoryItem) where T : InventoryItem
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
            // Length starts at zero and only the branches below change it. With neither flag set,
            // no end data is copied and the length stays 0.
            childInventoryItem.ItemLength = default(decimal);
            childInventoryItem.IsLocal = inventoryItem.IsLocal;

            if (_parameters.CreateEnd)
            {
                // Length is the chainage distance with the sign dropped: start 120.5 and end 80.0
                // give 40.5. Both chainages must have values here.
                childInventoryItem.ItemLength = Math.Abs(inventoryItem.EndChainage.Value - inventoryItem.StartChainage.Value);
                childInventoryItem.EndLocation = inventoryItem.EndLocation;
                childInventoryItem.EndEasting = inventoryItem.EndEasting;
                childInventoryItem.EndNorthing = inventoryItem.EndNorthing;
                childInventoryItem.EndChainage = inventoryItem.EndChainage;
            }

            // This branch runs after the CreateEnd branch, so when both flags are set the item's
            // own ItemLength replaces the computed distance.
            if (_parameters.IsLocatedByMidPoint)
            {
                childInventoryItem.ItemLength = inventoryItem.ItemLength;
                childInventoryItem.EndLocation = inventoryItem.EndLocation;
                childInventoryItem.EndEasting = inventoryItem.EndEasting;
                childInventoryItem.EndNorthing = inventoryItem.EndNorthing;
                childInventoryItem.EndChainage = inventoryItem.EndChainage;
                childInventoryItem.MidLocation = inventoryItem.MidLocation;
            }
        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            // The status is the picklist found by the text of Statuses.Active. The same id is
            // given to the item and to each slope geometry being created.
            var status = await _picklistsService.GetPicklistAsync(Statuses.Active.ToString());
            _inventoryItem.Status = status.Id;
            // Only ids are linked here. The location records themselves are saved later by
            // OnOkClicked or handed to the activity selection page.
            _inventoryItem.StartLocation = _startLocation.Id;
            // Each slope geometry gets a new location copied from the matching item location, so
            // the geometry and the item do not share a location record. The copy's Id is whatever
            // the LocationExtended constructor gives it.
            if (_parameters.CreateStartSlopeGeometry)
            {
                _startSlopeGeometry.Status = status.Id;
                _startSlopeGeometry.GeotechnicalAsset = _parameters.GeotechnicalAssetId;
                _startSlopeLocation = new Models.Locations.LocationExtended();
                AssignLocation(_startSlopeLocation, _startLocation);
                _startSlopeGeometry.Location = _startSlopeLocation.Id;
            }
            if (_parameters.CreateMidSlopeGeometry)
            {
                _midSlopeGeometry.Status = status.Id;
                _midSlopeGeometry.GeotechnicalAsset = _parameters.GeotechnicalAssetId;
                _midSlopeLocation = new Models.Locations.LocationExtended();
                // When CreateMidSlopeGeometry is set, _midLocation must not be null, since
                // AssignLocation reads its fields.
                AssignLocation(_midSlopeLocation, _midLocation);
                _midSlopeGeometry.Location = _midSlopeLocation.Id;
            }
            if (_parameters.CreateEndSlopeGeometry)
            {
                _endSlopeGeometry.Status = status.Id;
                _endSlopeGeometry.GeotechnicalAsset = _parameters.GeotechnicalAssetId;
                _endSlopeLocation = new Models.Locations.LocationExtended();
                AssignLocation(_endSlopeLocation, _endLocation);
                _endSlopeGeometry.Location = _endSlopeLocation.Id;
            }
            if (_parameters.CreateEnd)
            {
                _inventoryItem.EndLocation = _endLocation.Id;
            }
            // A mid location implies an end location. Both ids are set even when CreateEnd is
            // false, so _endLocation must be present whenever _midLocation is.
            if (_midLocation != null)
            {
                _inventoryItem.MidLocation = _midLocation.Id;
                _inventoryItem.EndLocation = _endLocation.Id;
            }

            // Looks up the default activity for this item id. If one exists, the user confirms it:
            // yes saves directly through OnOkClicked, and no falls back to OpenSelectActivity. If
            // none exists, the selection page opens at once.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_inventoryItem.Id, EntityType.InventoryItem);
            if (defaultActivity != null)
            {
                var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);

                // The prompt shows the default activity's visible id, the Value text of its type
                // picklist and its date, in that order.
                var message = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                        {
                            await OnOkClicked(defaultActivity);
                        }
                        else
                        {
                            await OpenSelectActivity();
                        }
                    }
                };
                // Submit ends here on this path; all further work happens in the callback above.
                _confirmationInteraction.Raise(message);
            }
            else
            {
                await OpenSelectActivity();
            }
        }

        public override async Task CancelAsync()
        {
            // Asks before discarding; NoText relabels the negative button as "Cancel". Only a yes
            // answer acts, and any other answer leaves the form as it is.
            var message = new ConfirmationMessage
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    if (ok)
                    {
                        // Closing first removes this page before the list opens, so the list of
                        // items for the parent geotechnical asset is reached without this form
                        // beneath it.
                        await _navigationService.Close(this);
                        await _navigationService.Navigate<InventoryItemsViewModel, InventoryItemsNavParam>(new InventoryItemsNavParam
                        {
                            PackageId = _parameters.PackageId,
                            ParentType = EntityType.GeotechnicalAsset,
                            ParentVisibleId = _parameters.GeotechnicalAssetVisibleId,
                            ParentId = _parameters.GeotechnicalAssetId
                        });
                    }
                }
            };
            _confirmationInteraction.Raise(message);
        }

        public override async Task InitializeFormInputs()
        {
            // The list is rebuilt from scratch on each call. A type name that matches no case
            // leaves it empty, so no custom fields are shown and OnOkClicked saves the base item.
            FormInputs = new List<IFormInputViewModel>();

            // The type picklist is looked up by the item's Type id, so Type must have a value. Its
            // Value text chooses the case below and also the branch in OnOkClicked and
            // OpenSelectActivity, so the strings must match across all three switches.
            _inventoryItemType = await _picklistsService.GetPicklistAsync(_inventoryItem.Type.Value);

            switch (_inventoryItemType.Value)
            {
                case "Access Constraint":
                    // Each form's setter lambda writes into the matching typed model. By submit
                    // time, _accessConstraint and its siblings therefore hold whatever was
                    // entered.
                    _reasonForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.AccessConstraintReason.ToString(), _picklistsService, "Access constraint reason", true, value => _accessConstraint.Reason = value);
                    _otherReasonPicklist = await _picklistsService.GetPicklistAsync("Other (please specify)");
                    // The validator is built with the reason's value at this moment.
                    // AccessConstraintAttribute_PropertyChanged keeps it current afterwards.
                    _additionalReasonRequiredIfReasonOtherAttribute = new RequiredIfValueAttribute(
                        _reasonForm.AttributeName,
                        _reasonForm.Value,
                        _otherReasonPicklist);
                    // The required flag is false, so any requirement comes from the conditional
                    // validator. A 2000-character limit is added through StringLengthAttribute.
                    _additionalReasonForm = new FormInputViewModel<string>("Access constraint other reason", false, value => _accessConstraint.AdditionalReason = value, new List<System.ComponentModel.DataAnnotations.ValidationAttribute> { _additionalReasonRequiredIfReasonOtherAttribute, new System.ComponentModel.DataAnnotations.StringLengthAttribute(2000) });
                    // Both forms share one handler, so a change to either re-runs validation of
                    // the other-reason field.
                    _reasonForm.PropertyChanged += AccessConstraintAttribute_PropertyChanged;
                    _additionalReasonForm.PropertyChanged += AccessConstraintAttribute_PropertyChanged;
                    FormInputs.Add(_reasonForm);
                    FormInputs.Add(_additionalReasonForm);
                    break;
                case "Drainage":
                    // The code table must be loaded before the type form can raise a change,
                    // because SubTypeForm_PropertyChanged reads it.
                    _uniclassAdmmCodes = await _uniclassAdmmCodesService.GetUniclassAdmmCodes();
                    _drainagePositionForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.DrainagePosition.ToString(), _picklistsService, "Drainage position", true, value => _drainage.Position = value);
                    _drainageTypeForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.DrainageType.ToString(), _picklistsService, "Drainage type", true, value => _drainage.DrainageType = value);
                    // Plain text inputs that SubTypeForm_PropertyChanged fills when a drainage
                    // type is chosen.
                    _uniclassCode2015Form = new FormInputViewModel<string>("Uniclass 2015 code", false, value => _drainage.UniclassCode2015 = value);
                    _admmCodeForm = new FormInputViewModel<string>("ADMM code", false, value => _drainage.AdmmCode = value);
                    // Only the type form is watched; a change of position does not touch the
                    // codes.
                    _drainageTypeForm.PropertyChanged += SubTypeForm_PropertyChanged;
                    FormInputs.Add(_drainagePositionForm);
                    FormInputs.Add(_drainageTypeForm);
                    FormInputs.Add(_uniclassCode2015Form);
                    FormInputs.Add(_admmCodeForm);
                    break;
                case "Geology Material":
                    // Only the source of information is required. Both geology forms draw on the
                    // same GeologyMaterial picklist group. No handlers are attached because none
                    // of these fields depends on another.
                    _informationSourceForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.InformationSource.ToString(), _picklistsService, "Source of information", true, value => _geologyMaterial.InformationSource = value);
                    _inSituGeologyForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.GeologyMaterial.ToString(), _picklistsService, "In situ geology", false, value => _geologyMaterial.InsituGeology = value);
                    _embankmentGeologyForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.GeologyMaterial.ToString(), _picklistsService, "Embankment geology", false, value => _geologyMaterial.EmbankmentGeology = value);
                    _shwFillClassForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.ShwFillClass.ToString(), _picklistsService, "SHW fill class", false, value => _geologyMaterial.ShwFillClass = value);
                    FormInputs.Add(_informationSourceForm);
                    FormInputs.Add(_inSituGeologyForm);
                    FormInputs.Add(_embankmentGeologyForm);
                    FormInputs.Add(_shwFillClassForm);
                    break;
                case "SGM":
                    // SGM follows the Drainage pattern, using the same code table and the same
                    // handler on its type form.
                    _uniclassAdmmCodes = await _uniclassAdmmCodesService.GetUniclassAdmmCodes();
                    _sgmTypeForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.SgmType.ToString(), _picklistsService, "SGM type", true, value => _sgm.SgmType = value);
                    _verticalExtentForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.VerticalExtent.ToString(), _picklistsService, "Vertical extent (%)", true, value => _sgm.VerticalExtent = value);
                    _temporaryRepairForm = new FormCheckboxViewModel("Temporary repair?", false, value => _sgm.TemporaryRepair = value);
                    _uniclassCode2015Form = new FormInputViewModel<string>("Uniclass 2015 code", false, value => _sgm.UniclassCode2015 = value);
                    _admmCodeForm = new FormInputViewModel<string>("ADMM code", false, value => _sgm.AdmmCode = value);
                    _sgmTypeForm.PropertyChanged += SubTypeForm_PropertyChanged;
                    FormInputs.Add(_sgmTypeForm);
                    FormInputs.Add(_verticalExtentForm);
                    FormInputs.Add(_temporaryRepairForm);
                    FormInputs.Add(_uniclassCode2015Form);
                    FormInputs.Add(_admmCodeForm);
                    break;
                case "Vegetation":
                    // Five density forms share the Vegetation picklist group. Shrubs and trees
                    // each control a height form built from the VegetationHeight group.
                    _bareGroundForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Bare ground", true, value => _vegetation.BareGround = value);
                    _grassForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Grass", true, value => _vegetation.Grass = value);
                    _bramblesForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Brambles", true, value => _vegetation.Brambles = value);
                    _shrubsForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Shrubs", true, value => _vegetation.Shrubs = value);
                    // The "None" entry is fetched once and used as the compared value for both the
                    // shrub and the tree validators.
                    _densityPicklist = await _picklistsService.GetPicklistAsync("None");
                    // Each height form gets two validators. Each validator receives the
                    // controlling form's name, its current value and the "None" picklist, and
                    // VegetationAttribute_PropertyChanged refreshes them later.
                    _shrubHeightRequiredIfShrubsNotNoneAttribute = new RequiredIfNotValueAttribute(
                        _shrubsForm.AttributeName,
                        _shrubsForm.Value,
                        _densityPicklist);
                    _shrubHeightDependentOnCertainShrubValueAttribute = new DepedentOnCertainValueAttribute(
                        "Shrub height",
                        _shrubsForm.AttributeName,
                        _shrubsForm.Value,
                        _densityPicklist);
                    // The height forms pass false as the required flag, so any need for a height
                    // comes from the two validators.
                    _shrubHeightForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.VegetationHeight.ToString(), _picklistsService, "Shrub height", false, value => _vegetation.ShrubHeight = value, new List<System.ComponentModel.DataAnnotations.ValidationAttribute> { _shrubHeightRequiredIfShrubsNotNoneAttribute, _shrubHeightDependentOnCertainShrubValueAttribute });
                    _treesForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.Vegetation.ToString(), _picklistsService, "Trees", true, value => _vegetation.Trees = value);
                    _treeHeightRequiredIfHeightNotNoneAttribute = new RequiredIfNotValueAttribute(
                        _treesForm.AttributeName,
                        _treesForm.Value,
                        _densityPicklist);
                    _treeHeightDependentOnCertainTreeValueAttribute = new DepedentOnCertainValueAttribute(
                        "Tree height",
                        _treesForm.AttributeName,
                        _treesForm.Value,
                        _densityPicklist);
                    _treeHeightForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.VegetationHeight.ToString(), _picklistsService, "Tree height", false, value => _vegetation.TreeHeight = value, new List<System.ComponentModel.DataAnnotations.ValidationAttribute> { _treeHeightRequiredIfHeightNotNoneAttribute, _treeHeightDependentOnCertainTreeValueAttribute });
                    // All four controlling and dependent forms share one handler, so changing a
                    // density or a height revalidates both height forms.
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
            }
        }

        /// <summary>
        /// Serves both Drainage and SGM. InitializeFormInputs builds only the type form that
        /// matches the item type, so the null checks select the active branch. Only Value changes
        /// count, and clearing the type to null leaves the code fields unchanged. When a type is
        /// picked, the first table entry whose Picklist equals it supplies both codes. For example,
        /// picking a drainage type copies that entry's Uniclass 2015 and ADMM codes into the two
        /// text forms.
        /// </summary>
        private void SubTypeForm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                if (_drainageTypeForm != null)
                {
                    if (_drainageTypeForm.Value != null)
                    {
                        var uniclassAdmmCode = _uniclassAdmmCodes.FirstOrDefault(c => c.Picklist == _drainageTypeForm.Value);
                        _uniclassCode2015Form.Value = uniclassAdmmCode.UniclassCode2015;
                        _admmCodeForm.Value = uniclassAdmmCode.AdmmCode;
                    }
                }
                if (_sgmTypeForm != null)
                {
                    if (_sgmTypeForm.Value != null)
                    {
                        var uniclassAdmmCode = _uniclassAdmmCodes.FirstOrDefault(c => c.Picklist == _sgmTypeForm.Value);
                        _uniclassCode2015Form.Value = uniclassAdmmCode.UniclassCode2015;
                        _admmCodeForm.Value = uniclassAdmmCode.AdmmCode;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a Value change of either access constraint form. It first hands the current
        /// reason to the conditional validator. It then revalidates the additional reason when
        /// either form has a value, which means twice when both do. With both forms empty it does
        /// not run, so an untouched form shows no error.
        /// </summary>
        private void AccessConstraintAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // This must come before Validate; otherwise the check would use the reason from
                // before this change.
                _additionalReasonRequiredIfReasonOtherAttribute.AttributeValue = _reasonForm.Value;

                if (_reasonForm.Value != null)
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
        /// Refreshes all four validators from the current shrubs and trees values before
        /// validating, whichever of the four forms raised the event.
        /// </summary>
        private void VegetationAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                _shrubHeightRequiredIfShrubsNotNoneAttribute.AttributeValue = _shrubsForm.Value;
                _shrubHeightDependentOnCertainShrubValueAttribute.AttributeValue = _shrubsForm.Value;
                _treeHeightRequiredIfHeightNotNoneAttribute.AttributeValue = _treesForm.Value;
                _treeHeightDependentOnCertainTreeValueAttribute.AttributeValue = _treesForm.Value;

                // A height form is revalidated when its controlling form or the height itself has
                // a value, and skipped when both are empty. For example, choosing a shrubs density
                // re-runs shrub height validation at once, without the user touching the height
                // field.
                if (_shrubsForm.Value != null)
                {
                    _shrubHeightForm.Validate();
                }
                if (_shrubHeightForm.Value != null)
                {
                    _shrubHeightForm.Validate();
                }
                if (_treesForm.Value != null)
                {
                    _treeHeightForm.Validate();
                }
                if (_treeHeightForm.Value != null)
                {
                    _treeHeightForm.Validate();
                }
            }
        }

        /// <summary>
        /// Saves everything against the confirmed default activity, in this order: each requested
        /// slope geometry with its activity link and copied location, then the item's locations,
        /// then the item as its typed subclass, then the item's activity link. Finally it opens the
        /// new item's contents page. Calls are awaited one at a time, so an exception partway stops
        /// the remaining calls.
        /// </summary>
        private async Task OnOkClicked(Activity defaultActivity)
        {
            if (_parameters.CreateStartSlopeGeometry)
            {
                await _slopeGeometriesService.AddSlopeGeometryAsync(_startSlopeGeometry);
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _startSlopeGeometry.Id, EntityType.SlopeGeometry);
                await _locationsService.AddLocationAsync(_startSlopeLocation);
            }
            if (_parameters.CreateMidSlopeGeometry)
            {
                await _slopeGeometriesService.AddSlopeGeometryAsync(_midSlopeGeometry);
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _midSlopeGeometry.Id, EntityType.SlopeGeometry);
                await _locationsService.AddLocationAsync(_midSlopeLocation);
            }
            if (_parameters.CreateEndSlopeGeometry)
            {
                await _slopeGeometriesService.AddSlopeGeometryAsync(_endSlopeGeometry);
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _endSlopeGeometry.Id, EntityType.SlopeGeometry);
                await _locationsService.AddLocationAsync(_endSlopeLocation);
            }
            // The start location is saved in every case. The end location depends on CreateEnd,
            // while the mid and end locations depend on whether a mid location exists.
            if (_parameters.CreateEnd)
            {
                await _locationsService.AddLocationAsync(_endLocation);
            }
            await _locationsService.AddLocationAsync(_startLocation);
            if (_midLocation != null)
            {
                await _locationsService.AddLocationAsync(_midLocation);
                await _locationsService.AddLocationAsync(_endLocation);
            }

            // Typed items get the base fields copied first, so the saved record carries the same
            // Id, status and location links. A type name with no case saves the base item itself.
            switch (_inventoryItemType.Value)
            {
                case "Access Constraint":
                    AssignInventoryItem(_accessConstraint, _inventoryItem);
                    await _inventoryItemsService.AddInventoryItemAsync(_accessConstraint);
                    break;
                case "Drainage":
                    AssignInventoryItem(_drainage, _inventoryItem);
                    await _inventoryItemsService.AddInventoryItemAsync(_drainage);
                    break;
                case "Geology Material":
                    AssignInventoryItem(_geologyMaterial, _inventoryItem);
                    await _inventoryItemsService.AddInventoryItemAsync(_geologyMaterial);
                    break;
                case "SGM":
                    AssignInventoryItem(_sgm, _inventoryItem);
                    await _inventoryItemsService.AddInventoryItemAsync(_sgm);
                    break;
                case "Vegetation":
                    AssignInventoryItem(_vegetation, _inventoryItem);
                    await _inventoryItemsService.AddInventoryItemAsync(_vegetation);
                    break;
                default:
                    await _inventoryItemsService.AddInventoryItemAsync(_inventoryItem);
                    break;
            }

            // Linked by _inventoryItem.Id, which AssignInventoryItem copied into the typed record
            // saved above.
            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _inventoryItem.Id, EntityType.InventoryItem);

            // The contents page is opened for the id just saved, in the same package.
            await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam
            {
                PackageId = _parameters.PackageId,
                InventoryItemId = _inventoryItem.Id
            });
        }

        /// <summary>
        /// Used when there is no default activity or the user declines it. It copies the base
        /// fields into the matching typed model and saves nothing itself. It then hands the base
        /// item, all five typed models, the slope geometries and their copied locations, and the
        /// item locations to the activity selection page. Slope locations for geometries not being
        /// created are still null in that parameter.
        /// </summary>
        private async Task OpenSelectActivity()
        {
            switch (_inventoryItemType.Value)
            {
                case "Access Constraint":
                    AssignInventoryItem(_accessConstraint, _inventoryItem);
                    break;
                case "Drainage":
                    AssignInventoryItem(_drainage, _inventoryItem);
                    break;
                case "Geology Material":
                    AssignInventoryItem(_geologyMaterial, _inventoryItem);
                    break;
                case "SGM":
                    AssignInventoryItem(_sgm, _inventoryItem);
                    break;
                case "Vegetation":
                    AssignInventoryItem(_vegetation, _inventoryItem);
                    break;
            }

            // The page is told this is an inventory item being added new, together with the three
            // slope geometry flags and CreateEnd, so it receives the same choices that Submit used
            // here.
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameters.PackageId,
                InventoryItem = _inventoryItem,
                AccessConstraint = _accessConstraint,
                Drainage = _drainage,
                GeologyMaterial = _geologyMaterial,
                Sgm = _sgm,
                Vegetation = _vegetation,
                CreateStartSlopeGeometry = _parameters.CreateStartSlopeGeometry,
                CreateMidSlopeGeometry = _parameters.CreateMidSlopeGeometry,
                CreateEndSlopeGeometry = _parameters.CreateEndSlopeGeometry,
                StartSlopeGeometry = _startSlopeGeometry,
                MidSlopeGeometry = _midSlopeGeometry,
                EndSlopeGeometry = _endSlopeGeometry,
                CreateEnd = _parameters.CreateEnd,
                StartLocation = _startLocation,
                MidLocation = _midLocation,
                EndLocation = _endLocation,
                StartSlopeLocation = _startSlopeLocation,
                MidSlopeLocation = _midSlopeLocation,
                EndSlopeLocation = _endSlopeLocation,
                EntityType = EntityType.InventoryItem,
                ActionType = ActionType.AddNew
            });
        }
    }
}
