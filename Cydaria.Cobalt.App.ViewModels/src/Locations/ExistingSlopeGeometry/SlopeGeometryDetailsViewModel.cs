/*
 * Shows one slope geometry of a package as a form and offers edit, confirm and delete actions,
 * depending on the parent asset's inspection status and on the geometry itself. Prepare stores the
 * navigation parameter. Initialize then creates the package's services, loads the parent asset,
 * sets the action flags, and hides Confirm once any activity link exists. Saving and confirming
 * both look for a default activity first: the user is asked through ConfirmationInteraction
 * whether to apply it, and if there is none or they decline, navigation goes to activity
 * selection. Services are disposed when the view disappears and created again when it reappears,
 * so the service fields are only usable while the view is shown.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry
{
    /// <summary>
    /// The base form class supplies FormInputs, IsEditing, the title fields and the submit and
    /// cancel flow that this class overrides.
    /// </summary>
    public class SlopeGeometryDetailsViewModel : FormViewModel<SlopeGeometryDetailsNavParam>
    {
        /// <summary>
        /// The factories are kept, not just the services they build, so CreateServices can build
        /// fresh package-scoped instances after each disposal.
        /// </summary>
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;

        /// <summary>
        /// The view subscribes to this interaction. Each Raise hands over a message whose callback
        /// receives the user's yes or no and runs the matching branch.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();

        /// <summary>
        /// These four are replaced on every CreateServices call. Between ViewDisappeared and the
        /// next CreateServices they hold disposed instances, which _servicesDisposed records.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private PicklistsService _picklistsService;
        private bool _servicesDisposed;

        private SlopeGeometryDetailsNavParam _params;
        /// <summary>
        /// Working copy that the form input callbacks write into. It is replaced by a fresh load
        /// after a default activity is applied and on cancel.
        /// </summary>
        private SlopeGeometryExtended _slopeGeometry;
        /// <summary>
        /// Loaded in Initialize. InitFlags reads its inspection status, so it must be set before
        /// InitFlags runs.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;

        private bool _showEdit;
        private bool _showConfirm;
        private bool _showDelete;

        public IMvxAsyncCommand ViewContentsCommand { get; private set; }
        public IMvxAsyncCommand ConfirmCommand { get; private set; }
		public IMvxAsyncCommand FlagForArchiveCommand { get; private set; }
        public IMvxCommand DeleteCommand { get; private set; }
        public IMvxCommand EditCommand { get; private set; }

        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        public bool ShowEdit
        {
            get => _showEdit;
            private set => SetProperty(ref _showEdit, value);
        }

        public bool ShowConfirm
        {
            get => _showConfirm;
            private set => SetProperty(ref _showConfirm, value);
        }

        public bool ShowDelete
        {
            get => _showDelete;
            private set => SetProperty(ref _showDelete, value);
        }

        /// <summary>
        /// Reads the geometry held in the navigation parameter rather than _slopeGeometry, so it
        /// does not change when the working copy is reloaded.
        /// </summary>
        public string Subtitle => $"Slope Geometry {_params.SlopeGeometry.VisibleId}";

        public SlopeGeometryDetailsViewModel(IMvxNavigationService navigationService, IActivitiesServiceFactory activitiesServiceFactory, IGeotechnicalAssetsServiceFactory assetsServiceFactory, ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory, IPicklistsServiceFactory picklistsServiceFactory) : base(navigationService)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;

            FormTitle = "Details";

            ViewContentsCommand = new MvxAsyncCommand(OpenContentsView);
            ConfirmCommand = new MvxAsyncCommand(Confirm);
            DeleteCommand = new MvxCommand(Delete);
            // Entering edit mode hides all three actions. InitFlags later turns IsEditing off and
            // recomputes ShowEdit and ShowDelete, but it does not restore ShowConfirm.
            EditCommand = new MvxCommand(() =>
            {
                IsEditing = true;
                ShowEdit = false;
                ShowConfirm = false;
                ShowDelete = false;
            });
        }

        public override void Prepare(SlopeGeometryDetailsNavParam parameter)
        {
            base.Prepare();

            _params = parameter;
            _slopeGeometry = parameter.SlopeGeometry;
        }

        public override async Task Initialize()
        {
            // Services are created before anything else because every later step here reads
            // _assetsService, _activitiesService or _picklistsService.
            CreateServices();

            await base.Initialize();

            FormSubtitle = Subtitle;

            // GeotechnicalAsset is nullable, and its value is read without a check, so a geometry
            // is expected to always have a parent asset here.
            _parentAsset = await _assetsService.GetAssetAsync(_slopeGeometry.GeotechnicalAsset.Value);

            // Must follow the parent load, since the flags depend on the parent's inspection
            // status.
            await InitFlags();

            var links = await _activitiesService.GetLinksForEntityCountAsync(_slopeGeometry.Id, EntityType.SlopeGeometry);
            // Confirm is offered only when edit is offered and no activity is linked yet. For
            // example, a parent InProgress with 0 links gives true, and with 2 links gives false.
            ShowConfirm = links == 0 && ShowEdit;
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
            // Services are disposed whenever the view disappears, and ViewAppearing creates them
            // again when the view comes back.
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _slopeGeometriesService.Dispose();
            _picklistsService.Dispose();
            _servicesDisposed = true;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Every service is scoped by the package id taken from Prepare, so Prepare must have
            // run before the first call.
            _activitiesService = _activitiesServiceFactory.Create(_params.PackageId);
            _assetsService = _assetsServiceFactory.Create(_params.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_params.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_params.PackageId);
            _servicesDisposed = false;
        }

        public override async Task SubmitAsync()
        {
            // The base submission runs first, and only then is a default activity looked for.
            await base.SubmitAsync();
            
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_slopeGeometry.Id, EntityType.SlopeGeometry);
            if (defaultActivity != null)
            {
                var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                var message = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                        {
                            // On acceptance the working copy is saved and then linked to the
                            // default activity with false as the last argument; Confirm passes
                            // true. It is then reloaded, so the rebuilt inputs show the stored
                            // values.
                            await _slopeGeometriesService.UpdateSlopeGeometryAsync(_slopeGeometry);

                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _slopeGeometry.Id, EntityType.SlopeGeometry, false);

                            _slopeGeometry = await _slopeGeometriesService.GetSlopeGeometryAsync(_slopeGeometry.Id);

                            await InitializeFormInputs();
                            await InitFlags();

                            // Set after InitFlags because a link now exists, and InitFlags does
                            // not touch ShowConfirm.
                            ShowConfirm = false;
                        }
                        else
                        {
                            // A declined default, or no default at all, sends the user to pick an
                            // activity, tagged as Created.
                            await OpenSelectActivity(ActionType.Created);
                        }
                    },
                };
                _confirmationInteraction.Raise(message);
            }
            else
            {
                await OpenSelectActivity(ActionType.Created);
            }
        }

        public override async Task CancelAsync()
        {
            var currentSlopeGeometry = _slopeGeometry;
            // The working copy is replaced by the stored version before the user answers, and the
            // old reference is kept only for the comparison below.
            _slopeGeometry = await _slopeGeometriesService.GetSlopeGeometryAsync(_slopeGeometry.Id);
            // When the stored version compares unequal to the working copy, the user is warned
            // about losing changes. Otherwise the page is simply reinitialised.
            if (currentSlopeGeometry != _slopeGeometry)
            {
                var message = new ConfirmationMessage
                {
                    Message = Confirmations.LoseChanges,
                    NoText = "Cancel",
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                        {
                            // Initialize creates the services again, reloads the parent, and
                            // recomputes every flag and the subtitle.
                            await Initialize();
                        }
                    },
                };
                _confirmationInteraction.Raise(message);
            }
            else
            {
                await Initialize();
            }
        }

        public override Task InitializeFormInputs()
        {
            // Only the angle, length, bearing, review-required and description inputs are given a
            // callback that writes back into _slopeGeometry. The other inputs display values
            // without writing them.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormNumberViewModel<int>("ID", true)
                {
                    Value = _slopeGeometry.VisibleId,
                    FractionDigits = 0
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.SlopeTypes.ToString(), _picklistsService, "Type", true)
                {
                    Value = _slopeGeometry.Type
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.Statuses.ToString(), _picklistsService, "Status", true)
                {
                    Value = _slopeGeometry.Status
                },
                new FormNumberViewModel<int>("Chainage", false)
                {
                    Value = (double?)_slopeGeometry.Chainage,
                    FractionDigits = 0
                },
                new FormNumberViewModel<double?>("Slope angle (°)", true, value => _slopeGeometry.Angle = (int)(value ?? 0), new List<ValidationAttribute> { new RangeAttribute(0, 90) })
                {
                    // A null angle is stored as 0, and a value such as 45.0 becomes 45. Validation
                    // keeps it within 0 to 90.
                    FractionDigits = 0,
                    Value = (int?)_slopeGeometry.Angle
                },
                new FormNumberViewModel<double?>("Slope length (m)", true, value => _slopeGeometry.Length = (decimal)(value ?? 0), new List<ValidationAttribute> { new RangeAttribute(0.0, 999.0) })
                {
                    // Length is shown with one decimal and converted to decimal on write. For
                    // example, 12.5 is stored as 12.5, and null is stored as 0. The range is 0 to
                    // 999.
                    FractionDigits = 1,
                    Value = (double?)_slopeGeometry.Length
                },
                new FormNumberViewModel<double?>("Slope bearing (°)", true, value => _slopeGeometry.Bearing = (int)(value ?? 0), new List<ValidationAttribute> { new RangeAttribute(0, 359) })
                {
                    // Bearing is limited to 0 to 359 degrees, and a cleared field is stored as 0.
                    FractionDigits = 0,
                    Value = _slopeGeometry.Bearing
                },
                new FormNumberViewModel<double?>("Slope height (m)", true)
                {
                    FractionDigits = 1,
                    Value = (double?)_slopeGeometry.Height
                },
                new FormNumberViewModel<double?>("Slope morphology factor", true)
                {
                    FractionDigits = 0,
                    Value = (double?)_slopeGeometry.MorphologyFactor
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.SlopeGeometryReviewRequired.ToString(), _picklistsService, "Review required", false, value => _slopeGeometry.ReviewRequired = value) 
                { 
                    Value = _slopeGeometry.ReviewRequired 
                },
                new FormInputViewModel<string>("Description", false, value => _slopeGeometry.Description = value, new List<ValidationAttribute> { new StringLengthAttribute(2000) })
                {
                    // The description is validated to at most 2000 characters.
                    Value = _slopeGeometry.Description
                },
            };
            if (_slopeGeometry.LegacyObservationId != null)
            {
                //Only show legacy properties where numbers exist, in order to reduce clutter.
                FormInputs.Add(new FormNumberViewModel<int?>("Observation ID (legacy)", false)
                {
                    Value = _slopeGeometry.LegacyObservationId
                });
                // All three legacy inputs depend only on the observation id being present, so the
                // number and the reference may still show empty.
                FormInputs.Add(new FormNumberViewModel<int?>("Observation number (legacy)", false)
                {
                    Value = _slopeGeometry.LegacyObservationNumber
                });
                FormInputs.Add(new FormInputViewModel<string>("Observation reference (legacy)", false)
                {
                    Value = _slopeGeometry.LegacyObservationReference
                });
            }
            // The inputs are built synchronously, so a completed task is returned.
            return Task.CompletedTask;
        }

        public async Task OpenContentsView()
        {
            // The contents page receives the package and the geometry id, not the object itself.
            await _navigationService.Navigate<SlopeGeometryContentsViewModel, SlopeGeometryContentsNavParam>(new SlopeGeometryContentsNavParam
            {
                PackageId = _params.PackageId,
                SlopeGeometryId = _slopeGeometry.Id
            });
        }

        private async Task InitFlags()
        {
            IsEditing = false;
            // Editing is offered only while the parent asset's inspection is InProgress.
            ShowEdit = _parentAsset.InspectionStatus == InspectionStatus.InProgress;
            // The "Intermediate" picklist entry is looked up by that name on every call and
            // compared by id below.
            var intermediatePicklist = await _picklistsService.GetPicklistAsync("Intermediate");
            // All three conditions must hold. For example, an Intermediate geometry that is not
            // local gets no delete, even when its parent is InProgress.
            ShowDelete = _slopeGeometry.Type.Value == intermediatePicklist.Id && _slopeGeometry.IsLocal && _parentAsset.InspectionStatus == InspectionStatus.InProgress;
        }

        private async Task Confirm()
        {
            // Follows the same default-activity flow as SubmitAsync, but without saving, reloading
            // or rebuilding the form, and a decline is tagged Checked.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_slopeGeometry.Id, EntityType.SlopeGeometry);
            if (defaultActivity != null)
            {
                var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                var message = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                        {
                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _slopeGeometry.Id, EntityType.SlopeGeometry, true);
                            ShowConfirm = false;
                        }
                        else
                        {
                            await OpenSelectActivity(ActionType.Checked);
                        }
                    }
                };
                _confirmationInteraction.Raise(message);
            }
            else
            {
                await OpenSelectActivity(ActionType.Checked);
            }
        }

        private void Delete()
        {
            // The delete happens only after a yes. The same page stays open when the user chooses
            // Cancel.
            var message = new ConfirmationMessage
            {
                Message = Confirmations.ConfirmDelete,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    if (ok)
                    {
                        // The deleted object is still in memory, so its GeotechnicalAsset id
                        // remains available for the navigation below.
                        await _slopeGeometriesService.DeleteSlopeGeometryAsync(_slopeGeometry);

                        //Navigate back.
                        await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam
                        {
                            PackageId = _params.PackageId,
                            GeotechnicalAssetId = _slopeGeometry.GeotechnicalAsset.Value
                        });
                    }
                }
            };
            _confirmationInteraction.Raise(message);
        }

        private async Task OpenSelectActivity(ActionType actionType)
        {
            // The whole in-memory geometry is passed, so values written by the form callbacks
            // travel with it to the selection page.
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _params.PackageId,
                SlopeGeometry = _slopeGeometry,
                EntityType = EntityType.SlopeGeometry,
                ActionType = actionType
            });
        }
    }
}
