/*
 * Shows one activity of a package as an editable form, and lets the user save it, discard edits or
 * delete it. Prepare stores the navigation parameter and the activity. Initialize creates
 * package-scoped services, sets the subtitle and resets the edit and delete flags. The form holds
 * the common activity inputs, plus extra inputs chosen by the value of the activity's type
 * picklist; their setters write into the matching typed record. Submit and delete pick that same
 * typed record. ViewDisappeared disposes both services and ViewAppearing creates them again, so
 * commands have live services when the page returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Packages.ExistingPackage;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity
{
    public class ActivityDetailsViewModel : FormViewModel<ActivityDetailsNavParam>
    {

        /// <summary>
        /// Kept so the services can be created again for the same package after ViewDisappeared
        /// disposes them.
        /// </summary>
        readonly IActivitiesServiceFactory _activitiesServiceFactory;
        readonly IPicklistsServiceFactory _picklistsServiceFactory;
        ActivitiesService _activitiesService;
        PicklistsService _picklistsService;
        /// <summary>
        /// Set by ViewDisappeared and cleared by CreateServices; ViewAppearing reads it to decide
        /// whether to create the services again.
        /// </summary>
        bool _servicesDisposed;

        /// <summary>
        /// Each typed record starts empty. InitializeFormInputs replaces only the one that matches
        /// the activity type with the fetched record, so the other two stay empty.
        /// </summary>
        DataCapture _dataCapture = new DataCapture();
        Inspection _inspection = new Inspection();
        Monitoring _monitoring = new Monitoring();
        /// <summary>
        /// Comes from the navigation parameter; CancelAsync replaces it with a freshly fetched
        /// copy.
        /// </summary>
        Activity _activity;

        /// <summary>
        /// Resolved from _activity.Type. Its Value chooses the branch in InitializeFormInputs,
        /// SubmitAsync and Delete, so it must be loaded before Submit or Delete runs.
        /// </summary>
        Picklist _activityType;
        /// <summary>
        /// The "Other" entry of the data capture data source group, which the Details validation
        /// compares against.
        /// </summary>
        Picklist _otherPicklist;

        ActivityDetailsNavParam _parameter;

        FormPicklistViewModel _dataSourceForm;
        FormInputViewModel<string> _detailsForm;
        /// <summary>
        /// Shared between the Details input's validators and the change handler, which keeps its
        /// AttributeValue in step with the data source input.
        /// </summary>
        RequiredIfValueAttribute _detailsFormRequiredIfDataSourceOtherAttribute;

        public IMvxAsyncCommand ViewContentsCommand { get; private set; }

        public IMvxCommand DeleteCommand { get; private set; }
        public IMvxCommand EditCommand { get; private set; }

        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction
            => _confirmationInteraction;

        /// <summary>
        /// Starts true until InitFlags counts the links; Edit hides it while editing.
        /// </summary>
        private bool _showDelete = true;
        public bool ShowDelete
        {
            get => _showDelete;
            private set => SetProperty(ref _showDelete, value);
        }

        public ActivityDetailsViewModel(
            IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory
        ) : base(navigationService)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;

            FormTitle = "Details";

            ViewContentsCommand = new MvxAsyncCommand(() => OpenActivityContentsView());
            DeleteCommand = new MvxCommand(() => Delete());
            // Enters edit mode and hides Delete. InitFlags, run after a submit, turns editing off
            // and recomputes Delete.
            EditCommand = new MvxCommand(() =>
            {
                IsEditing = true;
                ShowDelete = false;
            });
        }

        public override void Prepare(ActivityDetailsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
            _activity = parameter.Activity;
        }

        public override async Task Initialize()
        {
            // The services are created first, so the base initialization and InitFlags below have
            // live services to call.
            CreateServices();

            await base.Initialize();

            FormSubtitle = Subtitle;
            // Runs last, after the form is built, so the activity id it queries is the one now
            // shown.
            await InitFlags();
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // On the first appearance, Initialize has already created the services and the flag is
            // false, so nothing is created twice.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewDisappeared()
        {
            // ViewAppearing creates the services again when the view comes back.
            _activitiesService.Dispose();
            _picklistsService.Dispose();
            // Marks the services as unusable until ViewAppearing or Initialize creates them again.
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Both services are scoped to the package id passed in Prepare.
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        public override async Task SubmitAsync()
        {
            // The typed record is sent only after the base submit has finished.
            await base.SubmitAsync();

            // For example, with type value "Inspection", the common fields are copied from
            // _activity onto _inspection and then _inspection is sent. Any other value sends the
            // plain _activity.
            switch (_activityType.Value)
            {
                case "DataCapture":
                    AssignActivity(_dataCapture, _activity);
                    await _activitiesService.UpdateActivityAsync(_dataCapture);
                    break;
                case "Inspection":
                    AssignActivity(_inspection, _activity);
                    await _activitiesService.UpdateActivityAsync(_inspection);
                    break;
                case "Monitoring":
                    AssignActivity(_monitoring, _activity);
                    await _activitiesService.UpdateActivityAsync(_monitoring);
                    break;
                default:
                    await _activitiesService.UpdateActivityAsync(_activity);
                    break;
            }

            // Leaves edit mode and recounts links, since a saved change can affect whether Delete
            // is offered.
            await InitFlags();
        }

        public override async Task CancelAsync()
        {
            // Discards edits by refetching the activity and running Initialize again, which
            // rebuilds the services, subtitle and flags from the stored data.
            _activity = await _activitiesService.GetActivityAsync(_activity.Id);
            await Initialize();
        }

        public override async Task InitializeFormInputs()
        {
            // Of the common inputs, only Description has a setter, so Type, User and Date edits
            // are never written back to _activity.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormPicklistViewModel(GeotechnicalPicklistGroup.ActivityTypes.ToString(), _picklistsService, "Type",
                    true)
                {
                    Value = _activity.Type
                },
                new FormInputViewModel<string>("User", false)
                {
                    Value = _activity.ExternalUser
                },
                new FormInputViewModel<string>("Description", false, (value) => _activity.Description = value)
                {
                    Value = _activity.Description
                },
                new FormInputViewModel<DateTimeOffset?>("Date", false)
                {
                    Value = _activity.Date
                },
            };

            _activityType = await _picklistsService.GetPicklistAsync((Guid)_activity.Type);

            // A type value outside these three cases adds no extra inputs, leaving only the four
            // common ones.
            switch (_activityType.Value)
            {
                case "DataCapture":
                    // Replaces the empty record, so the setters below write into the stored data
                    // capture record.
                    _dataCapture = await _activitiesService.GetDataCaptureAsync(_activity.Id);

                    _dataSourceForm = new FormPicklistViewModel(GeotechnicalPicklistGroup.DataCaptureDataSource.ToString(), _picklistsService, "Data source", true
                        , (value) => _dataCapture.DataSource = value)
                    {
                        Value = _dataCapture.DataSource,
                    };

                    var otherPicklists = _picklistsService.GetPicklists(GeotechnicalPicklistGroup.DataCaptureDataSource.ToString());
                    // Looks up the data source entry whose Value is "Other" and loads it as a full
                    // picklist for the Details validation.
                    _otherPicklist = await _picklistsService.GetPicklistAsync(otherPicklists.FirstOrDefault(p => p.Value == "Other").Id);

                    // The attribute receives the data source input's name, its current value and
                    // the "Other" entry. The change handler updates the value later.
                    _detailsFormRequiredIfDataSourceOtherAttribute = new RequiredIfValueAttribute(_dataSourceForm.AttributeName, _dataSourceForm.Value, _otherPicklist);

                    // Details is not marked required. Its validators are a 200-character limit and
                    // the attribute that depends on the data source.
                    _detailsForm = new FormInputViewModel<string>("Details", false, 
                        (value) => _dataCapture.Details = value,
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(200),
                            _detailsFormRequiredIfDataSourceOtherAttribute
                        })
                    {
                        Value = _dataCapture.Details
                    };

                    FormInputs.Add(_dataSourceForm);
                    FormInputs.Add(_detailsForm);

                    // Both inputs use one handler, so a change to either one refreshes the
                    // attribute and revalidates Details.
                    _dataSourceForm.PropertyChanged += DataCaptureAttribute_PropertyChanged;
                    _detailsForm.PropertyChanged += DataCaptureAttribute_PropertyChanged;
                    break;

                case "Inspection":
                    _inspection = await _activitiesService.GetInspectionAsync(_activity.Id);

                    FormInputs.Add(new FormPicklistViewModel(GeotechnicalPicklistGroup.InspectionType.ToString(), _picklistsService, "Inspection type", true
                        , (value) => _inspection.InspectionType = value)
                    {
                        Value = _inspection.InspectionType
                    });

                    FormInputs.Add(new FormPicklistViewModel(GeotechnicalPicklistGroup.InspectionMethod.ToString(), _picklistsService, "Method", true
                        , (value) => _inspection.Method = value)
                    {
                        Value = _inspection.Method
                    });

                    FormInputs.Add(new FormInputViewModel<string>("Equipment", true, (value) => _inspection.Equipment = value,
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(200)
                        })
                    {
                        Value = _inspection.Equipment
                    });

                    // The record stores accuracy as decimal and the input works in double. The
                    // setter casts back and null passes through both ways, for example 3m shows as
                    // 3.0 and a cleared input stores null.
                    FormInputs.Add(new FormNumberViewModel<double?>("Accuracy (m)", true, (value) => _inspection.Accuracy = (decimal?)value)
                    {
                        FractionDigits = 0,
                        Value = _inspection.Accuracy != null ? (double)_inspection.Accuracy : (double?)null
                    });

                    FormInputs.Add(new FormInputViewModel<string>("Inspector's Initials", true, (value) => _inspection.InspectorsInitials = value,
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(10)
                        })
                    {
                        Value = _inspection.InspectorsInitials
                    });

                    FormInputs.Add(new FormPicklistViewModel(GeotechnicalPicklistGroup.Weather.ToString(), _picklistsService, "Weather", true
                        , (value) => _inspection.Weather = value)
                    {
                        Value = _inspection.Weather
                    });

                    break;
                case "Monitoring":
                    _monitoring = await _activitiesService.GetMonitoringAsync(_activity.Id);

                    FormInputs.Add(new FormPicklistViewModel(GeotechnicalPicklistGroup.MonitoringMethod.ToString(), _picklistsService, "Method", true
                      , (value) => _monitoring.Method = value)
                    {
                        Value = _monitoring.Method
                    });

                    FormInputs.Add(new FormInputViewModel<string>("Equipment", true, (value) => _monitoring.Equipment = value,
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(200)
                        })
                    {
                        Value = _monitoring.Equipment
                    });

                    FormInputs.Add(new FormNumberViewModel<double?>("Accuracy (m)", true, (value) => _monitoring.Accuracy = (decimal?)value)
                    {
                        FractionDigits = 0,
                        Value = _monitoring.Accuracy != null ? (double)_monitoring.Accuracy : (double?)null
                    });

                    FormInputs.Add(new FormInputViewModel<string>("Inspector's Initials", true, (value) => _monitoring.InspectorsInitials = value,
                        new List<ValidationAttribute>
                        {
                            new StringLengthAttribute(10)
                        })
                    {
                        Value = _monitoring.InspectorsInitials
                    });

                    FormInputs.Add(new FormPicklistViewModel(GeotechnicalPicklistGroup.Weather.ToString(), _picklistsService, "Weather", true
                        , (value) => _monitoring.Weather = value)
                    {
                        Value = _monitoring.Weather
                    });

                    break;
            }
        }

        public async Task OpenActivityContentsView()
        {
            // The contents view gets both the package id and the activity id, so it can create its
            // own package-scoped services.
            await _navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(new ActivityContentsNavParam
            {
                PackageId = _parameter.PackageId,
                ActivityId = _activity.Id,
            });
        }

        private async Task InitFlags()
        {
            IsEditing = false;
            // Delete is offered only when the activity has no links. For example, a count of 2
            // hides it and a count of 0 shows it.
            var links = await _activitiesService.GetLinksForActivityCountAsync(_activity.Id);
            ShowDelete = links == 0;
        }

        private void DataCaptureAttribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes, such as validation state, are ignored, so revalidating does
            // not trigger this handler again through Value.
            if (e.PropertyName == "Value")
            {
                // The attribute is updated before validating, so Details is checked against the
                // current data source.
                _detailsFormRequiredIfDataSourceOtherAttribute.AttributeValue = _dataSourceForm.Value;

                // Details is validated when either value is non-null. If both are non-null,
                // Validate runs twice; if both are null, it does not run.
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

        private void AssignActivity<T>(T childActivity, Activity activity) where T : Activity
        {
            // Copies seven common fields from the edited activity. Fields not listed here, such as
            // ExternalUser, keep whatever the typed record already holds.
            childActivity.Id = activity.Id;
            childActivity.VisibleId = activity.VisibleId;
            childActivity.Type = activity.Type;
            childActivity.Description = activity.Description;
            childActivity.Date = activity.Date;
            childActivity.Area = activity.Area;
            childActivity.User = activity.User;
        }

        /// <summary>
        /// For example, VisibleId 42 gives "Activity 42".
        /// </summary>
        public string Subtitle => $"Activity {_activity.VisibleId}";
        
        private void Delete()
        {
            // The delete runs only inside the callback, after the user answers the confirmation
            // raised below.
            var confirmationMessage = new ConfirmationMessage
            {
                Message = Confirmations.ConfirmDelete,
                NoText = "Cancel",
                ConfirmationCallback = async (ok) =>
                {
                    if (ok)
                    {
                        // Deletes the typed record that matches the activity type, falling back to
                        // the plain activity for other type values, as SubmitAsync does.
                        switch (_activityType.Value)
                        {
                            case "DataCapture":
                                await _activitiesService.DeleteActivityAsync(_dataCapture);
                                break;
                            case "Inspection":
                                await _activitiesService.DeleteActivityAsync(_inspection);
                                break;
                            case "Monitoring":
                                await _activitiesService.DeleteActivityAsync(_monitoring);
                                break;
                            default:
                                await _activitiesService.DeleteActivityAsync(_activity);
                                break;
                        }

                        // After deleting, returns to the contents of the same package, since this
                        // activity no longer exists.
                        await _navigationService.Navigate<Packages.ExistingPackage.PackageContentsViewModel, PackageContentsNavParam>(
                            new PackageContentsNavParam { PackageId = _parameter.PackageId });
                    }
                }
            };
            // The view that subscribes to ConfirmationInteraction shows the message and calls
            // ConfirmationCallback with the user's answer.
            _confirmationInteraction.Raise(confirmationMessage);
        }
    }
}
