/*
 * Gathers the details of a new condition set through a form: a description, a review flag, three
 * ranked causal hazards, three ranked defect triggers, and a chain of initial and subsequent
 * feature class and location index. Prepare stores the navigation parameter. Initialize then
 * creates services scoped to that parameter's package and loads the class and index picklists that
 * the order validators need. Each input writes its value into the shared _conditionSet through a
 * setter lambda. Its cross-field validators hold copies of sibling values, and PropertyChanged
 * handlers refresh those copies. On submit, calculated values are added; then either the chosen
 * items are moved onto the set, its geometry is built and an activity is linked, or the unsaved
 * set is passed on to an item-picking step.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.ConditionSets.NewConditionSet;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.Constants;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.FeatureGrades;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Maps;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.FeatureGrades;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Network.Locations;

namespace Cydaria.Cobalt.App.ViewModels.ConditionSets.NewConditionSet
{
    /// <summary>
    /// Builds on FormViewModel, whose FormTitle, IsEditing, IsFormStep, FormInputs and submit,
    /// cancel and view lifecycle members this class sets or overrides rather than declares.
    /// </summary>
    public class NewConditionSetDetailsFormViewModel : FormViewModel<NewConditionSetDetailsNavParam>
    {
        /// <summary>
        /// Factories are kept for the whole life of the view model so that package-scoped services
        /// can be created again each time the view appears, after ViewDisappeared has disposed the
        /// previous ones.
        /// </summary>
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
        private readonly IFeatureGradesServiceFactory _featureGradesServiceFactory;
        /// <summary>
        /// These two services are used as injected, are not created per package, and are not
        /// disposed in ViewDisappeared.
        /// </summary>
        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;
        /// <summary>
        /// Package-scoped service instances. They are null until Initialize runs, are replaced in
        /// ViewAppeared and are disposed in ViewDisappeared, so any use must fall between an
        /// appearance and the next disappearance.
        /// </summary>
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private ConditionItemsService _conditionItemsService;
        private ConditionSetsService _conditionSetsService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private GeometryRecalculationsService _geometryRecalculationsService;
        private FeatureGradesService _featureGradesService;
        /// <summary>
        /// Set in Prepare and read by nearly every other method. It supplies the package id, the
        /// parent asset id and the chosen condition items, and on the path without items it carries
        /// the unsaved set forward.
        /// </summary>
        private NewConditionSetDetailsNavParam _parameter;
        /// <summary>
        /// The set under construction. Every input's setter lambda writes into it, and
        /// SetCalculatedAttributes and CalculateSetGeometry add the derived values. It is created
        /// in the constructor so that the setters have a target before any input exists.
        /// </summary>
        private ConditionSetExtended _conditionSet;
        /// <summary>
        /// Full class and index picklists loaded in Initialize. They are handed to the two
        /// ClassIndexOrderAttribute instances, which compare the initial and subsequent choices
        /// against them.
        /// </summary>
        private IEnumerable<Picklist> _classes;
        private IEnumerable<Picklist> _indexes;
        /// <summary>
        /// Only the inputs that validators or change handlers must reach are kept as fields; the
        /// description and review-required inputs are built inline in the FormInputs list, because
        /// nothing else refers to them.
        /// </summary>
        private FormPicklistViewModel _causalHazardPrimaryFormViewModel;
        private FormPicklistViewModel _causalHazardSecondaryFormViewModel;
        private FormPicklistViewModel _causalHazardTertiaryFormViewModel;
        private FormPicklistViewModel _defectTriggerPrimaryFormViewModel;
        private FormPicklistViewModel _defectTriggerSecondaryFormViewModel;
        private FormPicklistViewModel _defectTriggerTertiaryFormViewModel;
        private FormPicklistViewModel _initialClassFormViewModel;
        private FormPicklistViewModel _subsequentClassFormViewModel;
        private FormPicklistViewModel _initialLocationIndexFormViewModel;
        private FormPicklistViewModel _subsequentLocationIndexFormViewModel;
        /// <summary>
        /// Validators are kept as fields so the change handlers can overwrite their AttributeValue.
        /// Each one is built with a sibling field's AttributeName and a snapshot of that sibling's
        /// Value.
        /// </summary>
        private DependentOnAttribute _causalHazardSecondaryDependentOnPrimaryFieldAttribute;
        private DependentOnAttribute _causalHazardTertiaryDependentOnSecondaryFieldAttribute;
        private DependentOnAttribute _defectTriggerSecondaryDependentOnPrimaryFieldAttribute;
        private DependentOnAttribute _defectTriggerTertiaryDependentOnSecondaryFieldAttribute;
        /// <summary>
        /// Six value comparisons in all: secondary against primary, tertiary against primary and
        /// tertiary against secondary, once for causal hazards and once for defect triggers.
        /// </summary>
        private DependentOnDifferentValueAttribute _causalHazardSecondaryDependentOnPrimaryFieldValueAttribute;
        private DependentOnDifferentValueAttribute _causalHazardTertiaryDependentOnPrimaryFieldValueAttribute;
        private DependentOnDifferentValueAttribute _causalHazardTertiaryDependentOnSecondaryFieldValueAttribute;
        private DependentOnDifferentValueAttribute _defectTriggerSecondaryDependentOnPrimaryFieldValueAttribute;
        private DependentOnDifferentValueAttribute _defectTriggerTertiaryDependentOnPrimaryFieldValueAttribute;
        private DependentOnDifferentValueAttribute _defectTriggerTertiaryDependentOnSecondaryFieldValueAttribute;
        /// <summary>
        /// Validators for the class and index chain. Each points at the field just before it in the
        /// chain: subsequent class at initial class, initial index at subsequent class, and
        /// subsequent index at initial index.
        /// </summary>
        private DependentOnAttribute _subsequentClassDependentOnInitialClassAttribute;
        private DependentOnAttribute _initialIndexDependentOnSubsequentClassAttribute;
        private DependentOnAttribute _subsequentIndexDependentOnInitialIndexAttribute;
        private RequiredIfNotNullAttribute _subsequentClassRequiredIfInitialClassNotNullAttribute;
        private RequiredIfNotNullAttribute _initialIndexRequiredIfSubsequentClassNotNullAttribute;
        private RequiredIfNotNullAttribute _subsequentIndexRequiredIfInitialIndexNotNullAttribute;
        /// <summary>
        /// Two order checks: _classOrderAttribute compares against _classes and
        /// _indexOrderAttribute compares against _indexes, each keyed on the initial field of its
        /// pair.
        /// </summary>
        private ClassIndexOrderAttribute _classOrderAttribute;
        private ClassIndexOrderAttribute _indexOrderAttribute;
        /// <summary>
        /// Raised in SubmitAsync to ask the view to confirm the default activity. The view answers
        /// through the message's ConfirmationCallback, not through a return value.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        /// <summary>
        /// Only stores dependencies and sets the title, edit mode and an empty set. No service is
        /// created here, because the package id is not known until Prepare supplies the parameter.
        /// </summary>
        public NewConditionSetDetailsFormViewModel(
            IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,
            IFeatureGradesServiceFactory featureGradesServiceFactory,
            IGeometriesService geometriesService,
            IConversionsService conversionsService)
            : base(navigationService)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _featureGradesServiceFactory = featureGradesServiceFactory;
            _geometriesService = geometriesService;
            _conversionsService = conversionsService;
            FormTitle = "Create new condition set";
            IsEditing = true;
            _conditionSet = new ConditionSetExtended();
        }

        /// <summary>
        /// Must run before Initialize, ViewAppeared and SubmitAsync, all of which read _parameter;
        /// its ConditionItems must be non-null, since Count() is called on it.
        /// </summary>
        public override void Prepare(NewConditionSetDetailsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
            // With no condition items passed in, this form is one step of a longer flow and items
            // are picked afterwards.
            IsFormStep = parameter.ConditionItems.Count() == 0;
        }

        /// <summary>
        /// Services are scoped to the package; the class and index picklists are loaded before base
        /// initialization, which the order validators built in InitializeFormInputs rely on.
        /// </summary>
        public override async Task Initialize()
        {
            // Every service is created with the same PackageId, so all lookups and writes made by
            // this view model stay within one package.
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _featureGradesService = _featureGradesServiceFactory.Create(_parameter.PackageId);

            // Loaded with the synchronous GetPicklists before any input exists, because the order
            // validators take these lists as constructor arguments when InitializeFormInputs
            // builds them.
            _classes = _picklistsService.GetPicklists(GeotechnicalPicklistGroup.ConditionSetLocationClass.ToString());
            _indexes = _picklistsService.GetPicklists(GeotechnicalPicklistGroup.ConditionSetLocationIndex.ToString());

            // Called last, so that the services and picklists above already exist when the base
            // initialization runs.
            await base.Initialize();
        }

        /// <summary>
        /// Builds the inputs and their cross-field validators. Each dependent attribute captures a
        /// sibling field's name and current value, so a field must be created before the attributes
        /// that point at it.
        /// </summary>
        public override Task InitializeFormInputs()
        {
            // Each picklist input is built from a picklist group, the service that loads it, a
            // label, a flag passed as false for every input in this method, and a setter that
            // copies the chosen value into _conditionSet.
            _causalHazardPrimaryFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.CausalHazards.ToString(), _picklistsService, "Causal hazard (primary)", false, value => _conditionSet.CausalHazardPrimary = value);
            // The primary value captured here is only a snapshot taken while the form is empty;
            // CausalHazardAttribute_PropertyChanged overwrites it each time any causal-hazard
            // Value changes.
            _causalHazardSecondaryDependentOnPrimaryFieldAttribute = new DependentOnAttribute(_causalHazardPrimaryFormViewModel.AttributeName, _causalHazardPrimaryFormViewModel.Value);
            // Secondary must differ from primary, and tertiary must differ from both primary and
            // secondary.
            _causalHazardSecondaryDependentOnPrimaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Causal hazard (secondary)", _causalHazardPrimaryFormViewModel.AttributeName, _causalHazardPrimaryFormViewModel.Value);
            // Secondary carries two validators, and both read the primary field: one tied to its
            // presence and one comparing the two values.
            _causalHazardSecondaryFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.CausalHazards.ToString(), _picklistsService, "Causal hazard (secondary)", false, value => _conditionSet.CausalHazardSecondary = value, new List<ValidationAttribute> { _causalHazardSecondaryDependentOnPrimaryFieldAttribute, _causalHazardSecondaryDependentOnPrimaryFieldValueAttribute });
            // Tertiary's DependentOn link is to secondary only; its tie to primary comes through
            // the value comparison built next.
            _causalHazardTertiaryDependentOnSecondaryFieldAttribute = new DependentOnAttribute(_causalHazardSecondaryFormViewModel.AttributeName, _causalHazardSecondaryFormViewModel.Value);
            _causalHazardTertiaryDependentOnPrimaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Causal hazard (tertiary)", _causalHazardPrimaryFormViewModel.AttributeName, _causalHazardPrimaryFormViewModel.Value);
            _causalHazardTertiaryDependentOnSecondaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Causal hazard (tertiary)", _causalHazardSecondaryFormViewModel.AttributeName, _causalHazardSecondaryFormViewModel.Value);
            // Tertiary carries three validators: one DependentOn check on secondary and two value
            // comparisons, one against primary and one against secondary.
            _causalHazardTertiaryFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.CausalHazards.ToString(), _picklistsService, "Causal hazard (tertiary)", false, value => _conditionSet.CausalHazardTertiary = value, new List<ValidationAttribute> { _causalHazardTertiaryDependentOnSecondaryFieldAttribute, _causalHazardTertiaryDependentOnPrimaryFieldValueAttribute, _causalHazardTertiaryDependentOnSecondaryFieldValueAttribute });

            // Defect triggers repeat the causal-hazard layout exactly, with their own picklist
            // group, setters, fields and change handler.
            _defectTriggerPrimaryFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.DefectTriggers.ToString(), _picklistsService, "Defect trigger (primary)", false, value => _conditionSet.DefectTriggerPrimary = value);
            _defectTriggerSecondaryDependentOnPrimaryFieldAttribute = new DependentOnAttribute(_defectTriggerPrimaryFormViewModel.AttributeName, _defectTriggerPrimaryFormViewModel.Value);
            _defectTriggerSecondaryDependentOnPrimaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Defect trigger (secondary)", _defectTriggerPrimaryFormViewModel.AttributeName, _defectTriggerPrimaryFormViewModel.Value);
            _defectTriggerSecondaryFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.DefectTriggers.ToString(), _picklistsService, "Defect trigger (secondary)", false, value => _conditionSet.DefectTriggerSecondary = value, new List<ValidationAttribute> { _defectTriggerSecondaryDependentOnPrimaryFieldAttribute, _defectTriggerSecondaryDependentOnPrimaryFieldValueAttribute });
            _defectTriggerTertiaryDependentOnSecondaryFieldAttribute = new DependentOnAttribute(_defectTriggerSecondaryFormViewModel.AttributeName, _defectTriggerSecondaryFormViewModel.Value);
            _defectTriggerTertiaryDependentOnPrimaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Defect trigger (tertiary)", _defectTriggerPrimaryFormViewModel.AttributeName, _defectTriggerPrimaryFormViewModel.Value);
            _defectTriggerTertiaryDependentOnSecondaryFieldValueAttribute = new DependentOnDifferentValueAttribute("Defect trigger (tertiary)", _defectTriggerSecondaryFormViewModel.AttributeName, _defectTriggerSecondaryFormViewModel.Value);
            _defectTriggerTertiaryFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.DefectTriggers.ToString(), _picklistsService, "Defect trigger (tertiary)", false, value => _conditionSet.DefectTriggerTertiary = value, new List<ValidationAttribute> { _defectTriggerTertiaryDependentOnSecondaryFieldAttribute, _defectTriggerTertiaryDependentOnPrimaryFieldValueAttribute, _defectTriggerTertiaryDependentOnSecondaryFieldValueAttribute });

            // Initial class carries no validators; it heads the chain, and every later class and
            // index field is checked against the field just before it.
            _initialClassFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.ConditionSetLocationClass.ToString(), _picklistsService, "Initial feature class", false, value => _conditionSet.InitialClass = value);
            // Both this check and the DependentOn check below start with initial class's empty
            // value and are refreshed by ClassIndexAttribute_PropertyChanged.
            _subsequentClassRequiredIfInitialClassNotNullAttribute = new RequiredIfNotNullAttribute(_initialClassFormViewModel.AttributeName, _initialClassFormViewModel.Value);
            _subsequentClassDependentOnInitialClassAttribute = new DependentOnAttribute(_initialClassFormViewModel.AttributeName, _initialClassFormViewModel.Value);
            // Subsequent class is checked against initial class using the order of the class
            // picklist.
            _classOrderAttribute = new ClassIndexOrderAttribute(_initialClassFormViewModel.AttributeName, _initialClassFormViewModel.Value, _classes);
            // Subsequent class carries three validators, all keyed on initial class:
            // required-if-not-null, dependent-on, and order against _classes.
            _subsequentClassFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.ConditionSetLocationClass.ToString(), _picklistsService, "Subsequent feature class", false, value => _conditionSet.SubsequentClass = value, new List<ValidationAttribute> { _subsequentClassRequiredIfInitialClassNotNullAttribute, _subsequentClassDependentOnInitialClassAttribute, _classOrderAttribute });

            // The chain runs initial class, subsequent class, initial index, subsequent index:
            // each field becomes required once the one before it has a value.
            _initialIndexRequiredIfSubsequentClassNotNullAttribute = new RequiredIfNotNullAttribute(_subsequentClassFormViewModel.AttributeName, _subsequentClassFormViewModel.Value);
            // Initial index is keyed on subsequent class rather than on initial class, which links
            // the two pairs into one chain.
            _initialIndexDependentOnSubsequentClassAttribute = new DependentOnAttribute(_subsequentClassFormViewModel.AttributeName, _subsequentClassFormViewModel.Value);
            // Initial index carries no order check; only the subsequent index is compared against
            // _indexes, keyed on the initial index.
            _initialLocationIndexFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.ConditionSetLocationIndex.ToString(), _picklistsService, "Initial feature location index", false, value => _conditionSet.InitialLocationIndex = value, new List<ValidationAttribute> { _initialIndexRequiredIfSubsequentClassNotNullAttribute, _initialIndexDependentOnSubsequentClassAttribute });

            // These are built from the initial index input, so that input must already exist at
            // this point.
            _subsequentIndexRequiredIfInitialIndexNotNullAttribute = new RequiredIfNotNullAttribute(_initialLocationIndexFormViewModel.AttributeName, _initialLocationIndexFormViewModel.Value);
            _subsequentIndexDependentOnInitialIndexAttribute = new DependentOnAttribute(_initialLocationIndexFormViewModel.AttributeName, _initialLocationIndexFormViewModel.Value);
            _indexOrderAttribute = new ClassIndexOrderAttribute(_initialLocationIndexFormViewModel.AttributeName, _initialLocationIndexFormViewModel.Value, _indexes);
            // Subsequent index mirrors subsequent class: required-if-not-null, dependent-on and
            // order, all keyed on the initial index and checked against _indexes.
            _subsequentLocationIndexFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.ConditionSetLocationIndex.ToString(), _picklistsService, "Subsequent feature location index", false, value => _conditionSet.SubsequentLocationIndex = value, new List<ValidationAttribute> { _subsequentIndexRequiredIfInitialIndexNotNullAttribute, _subsequentIndexDependentOnInitialIndexAttribute, _indexOrderAttribute });

            // Only inputs in this list belong to the form. The description input is capped by
            // StringLengthAttribute at a maximum of 2000 characters, and review required has no
            // cross-field validators.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormInputViewModel<string>("Description", false, value => _conditionSet.Description = value, new List<ValidationAttribute>{ new StringLengthAttribute(2000) }),
                new FormPicklistViewModel(GeotechnicalPicklistGroup.ReviewRequiresValues.ToString(), _picklistsService, "Review required", false, value => _conditionSet.ReviewRequired = value),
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
            };

            // Validators hold copies of sibling values, so every value change must push fresh
            // values into them through these handlers.
            _causalHazardPrimaryFormViewModel.PropertyChanged += CausalHazardAttribute_PropertyChanged;
            _causalHazardSecondaryFormViewModel.PropertyChanged += CausalHazardAttribute_PropertyChanged;
            _causalHazardTertiaryFormViewModel.PropertyChanged += CausalHazardAttribute_PropertyChanged;
            _defectTriggerPrimaryFormViewModel.PropertyChanged += DefectTriggerAttribute_PropertyChanged;
            _defectTriggerSecondaryFormViewModel.PropertyChanged += DefectTriggerAttribute_PropertyChanged;
            _defectTriggerTertiaryFormViewModel.PropertyChanged += DefectTriggerAttribute_PropertyChanged;
            // All four class and index inputs share one handler, because a change anywhere in the
            // chain can change whether a later field is valid.
            _initialClassFormViewModel.PropertyChanged += ClassIndexAttribute_PropertyChanged;
            _subsequentClassFormViewModel.PropertyChanged += ClassIndexAttribute_PropertyChanged;
            _initialLocationIndexFormViewModel.PropertyChanged += ClassIndexAttribute_PropertyChanged;
            _subsequentLocationIndexFormViewModel.PropertyChanged += ClassIndexAttribute_PropertyChanged;

            // Nothing above is awaited, so a completed task is returned.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Services are recreated each time the view appears because ViewDisappeared disposes them;
        /// without this, a returning view would use disposed services.
        /// </summary>
        public override void ViewAppeared()
        {
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
            _featureGradesService = _featureGradesServiceFactory.Create(_parameter.PackageId);
            base.ViewAppeared();
        }

        /// <summary>
        /// Disposes only the eight package-scoped services; the factories, _geometriesService and
        /// _conversionsService are left as they are.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _conditionItemsService.Dispose();
            _conditionSetsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _featureGradesService.Dispose();
            base.ViewDisappeared();
        }

        /// <summary>
        /// After base validation and calculated values, the flow forks on whether condition items
        /// were passed in: with items the set is saved here after an activity is chosen; without
        /// items the set moves on to the item-picking step unsaved.
        /// </summary>
        public override async Task SubmitAsync()
        {
            // The base step is awaited first, and the calculated values below are then added on
            // top of what the inputs have written into _conditionSet.
            await base.SubmitAsync();
            // Status, asset and grades are applied before the fork, so both the save path and the
            // item-picking path receive a set with these values filled.
            _conditionSet = await SetCalculatedAttributes(_conditionSet);

            // True exactly when Prepare set IsFormStep to false, since both tests read the same
            // ConditionItems count.
            if (_parameter.ConditionItems.Count() > 0)
            {
                // This path also updates and saves every chosen item and recalculates their former
                // sets before the user is asked anything about the activity.
                _conditionSet = await CalculateSetGeometry(_conditionSet);
                // The default activity is looked up by the new set's id before the set is stored,
                // so the lookup depends only on that id.
                var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_conditionSet.Id, EntityType.Defect);

                // With no default activity, the user goes straight to activity selection without a
                // prompt.
                if (defaultActivity != null)
                {
                    // The activity's Type holds a picklist id, which is looked up here so that the
                    // prompt can show the picklist's Value.
                    var activityType = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                    // The save happens only inside the confirmation callback; declining opens
                    // activity selection instead and does not save the set here.
                    var message = new ConfirmationMessage
                    {
                        Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, activityType.Value, defaultActivity.Date),
                        ConfirmationCallback = async (ok) =>
                        {
                            // The callback runs when the view answers, which may be after
                            // SubmitAsync has already returned.
                            if (ok)
                            {
                                // Every item is linked to the activity as a location before the
                                // set is added, and the set is linked as a defect only after it
                                // exists.
                                foreach (var conditionItem in _parameter.ConditionItems)
                                {
                                    // Items are linked one at a time and each call is awaited in
                                    // turn; the trailing false is passed on every link call in
                                    // this method.
                                    await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, conditionItem.Id, EntityType.Location, false);
                                }
                                // This is the only place in the view model that stores the set,
                                // and it runs only when the user confirms the default activity.
                                await _conditionSetsService.AddConditionSetAsync(_conditionSet);
                                // The defect link uses the set's Id, the same Id used for the
                                // activity lookup and for repointing the items.
                                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _conditionSet.Id, EntityType.Defect, false);
                                // After saving, the user goes to the new set's contents,
                                // identified by the package id and the set's Id.
                                await _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam { PackageId = _parameter.PackageId, ConditionSetId = _conditionSet.Id });
                            }
                            else
                            {
                                // Declining reuses the same route as having no default activity,
                                // passing on the set with its calculated values and geometry,
                                // still unsaved.
                                await OpenSelectActivity();
                            }
                        }
                    };
                    // Raise does not wait for an answer, so SubmitAsync finishes here and any save
                    // or navigation happens later, inside the callback.
                    _confirmationInteraction.Raise(message);
                }
                else
                {
                    // Here the set has already had its geometry calculated and its items repointed
                    // and saved, even though the set itself is not stored.
                    await OpenSelectActivity();
                }
            }
            else
            {
                // The unsaved set travels on the navigation parameter so the items step can finish
                // it.
                _parameter.ConditionSet = _conditionSet;
                // The same parameter object is passed on, so the items step receives the package,
                // the asset, the empty item list and now the set.
                await _navigationService.Navigate<NewConditionSetItemsFormViewModel, NewConditionSetDetailsNavParam>(_parameter);
            }
        }

        public override async Task CancelAsync()
        {
            // Closing writes nothing; item updates and set saves happen only in SubmitAsync and in
            // the confirmation callback.
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Refreshes every causal-hazard validator from the current values, then revalidates only
        /// the fields that hold a value, so empty optional fields show no errors.
        /// </summary>
        private void CausalHazardAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to Value refresh the validators; any other property notification from
            // these inputs is ignored.
            if (e.PropertyName == "Value")
            {
                // All five validators are refreshed whichever input raised the event; the sender
                // is not inspected, so one handler can serve all three inputs.
                _causalHazardSecondaryDependentOnPrimaryFieldAttribute.AttributeValue = _causalHazardPrimaryFormViewModel.Value;
                _causalHazardSecondaryDependentOnPrimaryFieldValueAttribute.AttributeValue = _causalHazardPrimaryFormViewModel.Value;
                _causalHazardTertiaryDependentOnSecondaryFieldAttribute.AttributeValue = _causalHazardSecondaryFormViewModel.Value;
                _causalHazardTertiaryDependentOnPrimaryFieldValueAttribute.AttributeValue = _causalHazardPrimaryFormViewModel.Value;
                _causalHazardTertiaryDependentOnSecondaryFieldValueAttribute.AttributeValue = _causalHazardSecondaryFormViewModel.Value;
                // Value is nullable. For example, if primary is cleared while secondary holds a
                // value, secondary is revalidated against the now-empty primary; if secondary is
                // empty too, it is not validated at all.
                if (_causalHazardSecondaryFormViewModel.Value.HasValue)
                {
                    _causalHazardSecondaryFormViewModel.Validate();
                }
                // Tertiary is revalidated whenever it holds a value, so a change to primary alone
                // also rechecks tertiary against the new primary.
                if (_causalHazardTertiaryFormViewModel.Value.HasValue)
                {
                    _causalHazardTertiaryFormViewModel.Validate();
                }
            }
        }

        /// <summary>
        /// Mirrors the causal-hazard handler for the three defect-trigger inputs: on a Value change
        /// it refreshes all five trigger validators from the current values, whichever input raised
        /// the event, then revalidates secondary and tertiary only when they hold a value.
        /// </summary>
        private void DefectTriggerAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                _defectTriggerSecondaryDependentOnPrimaryFieldAttribute.AttributeValue = _defectTriggerPrimaryFormViewModel.Value;
                _defectTriggerSecondaryDependentOnPrimaryFieldValueAttribute.AttributeValue = _defectTriggerPrimaryFormViewModel.Value;
                _defectTriggerTertiaryDependentOnSecondaryFieldAttribute.AttributeValue = _defectTriggerSecondaryFormViewModel.Value;
                _defectTriggerTertiaryDependentOnPrimaryFieldValueAttribute.AttributeValue = _defectTriggerPrimaryFormViewModel.Value;
                _defectTriggerTertiaryDependentOnSecondaryFieldValueAttribute.AttributeValue = _defectTriggerSecondaryFormViewModel.Value;
                if (_defectTriggerSecondaryFormViewModel.Value.HasValue)
                {
                    _defectTriggerSecondaryFormViewModel.Validate();
                }
                if (_defectTriggerTertiaryFormViewModel.Value.HasValue)
                {
                    _defectTriggerTertiaryFormViewModel.Validate();
                }
            }
        }

        /// <summary>
        /// Updates all class and index validators together, then revalidates each filled field
        /// along with the next field in the chain, so a change to an earlier field also rechecks
        /// the later one.
        /// </summary>
        private void ClassIndexAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // All eight chain validators are refreshed on every change, so each one always
                // reflects the current value of the field it points at.
                _classOrderAttribute.AttributeValue = _initialClassFormViewModel.Value;
                _indexOrderAttribute.AttributeValue = _initialLocationIndexFormViewModel.Value;
                _subsequentClassDependentOnInitialClassAttribute.AttributeValue = _initialClassFormViewModel.Value;
                _initialIndexDependentOnSubsequentClassAttribute.AttributeValue = _subsequentClassFormViewModel.Value;
                _subsequentIndexDependentOnInitialIndexAttribute.AttributeValue = _initialLocationIndexFormViewModel.Value;
                _subsequentClassRequiredIfInitialClassNotNullAttribute.AttributeValue = _initialClassFormViewModel.Value;
                _initialIndexRequiredIfSubsequentClassNotNullAttribute.AttributeValue = _subsequentClassFormViewModel.Value;
                _subsequentIndexRequiredIfInitialIndexNotNullAttribute.AttributeValue = _initialLocationIndexFormViewModel.Value;

                // For example, if initial class gets a value while subsequent class is empty,
                // subsequent class is validated here with its required-if-not-null check now
                // seeing initial class's value.
                if (_initialClassFormViewModel.Value.HasValue)
                {
                    _initialClassFormViewModel.Validate();
                    // A field can be validated more than once in one pass; subsequent class is
                    // checked here and again below when it holds a value itself.
                    _subsequentClassFormViewModel.Validate();
                }
                if (_subsequentClassFormViewModel.Value.HasValue)
                {
                    _subsequentClassFormViewModel.Validate();
                    // Initial index is checked because its required-if-not-null check keys on
                    // subsequent class, which now holds a value.
                    _initialLocationIndexFormViewModel.Validate();
                }
                if (_initialLocationIndexFormViewModel.Value.HasValue)
                {
                    _initialLocationIndexFormViewModel.Validate();
                    _subsequentLocationIndexFormViewModel.Validate();
                }
                // The last field has no successor, so only it is rechecked.
                if (_subsequentLocationIndexFormViewModel.Value.HasValue)
                {
                    _subsequentLocationIndexFormViewModel.Validate();
                }
            }
        }

        /// <summary>
        /// Fills the values the engineer does not enter: status, parent asset and, when both
        /// class/index pairs are complete, the feature grades.
        /// </summary>
        private async Task<ConditionSetExtended> SetCalculatedAttributes(ConditionSetExtended conditionSet)
        {
            // First throws if the status picklist has no entry whose Value equals
            // ServiceAvailable's name; the set stores the id of the matching entry.
            var status = _picklistsService.GetPicklists(GeotechnicalPicklistGroup.ConditionSetLocationStatus.ToString()).First(p => p.Value == Models.Picklists.Statuses.ServiceAvailable.ToString());
            // This writes the field rather than the argument; both refer to the same object at the
            // only call site, which passes _conditionSet.
            _conditionSet.Status = status.Id;
            // The parent asset comes from the navigation parameter, not from the form inputs.
            _conditionSet.GeotechnicalAsset = _parameter.GeotechnicalAssetId;
            // Grades are set only when initial class, initial index, subsequent class and
            // subsequent index all have values; with any of them empty every grade stays unset.
            if (conditionSet.InitialClass.HasValue && conditionSet.InitialLocationIndex.HasValue)
            {
                if (conditionSet.SubsequentClass.HasValue && conditionSet.SubsequentLocationIndex.HasValue)
                {
                    // Two lookups, one for each (class, location index) pair. Each result is a
                    // FeatureGrade, from which only some grades are used.
                    FeatureGrade initialFeatureGrade = await _featureGradesService.GetFeatureGrade(conditionSet.InitialClass.Value, conditionSet.InitialLocationIndex.Value);
                    FeatureGrade subsequentFeatureGrade = await _featureGradesService.GetFeatureGrade(conditionSet.SubsequentClass.Value, conditionSet.SubsequentLocationIndex.Value);

                    // Only InitialFeatureGrade is taken from the initial pair's result and only
                    // SubsequentFeatureGrade from the subsequent pair's result.
                    conditionSet.InitialFeatureGrade = initialFeatureGrade.InitialFeatureGrade;
                    conditionSet.SubsequentFeatureGrade = subsequentFeatureGrade.SubsequentFeatureGrade;
                    // The combined grade takes the higher of the two. For example, initial 2 and
                    // subsequent 4 give 4, and equal grades give that same value.
                    conditionSet.CS641FeatureGrade = conditionSet.InitialFeatureGrade > conditionSet.SubsequentFeatureGrade ? conditionSet.InitialFeatureGrade : conditionSet.SubsequentFeatureGrade;
                    // Forecast grade comes from the subsequent pair's lookup, while the RIS2 grade
                    // below comes from the initial pair's lookup.
                    conditionSet.ForecastFeatureGrade = subsequentFeatureGrade.ForecastFeatureGrade;

                    // The initial result's RIS2FeatureGrade is passed to GetPicklistAsync, and the
                    // Id of the returned picklist is what the set stores.
                    var ris2FeatureGrade = await _picklistsService.GetPicklistAsync(initialFeatureGrade.RIS2FeatureGrade);
                    conditionSet.RIS2FeatureGrade = ris2FeatureGrade.Id;
                }
            }
            // Returns the same instance it was given, with the additions made in place.
            return conditionSet;
        }

        /// <summary>
        /// Moves each chosen condition item onto the new set, recalculates the sets they came from,
        /// and derives the new set's extent from the lowest and highest chainage among the items'
        /// start and end locations.
        /// </summary>
        private async Task<ConditionSetExtended> CalculateSetGeometry(ConditionSetExtended conditionSet)
        {
            // Collects every start and end location id from the chosen items; items with neither
            // add nothing, and duplicates are kept.
            var locationIds = new List<Guid>();
            // Sets the items were taken from lose those items, so their geometry must be
            // recalculated against the parent asset; Distinct stops a set being recalculated once
            // per item.
            var setsIdsToRecalculate = new List<Guid>();
            // Each item's id fields are read before its ConditionSet is overwritten below, so the
            // former set's id is captured first.
            foreach (var conditionItem in _parameter.ConditionItems)
            {
                if (conditionItem.StartLocation.HasValue)
                {
                    locationIds.Add(conditionItem.StartLocation.Value);
                }
                if (conditionItem.EndLocation.HasValue)
                {
                    locationIds.Add(conditionItem.EndLocation.Value);
                }
                if (conditionItem.ConditionSet.HasValue)
                {
                    setsIdsToRecalculate.Add(conditionItem.ConditionSet.Value);
                }

                // Each item is repointed to the new set and saved before the old sets are
                // recalculated, so the recalculation sees the item already gone from its former
                // set.
                conditionItem.ConditionSet = conditionSet.Id;
                // Items are saved one at a time, and each save is awaited before the next item is
                // handled.
                await _conditionItemsService.UpdateConditionItemAsync(conditionItem, false);
            }

            // The parent asset is fetched once, and its Geometry is used both to recalculate the
            // former sets and to build the new set's offsets.
            var parentAsset = await _assetsService.GetAssetAsync(_parameter.GeotechnicalAssetId);

            // For example, three items taken from set A and one taken from set B lead to exactly
            // two recalculations, one for A and one for B.
            foreach (var setId in setsIdsToRecalculate.Distinct())
            {
                await _geometryRecalculationsService.UpdateConditionSet(setId, parentAsset.Geometry);
            }

            // Geometry is only built when every chosen item has an end location; if any item lacks
            // one, the set keeps no start, end, geometry or offset values from this method.
            if (!_parameter.ConditionItems.Any(item => !item.EndLocation.HasValue))
            {
                // The ids include both ends of every item. When every item has an end location,
                // each item adds at least one id, so the list is not empty.
                var locations = await _locationsService.GetLocationsAsync(locationIds);
                // Start and end come from the extreme chainages, not from item order, so items may
                // be chosen in any order along the asset.
                var minChainageLocation = _locationsService.GetMinChainageLocation(locations);
                // For example, if the items' locations sit at chainages 120, 150, 90 and 110, the
                // set starts at the location at 90 and ends at the one at 150, whichever items
                // those belong to.
                var maxChainageLocation = _locationsService.GetMaxChainageLocation(locations);

                // Picked points are the raw GPS positions and snapped points are the positions on
                // the asset line; both pairs feed the offset build against the parent asset's
                // geometry.
                var createGeometryOffsetParameter = new CreateGeometryOffsetParameters
                {
                    Geometry = new Offset
                    {
                        Geometry = _conversionsService.GetGeometryFromString(parentAsset.Geometry)
                    },
                    PickedStartPoint = new SimplePoint
                    {
                        GpsEasting = minChainageLocation.GpsEasting,
                        GpsNorthing = minChainageLocation.GpsNorthing
                    },
                    PickedEndPoint = new SimplePoint
                    {
                        GpsEasting = maxChainageLocation.GpsEasting,
                        GpsNorthing = maxChainageLocation.GpsNorthing
                    },
                    SnappedStartPoint = new SimplePoint
                    {
                        GpsEasting = minChainageLocation.SnapEastingOS,
                        GpsNorthing = minChainageLocation.SnapNorthingOS
                    },
                    SnappedEndPoint = new SimplePoint
                    {
                        GpsEasting = maxChainageLocation.SnapEastingOS,
                        GpsNorthing = maxChainageLocation.SnapNorthingOS
                    },
                    BufferDistance = Models.Constants.Offsets.CONDITION_SET_DISTANCE
                };
                // The result supplies both the CenterOffset and the BufferOffset that are written
                // to the set below.
                var createOffsetResult = _geometriesService.CreateGeometryOffset(createGeometryOffsetParameter, true);

                // Start fields come from the lowest-chainage location and end fields from the
                // highest. Easting and northing use the GPS coordinates, not the snapped ones.
                conditionSet.StartLocation = minChainageLocation.Id;
                conditionSet.StartChainage = minChainageLocation.Chainage;
                conditionSet.StartEasting = minChainageLocation.GpsEasting;
                conditionSet.StartNorthing = minChainageLocation.GpsNorthing;
                conditionSet.EndLocation = maxChainageLocation.Id;
                conditionSet.EndChainage = maxChainageLocation.Chainage;
                conditionSet.EndEasting = maxChainageLocation.GpsEasting;
                conditionSet.EndNorthing = maxChainageLocation.GpsNorthing;
                // The centre offset becomes the set's line geometry and the buffered offset
                // becomes its outline, using the buffer distance of 18 set above.
                conditionSet.Geometry = createOffsetResult.CenterOffset.Geometry.ToString();
                conditionSet.Offset = createOffsetResult.BufferOffset.Geometry.ToString();
            }
            // Returns the same instance, with or without the location and geometry values
            // depending on the end-location check.
            return conditionSet;
        }

        /// <summary>
        /// Hands the unsaved set and its items to activity selection for the add action.
        /// </summary>
        private async Task OpenSelectActivity()
        {
            // Reached both when there is no default activity and when the user declines it. The
            // set passed is the field, carrying its calculated values and geometry, and nothing in
            // this method saves it.
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionSet = _conditionSet,
                ConditionItems = _parameter.ConditionItems,
                EntityType = EntityType.Defect,
                ActionType = ActionType.Add,
            });
        }
    }
}
