/*
 * Shows one existing condition set as a form. From that form the user can edit and save it,
 * confirm it against an activity, delete it, or open its contents. Prepare stores the navigation
 * parameter. Initialize then creates the services for the parameter's package, loads the parent
 * asset and sets which buttons show. InitializeFormInputs builds the inputs, whose setters write
 * edits straight into _conditionSet, along with the validation attributes that link related
 * inputs. PropertyChanged handlers keep those attributes current. Services are disposed when the
 * view disappears and recreated when it reappears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.FeatureGrades;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.NewConditionSet;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet {
  /// <summary>
  /// Details form for a condition set, driven by a ConditionSetDetailsNavParam that supplies the
  /// condition set and the package id used to create every service.
  /// </summary>
  public class ConditionSetDetailsViewModel : FormViewModel<ConditionSetDetailsNavParam> {

    public IMvxAsyncCommand ViewContentsCommand { get; private set; }
    public IMvxAsyncCommand ConfirmCommand { get; private set; }
    /// <summary>
    /// Delete and Edit are synchronous commands. Delete only raises a confirmation, and the
    /// deletion itself happens in the dialog callback.
    /// </summary>
    public IMvxCommand DeleteCommand { get; private set; }
    public IMvxCommand EditCommand { get; private set; }

    readonly IActivitiesServiceFactory _activitiesServiceFactory;
    readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
    readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
    readonly IPicklistsServiceFactory _picklistsServiceFactory;
    readonly IFeatureGradesServiceFactory _featureGradesServiceFactory;

    /// <summary>
    /// Service instances for the current package. CreateServices replaces them and ViewDisappeared
    /// disposes them, and _servicesDisposed records which of the two happened last.
    /// </summary>
    ActivitiesService _activitiesService;
    GeotechnicalAssetsService _assetsService;
    ConditionSetsService _conditionSetsService;
    PicklistsService _picklistsService;
    FeatureGradesService _featureGradesService;
    bool _servicesDisposed;

    /// <summary>
    /// Kept so that services recreated later, and every navigation, use the same package id.
    /// </summary>
    ConditionSetDetailsNavParam _parameter;

    /// <summary>
    /// Working copy of the condition set. The input setters write into it, SubmitAsync replaces it
    /// with the version carrying calculated grades, and CancelAsync replaces it with a fresh read
    /// from the service.
    /// </summary>
    ConditionSetExtended _conditionSet;

    /// <summary>
    /// Loaded in Initialize; InitFlags reads its InspectionStatus, so InitFlags must not run before
    /// this is set.
    /// </summary>
    GeotechnicalAssetExtended _parentAsset;

    /// <summary>
    /// Location class and index picklists, handed to the two ClassIndexOrderAttribute instances;
    /// they must be loaded before InitializeFormInputs builds those attributes.
    /// </summary>
    IEnumerable<Picklist> _classes;
    IEnumerable<Picklist> _indexes;

    /// <summary>
    /// The ten linked picklist inputs are held as fields because the PropertyChanged handlers read
    /// their current Value.
    /// </summary>
    FormPicklistViewModel _causalHazardPrimaryFormViewModel;
    FormPicklistViewModel _causalHazardSecondaryFormViewModel;
    FormPicklistViewModel _causalHazardTertiaryFormViewModel;
    FormPicklistViewModel _defectTriggerPrimaryFormViewModel;
    FormPicklistViewModel _defectTriggerSecondaryFormViewModel;
    FormPicklistViewModel _defectTriggerTertiaryFormViewModel;
    FormPicklistViewModel _initialClassFormViewModel;
    FormPicklistViewModel _subsequentClassFormViewModel;
    FormPicklistViewModel _initialLocationIndexFormViewModel;
    FormPicklistViewModel _subsequentLocationIndexFormViewModel;

    /// <summary>
    /// Validation attributes are held as fields so the handlers can overwrite their AttributeValue.
    /// Each one is built with the value of another input at that moment and would otherwise go
    /// stale once that input changes.
    /// </summary>
    DependentOnAttribute _causalHazardSecondaryDependentOnPrimaryFieldAttribute;
    DependentOnAttribute _causalHazardTertiaryDependentOnSecondaryFieldAttribute;
    DependentOnAttribute _defectTriggerSecondaryDependentOnPrimaryFieldAttribute;
    DependentOnAttribute _defectTriggerTertiaryDependentOnSecondaryFieldAttribute;
    DependentOnDifferentValueAttribute _causalHazardSecondaryDependentOnPrimaryFieldValueAttribute;
    DependentOnDifferentValueAttribute _causalHazardTertiaryDependentOnPrimaryFieldValueAttribute;
    DependentOnDifferentValueAttribute _causalHazardTertiaryDependentOnSecondaryFieldValueAttribute;
    DependentOnDifferentValueAttribute _defectTriggerSecondaryDependentOnPrimaryFieldValueAttribute;
    DependentOnDifferentValueAttribute _defectTriggerTertiaryDependentOnPrimaryFieldValueAttribute;
    DependentOnDifferentValueAttribute _defectTriggerTertiaryDependentOnSecondaryFieldValueAttribute;
    DependentOnAttribute _subsequentClassDependentOnInitialClassAttribute;
    DependentOnAttribute _initialIndexDependentOnSubsequentClassAttribute;
    DependentOnAttribute _subsequentIndexDependentOnInitialIndexAttribute;
    RequiredIfNotNullAttribute _subsequentClassRequiredIfInitialClassNotNullAttribute;
    RequiredIfNotNullAttribute _initialIndexRequiredIfSubsequentClassNotNullAttribute;
    RequiredIfNotNullAttribute _subsequentIndexRequiredIfInitialIndexNotNullAttribute;
    ClassIndexOrderAttribute _classOrderAttribute;
    ClassIndexOrderAttribute _indexOrderAttribute;

    /// <summary>
    /// The view subscribes to this to show dialogs. Each ConfirmationMessage carries the callback
    /// that receives the user's yes or no.
    /// </summary>
    readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
    public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

    /// <summary>
    /// ShowEdit, ShowConfirm and ShowDelete have private setters; only EditCommand, InitFlags,
    /// Initialize and the confirmation callbacks change them.
    /// </summary>
    bool _showEdit;
    public bool ShowEdit {
      get => _showEdit;
      private set => SetProperty(ref _showEdit, value);
    }

    bool _showConfirm;
    public bool ShowConfirm {
      get => _showConfirm;
      private set => SetProperty(ref _showConfirm, value);
    }

    bool _showDelete;
    public bool ShowDelete {
      get => _showDelete;
      private set => SetProperty(ref _showDelete, value);
    }

    /// <summary>
    /// Reads _conditionSet, so it throws if read before Prepare has stored a condition set.
    /// </summary>
    public string Subtitle => $"Condition Set {_conditionSet.VisibleId}";

    public ConditionSetDetailsViewModel(
      IMvxNavigationService navigationService,
      IActivitiesServiceFactory activitiesServiceFactory,
      IGeotechnicalAssetsServiceFactory assetsServiceFactory,
      IConditionSetsServiceFactory conditionSetsServiceFactory,
      IPicklistsServiceFactory picklistsServiceFactory,
      IFeatureGradesServiceFactory featureGradesServiceFactory
    ) : base(navigationService) {
      _activitiesServiceFactory = activitiesServiceFactory;
      _assetsServiceFactory = assetsServiceFactory;
      _conditionSetsServiceFactory = conditionSetsServiceFactory;
      _picklistsServiceFactory = picklistsServiceFactory;
      _featureGradesServiceFactory = featureGradesServiceFactory;

      // The commands wrap the private methods below; none of them take a parameter from the view.
      FormTitle = "Details";
      ViewContentsCommand = new MvxAsyncCommand(() => OpenContentsView());
      ConfirmCommand = new MvxAsyncCommand(() => Confirm());
      DeleteCommand = new MvxCommand(() => Delete());
      // Entering edit mode hides all three action buttons, and InitFlags is what shows them again
      // after a save.
      EditCommand = new MvxCommand(() => {
        IsEditing = true;
        ShowEdit = false;
        ShowConfirm = false;
        ShowDelete = false;
      });
    }

    /// <summary>
    /// Calls the parameterless base Prepare, then keeps both the condition set and the whole
    /// parameter for later service creation and navigation.
    /// </summary>
    public override void Prepare(ConditionSetDetailsNavParam parameter) {
      base.Prepare();

      _conditionSet = parameter.ConditionSet;
      _parameter = parameter;
    }

    /// <summary>
    /// Order matters: services first because every later step uses them, and picklists before the
    /// form inputs that need them. The parent asset comes before InitFlags, and the confirm flag is
    /// last because it depends on ShowEdit.
    /// </summary>
    public override async Task Initialize() {
      CreateServices();

      _classes = _picklistsService.GetPicklists(nameof(GeotechnicalPicklistGroup.ConditionSetLocationClass));
      _indexes = _picklistsService.GetPicklists(nameof(GeotechnicalPicklistGroup.ConditionSetLocationIndex));

      await base.Initialize();

      FormSubtitle = Subtitle;

      // GeotechnicalAsset is read with .Value, so a condition set without an asset id throws here.
      _parentAsset = await _assetsService.GetAssetAsync(_conditionSet.GeotechnicalAsset.Value);

      InitFlags();

      var linkedActivityCount = await _activitiesService.GetLinksForEntityCountAsync(_conditionSet.Id, EntityType.ConditionSet);
      // Confirm is offered only when nothing is linked yet and editing is allowed. For example, a
      // count of 0 with an in-progress asset gives true, and a count of 2 gives false.
      ShowConfirm = linkedActivityCount == 0 && ShowEdit;
    }


    /// <summary>
    /// Back on this page (Back, or the page above closed): Initialize does not run again, so
    /// the services that ViewDisappeared disposed are created again before a command uses them.
    /// </summary>
    public override void ViewAppearing() {
      if (_servicesDisposed) CreateServices();
      base.ViewAppearing();
    }

    /// <summary>
    /// All five services are disposed together and the flag is set, so ViewAppearing knows to
    /// recreate them.
    /// </summary>
    public override void ViewDisappeared() {
      _activitiesService.Dispose();
      _assetsService.Dispose();
      _conditionSetsService.Dispose();
      _picklistsService.Dispose();
      _featureGradesService.Dispose();
      _servicesDisposed = true;

      base.ViewDisappeared();
    }

    /// <summary>
    /// The services of the package passed in Prepare, which ViewDisappeared disposes.
    /// </summary>
    private void CreateServices() {
      _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
      _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
      _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
      _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
      _featureGradesService = _featureGradesServiceFactory.Create(_parameter.PackageId);
      _servicesDisposed = false;
    }

    /// <summary>
    /// After the base submit, the grades are recomputed from the class and index values before any
    /// save. The condition set is then saved either through the default activity dialog here or
    /// through the activity selection page.
    /// </summary>
    public override async Task SubmitAsync() {
      await base.SubmitAsync();

      _conditionSet = await SetCalculatedAttributes(_conditionSet);

      var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_conditionSet.Id, EntityType.ConditionSet);

      if (defaultActivity != null) {
        // Fetches the activity type's picklist entry only to show its Value in the message; Type
        // is read with .Value, so a default activity without a type throws.
        var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);

        var confirmationMessage = new ConfirmationMessage {
          Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
          ConfirmationCallback = async (ok) => {
            // On yes, the edited condition set is saved and the default activity linked. The
            // inputs are then rebuilt so the calculated grades are displayed, and InitFlags leaves
            // edit mode; Confirm is hidden because an activity is now linked.
            if (ok) {
              await _conditionSetsService.UpdateConditionSetAsync(_conditionSet);
              await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _conditionSet.Id, EntityType.ConditionSet, false);

              await InitializeFormInputs();
              InitFlags();
              ShowConfirm = false;
            }
            else {
              // On no, nothing is saved here; the edited _conditionSet goes to the activity
              // selection page in the navigation parameter.
              await OpenSelectActivity(ActionType.SaveAndExit);
            }
          }
        };

        _confirmationInteraction.Raise(confirmationMessage);
      }
      else {
        // With no default activity the user goes straight to activity selection in save-and-exit
        // mode.
        await OpenSelectActivity(ActionType.SaveAndExit);
      }
    }

    /// <summary>
    /// Reloads the stored condition set and compares it with the in-memory one using the type's !=
    /// operator. If they differ, the user is asked before the form is rebuilt; otherwise Initialize
    /// runs immediately.
    /// </summary>
    public override async Task CancelAsync() {
      var currentConditionSet = _conditionSet;
      _conditionSet = await _conditionSetsService.GetConditionSetAsync(_conditionSet.Id);

      // Recreate if data have been changed
      if (currentConditionSet != _conditionSet) {
        var confirmationMessage = new ConfirmationMessage {
          Message = Confirmations.LoseChanges,
          NoText = "Cancel",
          ConfirmationCallback = async (ok) => {
            if (ok) {
              // Initialize creates new services, reloads the parent asset and resets the flags,
              // which takes the form out of edit mode.
              await Initialize();
            }
          }
        };

        _confirmationInteraction.Raise(confirmationMessage);
      }
      else {
        await Initialize();
      }
    }

    /// <summary>
    /// Builds every input from _conditionSet. Each dependency attribute is created just before the
    /// input it validates, from the other input's name and current value. Secondary fields depend
    /// on primary and must differ from it, and tertiary fields depend on secondary and must differ
    /// from both. Subsequent class links to initial class, initial index to subsequent class, and
    /// subsequent index to initial index.
    /// </summary>
    public override Task InitializeFormInputs() {
      _causalHazardPrimaryFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.CausalHazards),
        _picklistsService,
        "Causal hazard (primary)",
        false,
        v => _conditionSet.CausalHazardPrimary = v
      ) { Value = _conditionSet.CausalHazardPrimary };

      // These attributes snapshot the primary value now; CausalHazardAttribute_PropertyChanged
      // refreshes them when any of the three values changes.
      _causalHazardSecondaryDependentOnPrimaryFieldAttribute = new DependentOnAttribute(_causalHazardPrimaryFormViewModel.AttributeName, _causalHazardPrimaryFormViewModel.Value);
      _causalHazardSecondaryDependentOnPrimaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Causal hazard (secondary)", _causalHazardPrimaryFormViewModel.AttributeName, _causalHazardPrimaryFormViewModel.Value);

      _causalHazardSecondaryFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.CausalHazards),
        _picklistsService,
        "Causal hazard (secondary)",
        false,
        v => _conditionSet.CausalHazardSecondary = v,
        new List<ValidationAttribute>() { _causalHazardSecondaryDependentOnPrimaryFieldAttribute, _causalHazardSecondaryDependentOnPrimaryFieldValueAttribute }
      ) { Value = _conditionSet.CausalHazardSecondary };

      _causalHazardTertiaryDependentOnSecondaryFieldAttribute = new DependentOnAttribute(_causalHazardSecondaryFormViewModel.AttributeName, _causalHazardSecondaryFormViewModel.Value);
      _causalHazardTertiaryDependentOnPrimaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Causal hazard (tertiary)", _causalHazardPrimaryFormViewModel.AttributeName, _causalHazardPrimaryFormViewModel.Value);
      _causalHazardTertiaryDependentOnSecondaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Causal hazard (tertiary)", _causalHazardSecondaryFormViewModel.AttributeName, _causalHazardSecondaryFormViewModel.Value);

      _causalHazardTertiaryFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.CausalHazards),
        _picklistsService,
        "Causal hazard (tertiary)",
        false,
        v => _conditionSet.CausalHazardTertiary = v,
        new List<ValidationAttribute>() { _causalHazardTertiaryDependentOnSecondaryFieldAttribute, _causalHazardTertiaryDependentOnPrimaryFieldValueAttribute, _causalHazardTertiaryDependentOnSecondaryFieldValueAttribute }
      ) { Value = _conditionSet.CausalHazardTertiary };


      _defectTriggerPrimaryFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.DefectTriggers),
        _picklistsService,
        "Defect trigger (primary)",
        false,
        v => _conditionSet.DefectTriggerPrimary = v
      ) { Value = _conditionSet.DefectTriggerPrimary };

      _defectTriggerSecondaryDependentOnPrimaryFieldAttribute = new DependentOnAttribute(_defectTriggerPrimaryFormViewModel.AttributeName, _defectTriggerPrimaryFormViewModel.Value);
      _defectTriggerSecondaryDependentOnPrimaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Defect trigger (secondary)", _defectTriggerPrimaryFormViewModel.AttributeName, _defectTriggerPrimaryFormViewModel.Value);

      _defectTriggerSecondaryFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.DefectTriggers),
        _picklistsService,
        "Defect trigger (secondary)",
        false,
        v => _conditionSet.DefectTriggerSecondary = v,
        new List<ValidationAttribute>() { _defectTriggerSecondaryDependentOnPrimaryFieldAttribute, _defectTriggerSecondaryDependentOnPrimaryFieldValueAttribute }
      ) { Value = _conditionSet.DefectTriggerSecondary };

      _defectTriggerTertiaryDependentOnSecondaryFieldAttribute = new DependentOnAttribute(_defectTriggerSecondaryFormViewModel.AttributeName, _defectTriggerSecondaryFormViewModel.Value);
      _defectTriggerTertiaryDependentOnPrimaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Defect trigger (tertiary)", _defectTriggerPrimaryFormViewModel.AttributeName, _defectTriggerPrimaryFormViewModel.Value);
      _defectTriggerTertiaryDependentOnSecondaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Defect trigger (tertiary)", _defectTriggerSecondaryFormViewModel.AttributeName, _defectTriggerSecondaryFormViewModel.Value);

      _defectTriggerTertiaryFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.DefectTriggers),
        _picklistsService,
        "Defect trigger (tertiary)",
        false,
        v => _conditionSet.DefectTriggerTertiary = v,
        new List<ValidationAttribute>() { _defectTriggerTertiaryDependentOnSecondaryFieldAttribute, _defectTriggerTertiaryDependentOnPrimaryFieldValueAttribute, _defectTriggerTertiaryDependentOnSecondaryFieldValueAttribute }
      ) { Value = _conditionSet.DefectTriggerTertiary };

      _initialClassFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.ConditionSetLocationClass),
        _picklistsService,
        "Initial feature class",
        false,
        v => _conditionSet.InitialClass = v
      ) { Value = _conditionSet.InitialClass };

      // The subsequent class is checked against the initial class three ways. The last check, an
      // order check, compares against the loaded _classes list.
      _subsequentClassRequiredIfInitialClassNotNullAttribute = new RequiredIfNotNullAttribute(_initialClassFormViewModel.AttributeName, _initialClassFormViewModel.Value);
      _subsequentClassDependentOnInitialClassAttribute = new DependentOnAttribute(_initialClassFormViewModel.AttributeName, _initialClassFormViewModel.Value);
      _classOrderAttribute = new ClassIndexOrderAttribute(_initialClassFormViewModel.AttributeName, _initialClassFormViewModel.Value, _classes);

      _subsequentClassFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.ConditionSetLocationClass),
        _picklistsService,
        "Subsequent feature class",
        false,
        v => _conditionSet.SubsequentClass = v,
        new List<ValidationAttribute>() { _subsequentClassRequiredIfInitialClassNotNullAttribute, _subsequentClassDependentOnInitialClassAttribute, _classOrderAttribute }
      ) { Value = _conditionSet.SubsequentClass };

      _initialIndexRequiredIfSubsequentClassNotNullAttribute = new RequiredIfNotNullAttribute(_subsequentClassFormViewModel.AttributeName, _subsequentClassFormViewModel.Value);
      _initialIndexDependentOnSubsequentClassAttribute = new DependentOnAttribute(_subsequentClassFormViewModel.AttributeName, _subsequentClassFormViewModel.Value);

      _initialLocationIndexFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.ConditionSetLocationIndex),
        _picklistsService,
        "Initial feature location index",
        false,
        v => _conditionSet.InitialLocationIndex = v,
        new List<ValidationAttribute>() { _initialIndexRequiredIfSubsequentClassNotNullAttribute, _initialIndexDependentOnSubsequentClassAttribute }
      ) { Value = _conditionSet.InitialLocationIndex };

      _subsequentIndexRequiredIfInitialIndexNotNullAttribute = new RequiredIfNotNullAttribute(_initialLocationIndexFormViewModel.AttributeName, _initialLocationIndexFormViewModel.Value);
      _subsequentIndexDependentOnInitialIndexAttribute = new DependentOnAttribute(_initialLocationIndexFormViewModel.AttributeName, _initialLocationIndexFormViewModel.Value);
      // The index order check mirrors the class one, using the initial index and the loaded
      // _indexes list.
      _indexOrderAttribute = new ClassIndexOrderAttribute(_initialLocationIndexFormViewModel.AttributeName, _initialLocationIndexFormViewModel.Value, _indexes);

      _subsequentLocationIndexFormViewModel = new FormPicklistViewModel(
        nameof(GeotechnicalPicklistGroup.ConditionSetLocationIndex),
        _picklistsService,
        "Subsequent feature location index",
        false,
        v => { _conditionSet.SubsequentLocationIndex = v; },
        new List<ValidationAttribute>() { _subsequentIndexRequiredIfInitialIndexNotNullAttribute, _subsequentIndexDependentOnInitialIndexAttribute, _indexOrderAttribute }
      ) { Value = _conditionSet.SubsequentLocationIndex };

      // Inputs built without a setter callback, such as ID, Status, the grades, RIS grade and
      // legacy fields, are given no way here to write edits back into _conditionSet. The grades
      // and RIS grade are filled in by SetCalculatedAttributes on submit instead.
      FormInputs = new List<IFormInputViewModel>
      {
        new FormNumberViewModel<int>("ID", true) { Value = _conditionSet.VisibleId, FractionDigits = 0 },
        new FormPicklistViewModel(
          nameof(GeotechnicalPicklistGroup.ConditionSetLocationStatus),
          _picklistsService,
          "Status",
          false)
        {
          Value = _conditionSet.Status
        },
        new FormInputViewModel<string>("Description", false, v => _conditionSet.Description = v, new List<ValidationAttribute>() { new StringLengthAttribute(2000) }) { Value = _conditionSet.Description },
        new FormPicklistViewModel(
          nameof(GeotechnicalPicklistGroup.ReviewRequiresValues),
          _picklistsService,
          "Review required",
          false,
          v => _conditionSet.ReviewRequired = v
        ) { Value = _conditionSet.ReviewRequired },
        _causalHazardPrimaryFormViewModel,
        _causalHazardSecondaryFormViewModel,
        _causalHazardTertiaryFormViewModel,
        _defectTriggerPrimaryFormViewModel,
        _defectTriggerSecondaryFormViewModel,
        _defectTriggerTertiaryFormViewModel,
        _initialClassFormViewModel,
        _subsequentClassFormViewModel,
        _initialLocationIndexFormViewModel,
        _subsequentLocationIndexFormViewModel,
        new FormNumberViewModel<int?>("Initial feature grade", false, null, null) { Value = _conditionSet.InitialFeatureGrade, FractionDigits = 5 },
        new FormNumberViewModel<int?>("Subsequent feature grade", false, null, null) { Value = _conditionSet.SubsequentFeatureGrade, FractionDigits = 5  },
        new FormNumberViewModel<int?>("CS641 feature grade", false, null, null) { Value = _conditionSet.CS641FeatureGrade, FractionDigits = 5  },
        new FormNumberViewModel<int?>("Forecast feature grade", false, null, null) { Value = _conditionSet.ForecastFeatureGrade, FractionDigits = 5  },
        new FormPicklistViewModel(
          nameof(GeotechnicalPicklistGroup.RISConditionGrades),
          _picklistsService,
          "RIS condition grade",
          false
        ) { Value = _conditionSet.RIS2FeatureGrade },
        new FormInputViewModel<string>("HD41/03 Class now (legacy)", false) { Value = _conditionSet.LegacyClassNow },
        new FormInputViewModel<string>("HD41/03 Class 5 years (legacy)", false) { Value = _conditionSet.LegacyClassFive }
      };

      // The three legacy observation inputs appear only when a legacy observation id exists; the
      // number and reference are shown even if they are null.
      if (_conditionSet.LegacyObservationId != null) {
        FormInputs.Add(new FormNumberViewModel<int?>("Observation ID (legacy)", false, null, null) { Value = _conditionSet.LegacyObservationId });
        FormInputs.Add(new FormNumberViewModel<int?>("Observation number (legacy)", false, null, null) { Value = _conditionSet.LegacyObservationNumber });
        FormInputs.Add(new FormInputViewModel<string>("Observation reference (legacy)", false) { Value = _conditionSet.LegacyObservationReference });
      }

      // Handlers are attached to the newly built inputs each time this runs. Because
      // nameof(x.Value) is just "Value", each handler reacts to a Value change on any input it is
      // attached to, not only the primary one.
      _causalHazardPrimaryFormViewModel.PropertyChanged += CausalHazardAttribute_PropertyChanged;
      _causalHazardSecondaryFormViewModel.PropertyChanged += CausalHazardAttribute_PropertyChanged;
      _causalHazardTertiaryFormViewModel.PropertyChanged += CausalHazardAttribute_PropertyChanged;
      _defectTriggerPrimaryFormViewModel.PropertyChanged += DefectTriggerAttribute_PropertyChanged;
      _defectTriggerSecondaryFormViewModel.PropertyChanged += DefectTriggerAttribute_PropertyChanged;
      _defectTriggerTertiaryFormViewModel.PropertyChanged += DefectTriggerAttribute_PropertyChanged;
      _initialClassFormViewModel.PropertyChanged += ClassIndexAttribute_PropertyChanged;
      _subsequentClassFormViewModel.PropertyChanged += ClassIndexAttribute_PropertyChanged;
      _initialLocationIndexFormViewModel.PropertyChanged += ClassIndexAttribute_PropertyChanged;
      _subsequentLocationIndexFormViewModel.PropertyChanged += ClassIndexAttribute_PropertyChanged;

      return Task.CompletedTask;
    }

    /// <summary>
    /// Opens the contents page for this condition set in the same package.
    /// </summary>
    public async Task OpenContentsView() {
      await _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam {
        PackageId = _parameter.PackageId,
        ConditionSetId = _conditionSet.Id
      });
    }

    /// <summary>
    /// Leaves edit mode and recomputes the buttons. With an in-progress asset and a local condition
    /// set, Edit and Delete both show; if it is not local, only Edit shows; with any other status,
    /// neither shows.
    /// </summary>
    void InitFlags() {
      IsEditing = false;
      ShowEdit = _parentAsset.InspectionStatus == InspectionStatus.InProgress;
      ShowDelete = _conditionSet.IsLocal && _parentAsset.InspectionStatus == InspectionStatus.InProgress;
    }

    /// <summary>
    /// Same flow as the end of SubmitAsync, but nothing is saved; on yes the default activity is
    /// linked with true as the last argument, and Confirm is hidden.
    /// </summary>
    async Task Confirm() {
      var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_conditionSet.Id, EntityType.ConditionSet);

      if (defaultActivity != null) {
        var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);

        var confirmationMessage = new ConfirmationMessage {
          Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
          ConfirmationCallback = async (ok) => {
            if (ok) {
              await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _conditionSet.Id, EntityType.ConditionSet, true);
              ShowConfirm = false;
            }
            else {
              await OpenSelectActivity(ActionType.Confirm);
            }
          }
        };

        _confirmationInteraction.Raise(confirmationMessage);
      }
      else {
        await OpenSelectActivity(ActionType.Confirm);
      }
    }

    /// <summary>
    /// Whichever causal hazard input changed, all five attributes are refreshed from the current
    /// values. Only the secondary and tertiary inputs that hold a value are revalidated, and empty
    /// ones are left unvalidated.
    /// </summary>
    void CausalHazardAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      if (e.PropertyName == nameof(_causalHazardPrimaryFormViewModel.Value)) {
        _causalHazardSecondaryDependentOnPrimaryFieldAttribute.AttributeValue = _causalHazardPrimaryFormViewModel.Value;
        _causalHazardSecondaryDependentOnPrimaryFieldValueAttribute.AttributeValue = _causalHazardPrimaryFormViewModel.Value;

        _causalHazardTertiaryDependentOnSecondaryFieldAttribute.AttributeValue = _causalHazardSecondaryFormViewModel.Value;
        _causalHazardTertiaryDependentOnPrimaryFieldValueAttribute.AttributeValue = _causalHazardPrimaryFormViewModel.Value;
        _causalHazardTertiaryDependentOnSecondaryFieldValueAttribute.AttributeValue = _causalHazardSecondaryFormViewModel.Value;

        if (_causalHazardSecondaryFormViewModel.Value != null)
          _causalHazardSecondaryFormViewModel.Validate();

        if (_causalHazardTertiaryFormViewModel.Value != null)
          _causalHazardTertiaryFormViewModel.Validate();
      }
    }

    /// <summary>
    /// Same pattern as the causal hazard handler, applied to the three defect trigger inputs and
    /// their attributes.
    /// </summary>
    void DefectTriggerAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      if (e.PropertyName == nameof(_defectTriggerPrimaryFormViewModel.Value)) {
        _defectTriggerSecondaryDependentOnPrimaryFieldAttribute.AttributeValue = _defectTriggerPrimaryFormViewModel.Value;
        _defectTriggerSecondaryDependentOnPrimaryFieldValueAttribute.AttributeValue = _defectTriggerPrimaryFormViewModel.Value;

        _defectTriggerTertiaryDependentOnSecondaryFieldAttribute.AttributeValue = _defectTriggerSecondaryFormViewModel.Value;
        _defectTriggerTertiaryDependentOnPrimaryFieldValueAttribute.AttributeValue = _defectTriggerPrimaryFormViewModel.Value;
        _defectTriggerTertiaryDependentOnSecondaryFieldValueAttribute.AttributeValue = _defectTriggerSecondaryFormViewModel.Value;

        if (_defectTriggerSecondaryFormViewModel.Value != null)
          _defectTriggerSecondaryFormViewModel.Validate();

        if (_defectTriggerTertiaryFormViewModel.Value != null)
          _defectTriggerTertiaryFormViewModel.Validate();
      }
    }

    /// <summary>
    /// Refreshes all eight class and index attributes from the current values, then revalidates
    /// each filled input along with the one that depends on it. An input can be validated twice;
    /// for example, with both classes set, the subsequent class is validated by the first and
    /// second blocks.
    /// </summary>
    void ClassIndexAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      if (e.PropertyName == nameof(_initialClassFormViewModel.Value)) {
        _classOrderAttribute.AttributeValue = _initialClassFormViewModel.Value;
        _indexOrderAttribute.AttributeValue = _initialLocationIndexFormViewModel.Value;

        _subsequentClassDependentOnInitialClassAttribute.AttributeValue = _initialClassFormViewModel.Value;
        _initialIndexDependentOnSubsequentClassAttribute.AttributeValue = _subsequentClassFormViewModel.Value;
        _subsequentIndexDependentOnInitialIndexAttribute.AttributeValue = _initialLocationIndexFormViewModel.Value;

        _subsequentClassRequiredIfInitialClassNotNullAttribute.AttributeValue = _initialClassFormViewModel.Value;
        _initialIndexRequiredIfSubsequentClassNotNullAttribute.AttributeValue = _subsequentClassFormViewModel.Value;
        _subsequentIndexRequiredIfInitialIndexNotNullAttribute.AttributeValue = _initialLocationIndexFormViewModel.Value;

        if (_initialClassFormViewModel.Value != null) {
          _initialClassFormViewModel.Validate();
          _subsequentClassFormViewModel.Validate();
        }

        if (_subsequentClassFormViewModel.Value != null) {
          _subsequentClassFormViewModel.Validate();
          _initialLocationIndexFormViewModel.Validate();
        }

        if (_initialLocationIndexFormViewModel.Value != null) {
          _initialLocationIndexFormViewModel.Validate();
          _subsequentLocationIndexFormViewModel.Validate();
        }

        if (_subsequentLocationIndexFormViewModel.Value != null) {
          _subsequentLocationIndexFormViewModel.Validate();
        }
      }
    }

    /// <summary>
    /// Grades are calculated only when all four class and index values are set, otherwise all five
    /// grade fields are cleared. The same object is changed in place and returned.
    /// </summary>
    async Task<ConditionSetExtended> SetCalculatedAttributes(ConditionSetExtended conditionSet) {
      if (conditionSet.InitialClass != null && conditionSet.InitialLocationIndex != null && conditionSet.SubsequentClass != null && conditionSet.SubsequentLocationIndex != null) {
        // Two lookups are made: the initial grade comes from the initial class and index pair, and
        // the subsequent and forecast grades come from the subsequent pair.
        var initialFeatureGrade = await _featureGradesService.GetFeatureGrade(conditionSet.InitialClass.Value, conditionSet.InitialLocationIndex.Value);
        var subsequentFeatureGrade = await _featureGradesService.GetFeatureGrade(conditionSet.SubsequentClass.Value, conditionSet.SubsequentLocationIndex.Value);

        conditionSet.InitialFeatureGrade = initialFeatureGrade.InitialFeatureGrade;
        conditionSet.SubsequentFeatureGrade = subsequentFeatureGrade.SubsequentFeatureGrade;
        // CS641 takes the larger grade only when both grades are present. For example, initial 4
        // and subsequent 2 give 4, initial 1 and subsequent 3 give 3, and a null initial gives the
        // subsequent value.
        conditionSet.CS641FeatureGrade = conditionSet.InitialFeatureGrade > conditionSet.SubsequentFeatureGrade && conditionSet.InitialFeatureGrade != null && conditionSet.SubsequentFeatureGrade != null ? conditionSet.InitialFeatureGrade : conditionSet.SubsequentFeatureGrade;
        conditionSet.ForecastFeatureGrade = subsequentFeatureGrade.ForecastFeatureGrade;
        // The lookup returns a RIS2FeatureGrade, which is resolved through the picklists service,
        // and that picklist's Id is what gets stored.
        var picklist = await _picklistsService.GetPicklistAsync(initialFeatureGrade.RIS2FeatureGrade);
        conditionSet.RIS2FeatureGrade = picklist.Id;
      }
      else {
        conditionSet.InitialFeatureGrade = null;
        conditionSet.SubsequentFeatureGrade = null;
        conditionSet.CS641FeatureGrade = null;
        conditionSet.ForecastFeatureGrade = null;
        conditionSet.RIS2FeatureGrade = null;
      }

      return conditionSet;
    }

    /// <summary>
    /// After a confirmed delete, the user returns to the parent asset's contents. The asset id is
    /// read from the in-memory condition set, which stays available after the delete call.
    /// </summary>
    void Delete() {
      var confirmationMessage = new ConfirmationMessage {
        Message = Confirmations.ConfirmDelete,
        NoText = "Cancel",
        ConfirmationCallback = async (ok) => {
          if (ok) {
            await _conditionSetsService.DeleteConditionSetAsync(_conditionSet);

            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam {
              PackageId = _parameter.PackageId,
              GeotechnicalAssetId = _conditionSet.GeotechnicalAsset.Value
            });
          }
        }
      };

      _confirmationInteraction.Raise(confirmationMessage);
    }

    /// <summary>
    /// Passes the in-memory condition set, including any unsaved edits, and the action type, so the
    /// selection page knows whether to save or to confirm.
    /// </summary>
    async Task OpenSelectActivity(ActionType actionType) {
      await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam {
        PackageId = _parameter.PackageId,
        ConditionSet = _conditionSet,
        EntityType = EntityType.ConditionSet,
        ActionType = actionType
      });
    }
  }
}
