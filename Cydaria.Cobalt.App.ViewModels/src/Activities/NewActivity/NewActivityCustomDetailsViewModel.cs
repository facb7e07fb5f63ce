/*
 * Second step of creating an activity: it takes the Activity that the first step filled with Type
 * and Description, adds the fields for that type, saves it and moves on. Prepare stores the
 * navigation parameter, Initialize creates the package's activity and picklist services and loads
 * the package title, and InitializeFormInputs resolves the activity's type and builds inputs only
 * for Inspection, DataCapture or Monitoring. Each input's setter writes straight into one of three
 * typed activity objects held in fields. SubmitAsync copies the shared fields onto the matching
 * object, stores it, then navigates either to the activity selection grid or into the new
 * activity's contents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Models.Activities.NewActivity;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Navigation;

namespace Cydaria.Cobalt.App.ViewModels.Activities.NewActivity
{
    /// <summary>
    /// One instance serves one activity creation: the three typed activity objects below are
    /// created with the view model and are never replaced.
    /// </summary>
    public class NewActivityCustomDetailsViewModel : FormViewModel<NewActivityDetailsNavParam>
    {
        /// <summary>
        /// Only one of these three is saved, chosen by the activity type. The form setters fill its
        /// type-specific fields as the user edits, and AssignActivity later copies the common
        /// fields from _activity onto it.
        /// </summary>
        private readonly Inspection _inspection = new Inspection();
        private readonly DataCapture _dataCapture = new DataCapture();
        private readonly Monitoring _monitoring = new Monitoring();

        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IPackagesService _packagesService;
        /// <summary>
        /// Created per package by CreateServices and disposed in ViewDisappeared, so these are not
        /// readonly; _servicesDisposed records which of the two states they are in.
        /// </summary>
        private ActivitiesService _activitiesService;
        private PicklistsService _picklistsService;
        private bool _servicesDisposed;

        private NewActivityDetailsNavParam _parameter;

        /// <summary>
        /// The same Activity instance the first step wrote Type and Description into, taken from
        /// the parameter in Prepare.
        /// </summary>
        private Activity _activity;
        /// <summary>
        /// The DataCapture data source entry whose Value is Other; set only when the activity type
        /// is DataCapture.
        /// </summary>
        private Picklist _otherPicklist;

        /// <summary>
        /// The picklist entry for the activity's type, loaded in InitializeFormInputs. Its Value
        /// string picks both the inputs built there and the object saved in SubmitAsync.
        /// </summary>
        private Picklist _activityType;

        private FormPicklistViewModel _dataSourceForm;
        private FormInputViewModel<string> _detailsForm;
        private FormPicklistViewModel _inspectionTypeForm;
        private FormPicklistViewModel _methodForm;
        private FormPicklistViewModel _weatherForm;
        private FormInputViewModel<string> _equipmentForm;
        private FormNumberViewModel<double?> _accuracyForm;
        private FormInputViewModel<string> _inspectorsInitialsForm;
        /// <summary>
        /// Kept in a field so the data source handler can change the value it checks without
        /// rebuilding the Details input.
        /// </summary>
        private RequiredIfValueAttribute _detailsFormRequiredIfDataSourceOtherAttribute;

        /// <summary>
        /// A public field, not a property, so Initialize raises its change notification by hand
        /// after setting it.
        /// </summary>
        public string PackageTitle;

        public NewActivityCustomDetailsViewModel(
            IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IPackagesService packagesService) : base(navigationService)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _packagesService = packagesService;

            FormTitle = "Create new activity";
            IsEditing = true;
        }

        public override void Prepare(NewActivityDetailsNavParam parameter)
        {
            base.Prepare();

            _parameter = parameter;

            // InitializeFormInputs reads Type.Value from this activity, so the parameter must
            // carry an Activity whose Type is set.
            _activity = _parameter.Activity;
        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            // These type strings must match those in InitializeFormInputs. A type outside the
            // three saves the bare activity, for which no extra inputs were built.
            switch (_activityType.Value)
            {
                case "Inspection":
                    // Copying Id onto the typed object makes it the same record as _activity, so
                    // the ActivityContents navigation below, which uses _activity.Id, opens the
                    // activity just saved.
                    AssignActivity(_inspection, _activity);
                    await _activitiesService.AddActivityAsync(_inspection);
                    break;
                case "DataCapture":
                    AssignActivity(_dataCapture, _activity);
                    await _activitiesService.AddActivityAsync(_dataCapture);
                    break;
                case "Monitoring":
                    AssignActivity(_monitoring, _activity);
                    await _activitiesService.AddActivityAsync(_monitoring);
                    break;
                default:
                    await _activitiesService.AddActivityAsync(_activity);
                    break;
            }

            // The grid route forwards every context value of the incoming parameter unchanged, so
            // the selection screen opens on the same asset, geometries, locations and sets. The
            // other route opens the new activity by package and Id.
            if (_parameter.RedirectToSelectActivityGrid)
            {
                await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam()
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAsset = _parameter.GeotechnicalAsset,
                    SlopeGeometry = _parameter.SlopeGeometry,
                    InventoryItem = _parameter.InventoryItem,
                    AccessConstraint = _parameter.AccessConstraint,
                    Drainage = _parameter.Drainage,
                    GeologyMaterial = _parameter.GeologyMaterial,
                    Sgm = _parameter.Sgm,
                    Vegetation = _parameter.Vegetation,
                    ConditionItem = _parameter.ConditionItem,
                    AnimalBurrowing = _parameter.AnimalBurrowing,
                    CableTrench = _parameter.CableTrench,
                    CrackedPavement = _parameter.CrackedPavement,
                    Desiccation = _parameter.Desiccation,
                    DislocatedBarrier = _parameter.DislocatedBarrier,
                    DislocatedTrees = _parameter.DislocatedTrees,
                    DistortedStructure = _parameter.DistortedStructure,
                    Erosion = _parameter.Erosion,
                    GeneralDefect = _parameter.GeneralDefect,
                    GeneralHazard = _parameter.GeneralHazard,
                    HighMoistureContent = _parameter.HighMoistureContent,
                    HydrophilicVegetation = _parameter.HydrophilicVegetation,
                    LandfillProximity = _parameter.LandfillProximity,
                    Leachate = _parameter.Leachate,
                    Marshy = _parameter.Marshy,
                    PlanarFailure = _parameter.PlanarFailure,
                    Ponding = _parameter.Ponding,
                    PoorBackfilledExcavation = _parameter.PoorBackfilledExcavation,
                    Ravelling = _parameter.Ravelling,
                    Repair = _parameter.Repair,
                    Seepage = _parameter.Seepage,
                    Slip = _parameter.Slip,
                    SlopeBulge = _parameter.SlopeBulge,
                    Subsidence = _parameter.Subsidence,
                    TensionCracks = _parameter.TensionCracks,
                    Terracing = _parameter.Terracing,
                    ToeDebris = _parameter.ToeDebris,
                    UnbackfilledExcavation = _parameter.UnbackfilledExcavation,
                    WedgeBlockFailure = _parameter.WedgeBlockFailure,
                    InventorySet = _parameter.InventorySet,
                    InventoryItems = _parameter.InventoryItems,
                    ConditionSet = _parameter.ConditionSet,
                    ConditionItems = _parameter.ConditionItems,
                    CreateStartSlopeGeometry = _parameter.CreateStartSlopeGeometry,
                    CreateMidSlopeGeometry = _parameter.CreateMidSlopeGeometry,
                    CreateEndSlopeGeometry = _parameter.CreateEndSlopeGeometry,
                    StartSlopeGeometry = _parameter.StartSlopeGeometry,
                    MidSlopeGeometry = _parameter.MidSlopeGeometry,
                    EndSlopeGeometry = _parameter.EndSlopeGeometry,
                    IntermediateSlopeGeometry = _parameter.IntermediateSlopeGeometry,
                    CreateEnd = _parameter.CreateEnd,
                    IsLocatedByMidPoint = _parameter.IsLocatedByMidPoint,
                    ParentHasEndLocation = _parameter.ParentHasEndLocation,
                    ParentGeometry = _parameter.ParentGeometry,
                    StartLocation = _parameter.StartLocation,
                    MidLocation = _parameter.MidLocation,
                    EndLocation = _parameter.EndLocation,
                    IntermediateLocation = _parameter.IntermediateLocation,
                    LocationType = _parameter.LocationType,
                    StartSlopeLocation = _parameter.StartSlopeLocation,
                    MidSlopeLocation = _parameter.MidSlopeLocation,
                    EndSlopeLocation = _parameter.EndSlopeLocation,
                    EntityType = _parameter.EntityType,
                    ActionType = _parameter.ActionType
                });
            }
            else
            {
                await _navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(new ActivityContentsNavParam
                {
                    PackageId = _parameter.PackageId,
                    ActivityId = _activity.Id
                });
            }
        }

        public override async Task CancelAsync()
        {
            // Closes only this page. Nothing has been stored yet at this point, because storing
            // happens in SubmitAsync.
            await _navigationService.Close(this);
        }

        public override async Task Initialize()
        {
            // Services are created first because InitializeFormInputs and SubmitAsync read them,
            // and both are bound to the package id stored in Prepare.
            CreateServices();

            await base.Initialize();

            var package = await _packagesService.GetPackageAsync(_parameter.PackageId);
            // For a package titled North this gives North (Package).
            PackageTitle = package.Title + " (Package)";
            await RaisePropertyChanged(nameof(PackageTitle));
        }

        public override async Task InitializeFormInputs()
        {
            // The list is built anew, so it holds only the inputs of the current type: six for
            // Inspection, two for DataCapture, five for Monitoring and none for any other type.
            FormInputs = new List<IFormInputViewModel>();


            // Type holds the key of a picklist entry; it is resolved to that entry, whose Value
            // string is what the switch compares.
            _activityType = await _picklistsService.GetPicklistAsync(_activity.Type.Value);

            switch (_activityType.Value)
            {
                case "Inspection":
                    // Each picklist input is given a picklist group, a label and a setter. The
                    // setter writes the chosen value onto _inspection, so the typed object is
                    // filled as the user edits rather than at submit.
                    _inspectionTypeForm = new FormPicklistViewModel(
                        GeotechnicalPicklistGroup.InspectionType.ToString(),
                        _picklistsService,
                        "Inspection type",
                        true,
                        value => { _inspection.InspectionType = value; }
                    );
                    _methodForm = new FormPicklistViewModel(
                        GeotechnicalPicklistGroup.InspectionMethod.ToString(),
                        _picklistsService,
                        "Method",
                        true,
                        value => { _inspection.Method = value; }
                    );
                    _equipmentForm = new FormInputViewModel<string>(
                        "Equipment",
                        true,
                        value => { _inspection.Equipment = value; },
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(200)
                        }
                    );
                    // The entry is a double?, cast to decimal? for the model: a null entry stays
                    // null and 3.0 becomes 3m.
                    _accuracyForm = new FormNumberViewModel<double?>(
                        "Accuracy (m)",
                        true,
                        value => { _inspection.Accuracy = (decimal?)value; })
                    {
                        FractionDigits = 0
                    };
                    // Initials are limited to 10 characters, against 200 for Equipment.
                    _inspectorsInitialsForm = new FormInputViewModel<string>(
                        "Inspector's Initials",
                        true,
                        value => { _inspection.InspectorsInitials = value; },
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(10)
                        }
                    );
                    _weatherForm = new FormPicklistViewModel(
                        GeotechnicalPicklistGroup.Weather.ToString(),
                        _picklistsService,
                        "Weather",
                        true,
                        value => { _inspection.Weather = value; }
                    );

                    // Inputs are added in a different order from the one they were built in:
                    // initials come before accuracy.
                    FormInputs.Add(_inspectionTypeForm);
                    FormInputs.Add(_methodForm);
                    FormInputs.Add(_equipmentForm);
                    FormInputs.Add(_inspectorsInitialsForm);
                    FormInputs.Add(_accuracyForm);
                    FormInputs.Add(_weatherForm);
                    break;
                case "DataCapture":
                    _dataSourceForm = new FormPicklistViewModel(
                        GeotechnicalPicklistGroup.DataCaptureDataSource.ToString(),
                        _picklistsService,
                        "Data source",
                        true,
                        value => { _dataCapture.DataSource = value; }
                    );

                    // The Other entry is found by its Value in the data source group, then fetched
                    // by its Id. The conditional attribute below needs this entry to know when
                    // Details becomes required.
                    var dataSources = _picklistsService.GetPicklists(GeotechnicalPicklistGroup.DataCaptureDataSource.ToString());
                    _otherPicklist =
                        await _picklistsService.GetPicklistAsync(dataSources.FirstOrDefault(p => p.Value == "Other")
                            .Id);

                    // Built from the data source input's name and the value it holds right now.
                    // The handler below keeps AttributeValue in step with later choices.
                    _detailsFormRequiredIfDataSourceOtherAttribute = new RequiredIfValueAttribute(
                        _dataSourceForm.AttributeName,
                        _dataSourceForm.Value,
                        _otherPicklist
                    );

                    // Details passes false where the other inputs pass true. Whether it must be
                    // filled comes from the conditional attribute, alongside a 200-character
                    // limit.
                    _detailsForm = new FormInputViewModel<string>(
                        "Details",
                        false,
                        value => { _dataCapture.Details = value; },
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(200),
                            _detailsFormRequiredIfDataSourceOtherAttribute
                        }
                    );

                    FormInputs.Add(_dataSourceForm);
                    FormInputs.Add(_detailsForm);
                    // Both inputs share one handler, so a change to either one revalidates Details
                    // against the data source currently chosen.
                    _dataSourceForm.PropertyChanged += DataCaptureAttribute_PropertyChanged;
                    _detailsForm.PropertyChanged += DataCaptureAttribute_PropertyChanged;
                    break;
                case "Monitoring":
                    // Monitoring builds the same inputs as Inspection, except the inspection type,
                    // but takes its method from the MonitoringMethod group and writes into
                    // _monitoring.
                    _methodForm = new FormPicklistViewModel(
                        GeotechnicalPicklistGroup.MonitoringMethod.ToString(),
                        _picklistsService,
                        "Method",
                        true,
                        value => { _monitoring.Method = value; }
                    );
                    _equipmentForm = new FormInputViewModel<string>(
                        "Equipment",
                        true,
                        value => { _monitoring.Equipment = value; },
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(200)
                        }
                    );
                    _accuracyForm = new FormNumberViewModel<double?>(
                        "Accuracy (m)",
                        true,
                        value => { _monitoring.Accuracy = (decimal?)value; })
                    {
                        FractionDigits = 0
                    };
                    _inspectorsInitialsForm = new FormInputViewModel<string>(
                        "Inspector's Initials",
                        true,
                        value => { _monitoring.InspectorsInitials = value; },
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(10)
                        }
                    );
                    _weatherForm = new FormPicklistViewModel(
                        GeotechnicalPicklistGroup.Weather.ToString(),
                        _picklistsService,
                        "Weather",
                        true,
                        value => { _monitoring.Weather = value; }
                    );

                    FormInputs.Add(_methodForm);
                    FormInputs.Add(_equipmentForm);
                    FormInputs.Add(_inspectorsInitialsForm);
                    FormInputs.Add(_accuracyForm);
                    FormInputs.Add(_weatherForm);
                    break;
            }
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
            // The services are disposed whenever the view disappears. ViewAppearing creates them
            // again when the view comes back.
            _activitiesService.Dispose();
            _picklistsService.Dispose();
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Called from Initialize and from ViewAppearing after a dispose. Each call replaces
            // both fields with what the factories return.
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        private void DataCaptureAttribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored; only a new Value matters. The name comes from a
            // closed generic type, but nameof yields plain Value, which matches the property of
            // any FormInputViewModel.
            if (e.PropertyName == nameof(FormInputViewModel<Guid?>.Value))
            {
                // The attribute is updated before validating, so with Other chosen the Details
                // rule sees Other and not the earlier choice.
                _detailsFormRequiredIfDataSourceOtherAttribute.AttributeValue = _dataSourceForm.Value;

                // Details is validated here only when at least one of the two inputs holds a
                // value. When both are still empty, the form is not validated by this handler.
                if (_dataSourceForm.Value != null)
                {
                    _detailsForm.Validate();
                }

                if (_detailsForm.Value != null)
                {
                    _detailsForm.Validate();
                }
            }
        }

        /// <summary>
        /// Copies the eight common fields from the first step's activity onto the typed object.
        /// Type-specific fields keep what the form setters wrote.
        /// </summary>
        private void AssignActivity<T>(T childActivity, Activity activity) where T : Activity
        {
            childActivity.Id = activity.Id;
            childActivity.VisibleId = activity.VisibleId;
            childActivity.Type = activity.Type;
            childActivity.Description = activity.Description;
            childActivity.Date = activity.Date;
            childActivity.Area = activity.Area;
            childActivity.User = activity.User;
            childActivity.ExternalUser = activity.ExternalUser;
        }
    }
}
