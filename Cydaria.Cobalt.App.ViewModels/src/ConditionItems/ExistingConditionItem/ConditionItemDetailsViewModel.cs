/*
 * Backs the details form for one existing condition item. Prepare stores the navigation parameter,
 * and Initialize creates six services for the parameter's package from injected factories, sets
 * _parentAsset from GetAssetParent, runs InitFlags and counts activity links; together these
 * decide whether the Confirm button shows. The services live only while the view is shown:
 * ViewDisappeared disposes them, and ViewAppearing creates them again, with one flag tracking
 * which state they are in. Submitting offers the item's default activity through a confirmation
 * interaction, and cancelling re-reads the item and re-runs Initialize, asking first when the
 * stored copy differs.
 */
using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.Utilities.Http;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.App.Models.Confirmations;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem
{
    public partial class ConditionItemDetailsViewModel : FormViewModel<ConditionItemDetailsNavParam>
    {
        /// <summary>
        /// The factories are kept for the life of the view model, so CreateServices can build fresh
        /// services each time the view comes back.
        /// </summary>
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;

        /// <summary>
        /// Each service is created for _parameter.PackageId and replaced on every CreateServices
        /// call, so none of them can be used before Prepare and Initialize have run.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private PicklistsService _picklistsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        /// <summary>
        /// Set by ViewDisappeared and cleared by CreateServices; ViewAppearing reads it to tell
        /// whether the services need creating again.
        /// </summary>
        private bool _servicesDisposed;

        /// <summary>
        /// Holds the whole navigation parameter, because CreateServices needs its PackageId long
        /// after Prepare has returned.
        /// </summary>
        private ConditionItemDetailsNavParam _parameter;

        /// <summary>
        /// Each command is created once in the constructor and calls the matching method of this
        /// class.
        /// </summary>
        public IMvxAsyncCommand ViewContentsCommand { get; private set; }
        public IMvxAsyncCommand ConfirmCommand { get; private set; }
        public IMvxCommand DeleteCommand { get; private set; }
        public IMvxCommand EditCommand { get; private set; }

        /// <summary>
        /// Each condition-type model is created with the object, so these fields are not null
        /// before any data is loaded into them.
        /// </summary>
        private AnimalBurrowing _animalBurrowing = new AnimalBurrowing();
        private CableTrench _cableTrench = new CableTrench();
        private CrackedPavement _crackedPavement = new CrackedPavement();
        private Desiccation _desiccation = new Desiccation();
        private DislocatedBarrier _dislocatedBarrier = new DislocatedBarrier();
        private DislocatedTrees _dislocatedTrees = new DislocatedTrees();
        private DistortedStructure _distortedStructure = new DistortedStructure();
        private Erosion _erosion = new Erosion();
        private GeneralDefect _generalDefect = new GeneralDefect();
        private GeneralHazard _generalHazard = new GeneralHazard();
        private HighMoistureContent _highMoistureContent = new HighMoistureContent();
        private HydrophilicVegetation _hydrophilicVegetation = new HydrophilicVegetation();
        private LandfillProximity _landfillProximity = new LandfillProximity();
        private Leachate _leachate = new Leachate();
        private Marshy _marshy = new Marshy();
        private PlanarFailure _planarFailure = new PlanarFailure();
        private Ponding _ponding = new Ponding();
        private PoorBackfilledExcavation _poorBackfilledExcavation = new PoorBackfilledExcavation();
        private Ravelling _ravelling = new Ravelling();
        private Repair _repair = new Repair();
        private Seepage _seepage = new Seepage();
        private Slip _slip = new Slip();
        private SlopeBulge _slopeBulge = new SlopeBulge();
        private Subsidence _subsidence = new Subsidence();
        private TensionCracks _tensionCracks = new TensionCracks();
        private Terracing _terracing = new Terracing();
        private ToeDebris _toeDebris = new ToeDebris();
        private UnbackfilledExcavation _unbackfilledExcavation = new UnbackfilledExcavation();
        private WedgeBlockFailure _wedgeBlockFailure = new WedgeBlockFailure();


        /// <summary>
        /// The view subscribes to this interaction; Raise hands it a message, and the view reports
        /// the user's answer through the message's ConfirmationCallback.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        private GeotechnicalAssetExtended _parentAsset;

        /// <summary>
        /// Set from the navigation parameter in Prepare, and replaced by the stored copy whenever
        /// CancelAsync runs.
        /// </summary>
        private SDK.Models.Geotechnical.ConditionItems.ConditionItem _conditionItem;
        private Picklist _conditionItemType;

        private FormNumberViewModel<int?> _itemLengthForm;
        private FormNumberViewModel<int?> _calculatedLengthForm;
        private FormNumberViewModel<double?> _densityForm;
        private FormNumberViewModel<double?> _lengthForm;
        private FormNumberViewModel<double?> _breadthForm;
        private FormNumberViewModel<double?> _depthForm;
        private FormNumberViewModel<double?> _misalignHorizontalForm;
        private FormNumberViewModel<double?> _misalignVerticalForm;
        private FormNumberViewModel<double?> _angularDistortionForm;
        private FormNumberViewModel<double?> _flowRateForm;
        private FormNumberViewModel<double?> _failedMaterialForm;

        /// <summary>
        /// These three flags use private setters, so only this class changes them; SetProperty
        /// notifies the bound view whenever a value changes.
        /// </summary>
        private bool _showEdit;
        public bool ShowEdit
        {
            get => _showEdit;
            private set => SetProperty(ref _showEdit, value);
        }

        private bool _showConfirm;
        public bool ShowConfirm
        {
            get => _showConfirm;
            private set => SetProperty(ref _showConfirm, value);
        }

        private bool _showDelete;
        public bool ShowDelete
        {
            get => _showDelete;
            private set => SetProperty(ref _showDelete, value);
        }

        /// <summary>
        /// Only stores dependencies and builds commands; no service is created here, because the
        /// package id is not known until Prepare runs.
        /// </summary>
        public ConditionItemDetailsViewModel(IMvxNavigationService navigationService, IActivitiesServiceFactory activitiesServiceFactory,
                                             IGeotechnicalAssetsServiceFactory assetsServiceFactory,
                                             IInventoryItemsServiceFactory inventoryItemsServiceFactory,
                                             IConditionItemsServiceFactory conditionItemsServiceFactory, 
                                             IPicklistsServiceFactory picklistsServiceFactory,
                                             IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory) : base(navigationService)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;

            FormTitle = "Details";

            ViewContentsCommand = new MvxAsyncCommand(() => OpenContentsView());
            ConfirmCommand = new MvxAsyncCommand(() => Confirm());
            DeleteCommand = new MvxCommand(() => Delete());
            // Entering edit mode hides all three action buttons, so none of them can be used while
            // the form is being edited.
            EditCommand = new MvxCommand(() =>
            {
                IsEditing = true;
                ShowEdit = false;
                ShowConfirm = false;
                ShowDelete = false;
            });
        }

        /// <summary>
        /// Must run before Initialize, which reads both _conditionItem and _parameter.
        /// </summary>
        public override void Prepare(ConditionItemDetailsNavParam parameter)
        {
            base.Prepare();

            _conditionItem = parameter.ConditionItem;
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            // The services are created before anything else, because every later step in this
            // method calls one of them.
            CreateServices();

            await base.Initialize();

            FormSubtitle = Subtitle;

            _parentAsset = await GetAssetParent();
            
            await InitFlags();

            // Counts the activities linked to this item; the result decides whether Confirm is
            // offered.
            var links = await _activitiesService.GetLinksForEntityCountAsync(_conditionItem.Id,EntityType.ConditionItem);

            // Confirm shows only for an unlinked item that can also be edited, using ShowEdit as
            // InitFlags left it; for example, two links hide Confirm even when ShowEdit is true.
            ShowConfirm = links == 0 && ShowEdit;
        }

        /// <summary>
        /// For example, a VisibleId of 42 gives "Condition Item ID 42".
        /// </summary>
        public string Subtitle => $"Condition Item ID {_conditionItem.VisibleId}";

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // When the flag is false, the services from Initialize or the last appearance are
            // still in use, so creating them again is skipped.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewDisappeared()
        {
            // The services are disposed whenever the view disappears; ViewAppearing creates them
            // again when the view comes back.
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _picklistsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _servicesDisposed = true;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // All six services are built for the same package id, so they work on one package.
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        /// <summary>
        /// The base submission runs first; only after it finishes is the user asked which activity
        /// to apply.
        /// </summary>
        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            // With no default activity for this item, the user goes straight to choosing an
            // activity.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_conditionItem.Id, EntityType.ConditionItem);

            if (defaultActivity != null)
            {
                // Looks up the activity type's picklist entry so the message can show its Value
                // rather than the raw type id.
                var activityTypePicklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);

                var message = new ConfirmationMessage()
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, 
                                            defaultActivity.VisibleId, 
                                            activityTypePicklist.Value, 
                                            defaultActivity.Date),
                    ConfirmationCallback = async (ok) => 
                    {
                        // Yes applies the default activity; No falls back to choosing an activity,
                        // so both answers continue the submission.
                        if (ok)
                        {
                            await OnOkClicked(defaultActivity);
                        }
                        else
                            await OpenSelectActivity(ActionType.FormSubmit);
                    }
                };

                // Raise returns at once; the rest of the submission happens only when the view
                // calls the callback.
                _confirmationInteraction.Raise(message);

            }
            else
                await OpenSelectActivity(ActionType.FormSubmit);
        }

        public override async Task CancelAsync()
        {
            // Keeps the in-memory item so it can be compared with the copy read back from the
            // service.
            var before = _conditionItem;
            // The field is replaced by the stored copy before the comparison, so it holds the
            // stored item whichever branch runs next.
            _conditionItem = await _conditionItemsService.GetConditionItemAsync(_conditionItem.Id);

            // When the two differ, the user is asked before the form is reset, because resetting
            // drops the edits.
            if(before != _conditionItem)
            {
                var message = new ConfirmationMessage()
                {
                    Message = Confirmations.LoseChanges,
                    NoText = "Cancel",
                    ConfirmationCallback = async (ok) =>
                    {
                        // A yes answer re-runs Initialize, which creates the services again and
                        // resets the subtitle, parent asset, flags and Confirm visibility from the
                        // stored item; any other answer leaves the form as it is.
                        if (ok)
                            await Initialize();
                    }
                };
                _confirmationInteraction.Raise(message);
            }
            else
            {
                // Nothing differs from the stored copy, so the form is reset without asking.
                await Initialize();
            }
        }
    }
}
