/*
 * Drives the details screen for one existing inventory set. It shows and edits the set's fields,
 * links the set to an activity on save or confirmation, deletes it, and navigates to its contents
 * or to activity selection. Prepare stores the navigation parameter. Initialize then creates
 * package-scoped services, loads the parent asset and decides which buttons show. ViewDisappeared
 * disposes the services and ViewAppearing recreates them. Save, confirm and delete each ask the
 * user through ConfirmationInteraction and do their work in the message callback. Button
 * visibility comes from the parent asset's inspection status, whether the set is local, and how
 * many activities link to it.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet
{
    public class InventorySetDetailsViewModel : FormViewModel<InventorySetDetailsNavParam>
    {
        // dependency injection
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        /// <summary>
        /// CreateServices builds these from the factories above, each scoped to the parameter's
        /// PackageId. Every call replaces them, and ViewDisappeared disposes them.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private InventorySetsService _inventorySetsService;
        private PicklistsService _picklistsService;
        /// <summary>
        /// True from ViewDisappeared until the next CreateServices; ViewAppearing checks it so
        /// commands never run against disposed services.
        /// </summary>
        private bool _servicesDisposed;

        // init
        private InventorySetDetailsNavParam _parameter;

        // load
        private Models.InventorySets.InventorySetExtended _inventorySet;
        /// <summary>
        /// Loaded in Initialize from the set's GeotechnicalAsset id; InitFlags reads its inspection
        /// status to decide edit and delete visibility.
        /// </summary>
        private Models.GeotechnicalAssets.GeotechnicalAssetExtended _parentAsset;

        public InventorySetDetailsViewModel(IMvxNavigationService navigationService, IActivitiesServiceFactory activitiesServiceFactory, IGeotechnicalAssetsServiceFactory assetsServiceFactory, IInventorySetsServiceFactory inventorySetsServiceFactory, IPicklistsServiceFactory picklistsServiceFactory) : base(navigationService)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;

            FormTitle = "Details";

            // The async commands return the task of the awaited method, while DeleteCommand is
            // synchronous because Delete only raises a confirmation and defers its work to the
            // callback.
            ViewContentsCommand = new MvxAsyncCommand(() => OpenContentsView());
            ConfirmCommand = new MvxAsyncCommand(() => Confirm());
            DeleteCommand = new MvxCommand(() => Delete());
            // Entering edit mode hides all three action buttons. InitFlags restores edit and
            // delete after a save, but ShowConfirm is only set again in Initialize or the save
            // callback.
            EditCommand = new MvxCommand(() =>
            {
                IsEditing = true;
                ShowEdit = false;
                ShowConfirm = false;
                ShowDelete = false;
            });
        }

        public override void Prepare(InventorySetDetailsNavParam parameter)
        {
            base.Prepare();
            // The set starts as the instance carried in the parameter; CancelAsync later swaps it
            // for a fresh load from the service.
            _inventorySet = parameter.InventorySet;
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            // Services are created first because every await below, and the picklist inputs, use
            // them.
            CreateServices();

            await base.Initialize();
            FormSubtitle = Subtitle;

            _parentAsset = await _assetsService.GetAssetAsync(_inventorySet.GeotechnicalAsset.Value);

            // InitFlags must run before the next line, which reads ShowEdit. For example, an open
            // inspection with zero linked activities shows Confirm, while one linked activity or a
            // closed inspection hides it.
            InitFlags();

            var linkedActivityCount = await _activitiesService.GetLinksForEntityCountAsync(_inventorySet.Id, EntityType.InventorySet);
            ShowConfirm = (linkedActivityCount == 0 && ShowEdit);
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
            // Disposing here means any command run after this needs ViewAppearing to recreate the
            // services first.
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _inventorySetsService.Dispose();
            _picklistsService.Dispose();
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            // Saving looks for a default activity for this set. If one is found, the user is asked
            // whether to apply it; if not, activity selection opens directly with ActionType.Edit.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_inventorySet.Id, EntityType.InventorySet);
            if (defaultActivity != null)
            {
                var activityType = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                var confirmationMessage = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, activityType.Value, defaultActivity.Date),
                    ConfirmationCallback = async (bool ok) =>
                    {
                        if (ok)
                        {
                            // The edited set is written before the link is added. Then InitFlags
                            // leaves edit mode and Confirm is hidden, since the set now has a
                            // linked activity.
                            await _inventorySetsService.UpdateInventorySetAsync(_inventorySet);
                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _inventorySet.Id, EntityType.InventorySet);
                            InitFlags();
                            ShowConfirm = false;
                        }
                        else
                        {
                            // Declining does not save here; the in-memory edited set is passed to
                            // activity selection instead.
                            await OpenSelectActivity(ActionType.Edit);
                        }
                    }
                };
                // The callback bodies run only when the subscribed view invokes
                // ConfirmationCallback with the user's answer.
                _confirmationInteraction.Raise(confirmationMessage);
            }
            else
            {
                await OpenSelectActivity(ActionType.Edit);
            }
        }

        public override async Task CancelAsync()
        {
            // Reloads the set from the service, and asks about losing changes only when the loaded
            // value differs from the held one by the != operator; Initialize then rebuilds flags
            // and, through the base, the form.
            var currentInventorySet = _inventorySet;
            _inventorySet = await _inventorySetsService.GetInventorySetAsync(_inventorySet.Id);
            if (currentInventorySet != _inventorySet)
            {
                var confirmationMessage = new ConfirmationMessage
                {
                    Message = Confirmations.LoseChanges,
                    NoText = "Cancel",
                    ConfirmationCallback = async (bool ok) =>
                    {
                        if (ok)
                        {
                            // Answering no keeps the freshly loaded set in _inventorySet but stays
                            // on the form as it is.
                            await Initialize();
                        }
                    }
                };
                _confirmationInteraction.Raise(confirmationMessage);
            }
            else
            {
                await Initialize();
            }
        }

        public override Task InitializeFormInputs()
        {
            // Status has no write-back callback, so only Description and Review required flow into
            // _inventorySet. Those changes persist only through UpdateInventorySetAsync in the
            // save flow.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormNumberViewModel<int>("ID", true)
                {
                    Value = _inventorySet.VisibleId,
                    FractionDigits = 0
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.InventorySetStatus.ToString(), _picklistsService, "Status", false)
                {
                    Value = _inventorySet.Status
                },
                new FormInputViewModel<string>("Description", false, (string value) =>
                {
                    // Writes each validated edit straight into the held set. StringLengthAttribute
                    // caps the text at 2000 characters.
                    _inventorySet.Description = value;
                }, new List<ValidationAttribute> { new StringLengthAttribute(2000) })
                {
                    Value = _inventorySet.Description
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.Review.ToString(), _picklistsService, "Review required", false, (Guid? value) =>
                {
                    _inventorySet.ReviewRequired = value;
                })
                {
                    Value = _inventorySet.ReviewRequired
                }
            };
            return Task.CompletedTask;
        }


        public async Task OpenContentsView()
        {
            // Opens the contents list of this set within the same package.
            await _navigationService.Navigate<InventorySetContentsViewModel, InventorySetContentsNavParam>(new InventorySetContentsNavParam 
            { 
                PackageId = _parameter.PackageId,
                InventorySetId = _inventorySet.Id
            });
        }

        private void InitFlags()
        {
            IsEditing = false;
            // Editing is allowed only while the parent asset's inspection is Open.
            ShowEdit = _parentAsset.InspectionStatus == InspectionStatus.Open;
            // Deletion additionally needs the set to be local. For example, a non-local set under
            // an open inspection shows Edit but not Delete.
            ShowDelete = _inventorySet.IsLocal && _parentAsset.InspectionStatus == InspectionStatus.Open;
        }

        private async Task Confirm()
        {
            // Follows the same pattern as SubmitAsync but does not update the set, passes
            // useActivityDate: true, and uses ActionType.ConfirmationChecked.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_inventorySet.Id, EntityType.InventorySet);
            if (defaultActivity != null)
            {
                var activityType = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                var confirmationMessage = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, activityType.Value, defaultActivity.Date),
                    ConfirmationCallback = async (bool ok) =>
                    {
                        if (ok)
                        {
                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _inventorySet.Id, EntityType.InventorySet, useActivityDate: true);
                            // Hiding Confirm after linking matches Initialize, where any linked
                            // activity hides it.
                            ShowConfirm = false;
                        }
                        else
                        {
                            await OpenSelectActivity(ActionType.ConfirmationChecked);
                        }
                    }
                };
                _confirmationInteraction.Raise(confirmationMessage);
            }
            else
            {
                await OpenSelectActivity(ActionType.ConfirmationChecked);
            }
        }

        private void Delete()
        {
            var confirmationMessage = new ConfirmationMessage
            {
                Message = Confirmations.ConfirmDelete,
                NoText = "Cancel",
                ConfirmationCallback = async (bool ok) =>
                {
                    if (ok)
                    {
                        // After deleting, navigation to the parent asset's contents reads the
                        // asset id from the in-memory set, which still holds it.
                        await _inventorySetsService.DeleteInventorySetAsync(_inventorySet);
                        await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam 
                        { 
                            PackageId = _parameter.PackageId,
                            GeotechnicalAssetId = _inventorySet.GeotechnicalAsset.Value
                        });
                    }
                }
            };
            _confirmationInteraction.Raise(confirmationMessage);
        }

        private async Task OpenSelectActivity(ActionType actionType)
        {
            // The set itself, not just its id, goes to activity selection, so unsaved edits travel
            // with it.
            await _navigationService.Navigate<Activities.SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam 
            { 
                PackageId = _parameter.PackageId,
                InventorySet = _inventorySet,
                EntityType = EntityType.InventorySet,
                ActionType = actionType
            });
        }

        public IMvxAsyncCommand ViewContentsCommand { get; private set; }
        public IMvxAsyncCommand ConfirmCommand { get; private set; }
        public IMvxCommand DeleteCommand { get; private set; }
        public IMvxCommand EditCommand { get; private set; }

        /// <summary>
        /// Views subscribe to ConfirmationInteraction; Raise delivers each message to them.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        private bool _showEdit;
        private bool _showConfirm;
        private bool _showDelete;

        public bool ShowEdit
        {
            get => _showEdit;
            // SetProperty raises PropertyChanged only when the value changes; the private setters
            // keep visibility under this class's control.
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
        /// A VisibleId of 42 gives "Inventory Set 42"; Initialize copies it into FormSubtitle.
        /// </summary>
        public string Subtitle => $"Inventory Set {_inventorySet.VisibleId}";
    }
}
