/*
 * Drives the form for creating a geotechnical asset inside one package. Prepare takes the asset,
 * start and end locations and start slope geometry from the navigation parameter. Initialize then
 * opens package-scoped services and loads the package title, and InitializeFormInputs builds
 * inputs whose callbacks write straight into the asset. Services are disposed when the view
 * disappears and rebuilt when it reappears. On submit the asset gets the preliminary status and
 * its code pair. Then either a default activity, once the user confirms it, is saved and linked
 * with everything else, or the user is sent on to choose an activity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.NewGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.Areas;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.OffNetworkReasons;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.Services.UniclassAdmmCodes;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.NewGeotechnicalAsset
{
    /// <summary>
    /// Form view model typed by its navigation parameter; the base class supplies navigation,
    /// FormInputs, FormTitle, IsEditing and the submit and cancel flow that the overrides below
    /// extend.
    /// </summary>
    public class NewGeotechincalAssetDetailsViewModel : FormViewModel<NewGeotechnicalAssetDetailsNavParam>
    {
        /// <summary>
        /// Factories are kept so that each package-scoped service can be created again after
        /// ViewDisappeared disposes it; all of them are created with the same package id.
        /// </summary>
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IAreasServiceFactory _areasServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IOffNetworkReasonsServiceFactory _offNetworkReasonsServiceFactory;
        private readonly IUniclassAdmmCodesServiceFactory _uniclassAdmmCodesServiceFactory;
        /// <summary>
        /// Unlike the others, this service comes in ready made, is not disposed here, and is used
        /// only to read the package.
        /// </summary>
        private readonly IPackagesService _packagesService;

        /// <summary>
        /// Live service instances; usable only between CreateServices and the next ViewDisappeared.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private ActivitiesService _activitiesService;
        private SlopeGeometriesService _slopeGeometriesService;
        private LocationsService _locationsService;
        private AreasService _areasService;
        private PicklistsService _picklistsService;
        private OffNetworkReasonsService _offNetworkReasonsService;
        private UniclassAdmmCodesService _uniclassAdmmCodesService;
        /// <summary>
        /// Set true by ViewDisappeared and false by CreateServices, so ViewAppearing rebuilds the
        /// services only after they were disposed.
        /// </summary>
        private bool _servicesDisposed;

        /// <summary>
        /// Kept for its package id, which every service, navigation call and package lookup uses.
        /// </summary>
        private NewGeotechnicalAssetDetailsNavParam _parameter;
        private Package _package;
        /// <summary>
        /// The asset the form edits; Prepare replaces the constructor's empty one with the asset
        /// passed in, and form callbacks write their values into it.
        /// </summary>
        private GeotechnicalAssetExtended _geotechnicalAsset;
        /// <summary>
        /// Carried unchanged to saving or to the activity selection page.
        /// </summary>
        private LocationExtended _startLocation;
        private LocationExtended _endLocation;
        /// <summary>
        /// Gets the preliminary status and the asset's id on submit, before it is saved or passed
        /// on.
        /// </summary>
        private SlopeGeometryExtended _startSlopeGeometry;
        /// <summary>
        /// Date inputs and the picklists that depend on them are kept in fields so the change
        /// handlers can reach them after the form list is built.
        /// </summary>
        private FormInputViewModel<DateTimeOffset?> _constructionDateFormViewModel;
        private FormPicklistViewModel _constructionDateSourceFormViewModel;
        private FormPicklistViewModel _constructionDateSourceQualityFormViewModel;
        private FormInputViewModel<DateTimeOffset?> _decommissionDateFormViewModel;
        private FormPicklistViewModel _decommissionDateSourceFormViewModel;
        private FormPicklistViewModel _decommissionDateSourceQualityFormViewModel;
        private FormPicklistViewModel _decommissionReasonFormViewModel;
        /// <summary>
        /// One DependentOn and one RequiredIfNotNull attribute per dependent picklist; each holds
        /// the date value read at creation, and the change handlers refresh it whenever a value
        /// changes.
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
        /// <summary>
        /// A public field, not a property, so Initialize raises its change notice by hand.
        /// </summary>
        public string PackageTitle;
        /// <summary>
        /// Chooses which Area, Road and fourth input InitializeFormInputs builds.
        /// </summary>
        private bool _isOffNetwork;

        /// <summary>
        /// Asks the view for a yes-or-no answer; the callback in each message carries the follow-up
        /// action.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        /// <summary>
        /// Exposed as the interface so bound views can subscribe but only this class raises
        /// messages.
        /// </summary>
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        public bool IsOffNetwork
        {
            get => _isOffNetwork;
            // Settable only from here or subclasses; SetProperty raises the change notice for
            // bindings.
            protected set => SetProperty(ref _isOffNetwork, value);
        }

        public NewGeotechincalAssetDetailsViewModel(IMvxNavigationService navigationService,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IActivitiesServiceFactory activitiesServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IAreasServiceFactory areasServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IOffNetworkReasonsServiceFactory offNetworkReasonsServiceFactory,
            IUniclassAdmmCodesServiceFactory uniclassAdmmCodesServiceFactory,
            IPackagesService packagesService) : base(navigationService)
        {
            _assetsServiceFactory = assetsServiceFactory;
            _activitiesServiceFactory = activitiesServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _areasServiceFactory = areasServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _offNetworkReasonsServiceFactory = offNetworkReasonsServiceFactory;
            _uniclassAdmmCodesServiceFactory = uniclassAdmmCodesServiceFactory;
            _packagesService = packagesService;

            // Fixed title; the page opens already in edit mode.
            FormTitle = "Create new geotechnical asset";
            IsEditing = true;
            // Keeps the field non-null until Prepare replaces it.
            _geotechnicalAsset = new GeotechnicalAssetExtended();
        }

        public override void Prepare(NewGeotechnicalAssetDetailsNavParam parameter)
        {
            base.Prepare();

            _parameter = parameter;

            // Taken from the asset, so the off-network choice is made before this page opens and
            // nothing here changes it afterwards.
            IsOffNetwork = _parameter.GeotechnicalAsset.IsOffNetwork;
            _geotechnicalAsset = _parameter.GeotechnicalAsset;
            _startLocation = _parameter.StartLocation;
            _endLocation = _parameter.EndLocation;
            _startSlopeGeometry = _parameter.StartSlopeGeometry;
        }

        /// <summary>
        /// Runs after Prepare, so _parameter is set when the services are created and the package
        /// is read.
        /// </summary>
        public override async Task Initialize()
        {
            // Created first, before any awaited step, since form inputs and commands use these
            // services.
            CreateServices();

            await base.Initialize();

            // Read through the injected service, which needs no recreation after the view
            // disappears.
            _package = await _packagesService.GetPackageAsync(_parameter.PackageId);

            // A package titled "North cutting", for example, shows as "North cutting (Package)".
            PackageTitle = _package.Title + " (Package)";
            await RaisePropertyChanged(nameof(PackageTitle));
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // The flag starts false, so the first appearance leaves creation to Initialize.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        /// <summary>
        /// All package-scoped services are disposed when the view goes away. If the view is shown
        /// again, ViewAppearing creates them again.
        /// </summary>
        public override void ViewDisappeared()
        {
            // Each service is disposed, but the fields keep the instances; the flag below is what
            // marks them as needing recreation.
            _assetsService.Dispose();
            _activitiesService.Dispose();
            _slopeGeometriesService.Dispose();
            _locationsService.Dispose();
            _areasService.Dispose();
            _picklistsService.Dispose();
            _offNetworkReasonsService.Dispose();
            _uniclassAdmmCodesService.Dispose();
            // Set before the base call so the next ViewAppearing rebuilds.
            _servicesDisposed = true;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // All eight services are bound to the package id from Prepare, so Prepare must have
            // run before this is called.
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _areasService = _areasServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _offNetworkReasonsService = _offNetworkReasonsServiceFactory.Create(_parameter.PackageId);
            _uniclassAdmmCodesService = _uniclassAdmmCodesServiceFactory.Create(_parameter.PackageId);
            // Cleared last, once every service exists.
            _servicesDisposed = false;
        }

        /// <summary>
        /// Fills in the derived fields of the asset and slope geometry. It then either saves with
        /// the default activity after confirmation or hands off to activity selection.
        /// </summary>
        public override async Task SubmitAsync()
        {
            // The base submit runs first; the asset is filled in only after it completes.
            await base.SubmitAsync();

            // The preliminary status is looked up by name in the package picklists; its Id is
            // stored on both the asset and the start slope geometry.
            var preliminaryStatus = await _picklistsService.GetPicklistAsync(Statuses.Preliminary.ToString());
            _geotechnicalAsset.Status = preliminaryStatus.Id;

            // The asset's Type selects the code record whose UniclassCode2015 and AdmmCode are
            // copied onto the asset.
            var uniclassAdmmCode = await _uniclassAdmmCodesService.GetUniclassAdmmCode(_geotechnicalAsset.Type.Value);
            _geotechnicalAsset.UniclassCode2015 = uniclassAdmmCode.UniclassCode2015;
            _geotechnicalAsset.AdmmCode = uniclassAdmmCode.AdmmCode;

            _startSlopeGeometry.Status = preliminaryStatus.Id;
            // Ties the slope geometry to the asset by id before either is saved.
            _startSlopeGeometry.GeotechnicalAsset = _geotechnicalAsset.Id;

            // Looks for a default activity for a geotechnical asset with this id; null means none
            // applies and the user chooses one.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_geotechnicalAsset.Id, EntityType.GeotechnicalAsset);
            if (defaultActivity != null)
            {
                // Its Type picklist gives the readable value shown in the prompt, together with
                // the activity's visible id and date.
                var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                // The saving happens in the callback when the user answers, not in SubmitAsync
                // itself.
                _confirmationInteraction.Raise(new ConfirmationMessage
                {
                    Message = string.Format(Models.Confirmations.Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                        {
                            // Saved in this order: both locations, the slope geometry, then the
                            // asset, and only after that the links that refer to the asset's and
                            // slope geometry's ids.
                            await _locationsService.AddLocationAsync(_startLocation);
                            await _locationsService.AddLocationAsync(_endLocation);
                            await _slopeGeometriesService.AddSlopeGeometryAsync(_startSlopeGeometry);
                            await _assetsService.AddAssetAsync(_geotechnicalAsset);

                            // The same default activity is linked twice: once to the asset and
                            // once to the start slope geometry.
                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _geotechnicalAsset.Id, EntityType.GeotechnicalAsset);
                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _startSlopeGeometry.Id, EntityType.SlopeGeometry);
                            // Opens the new asset's contents; the id is read from the parameter's
                            // asset, which Prepare also stored in _geotechnicalAsset.
                            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam
                            {
                                PackageId = _parameter.PackageId,
                                GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id
                            });
                        }
                        else
                        {
                            // Declining the default activity sends the user to pick one instead;
                            // nothing has been saved at this point.
                            await OpenSelectActivity();
                        }
                    }
                });
            }
            else
            {
                // With no default activity, nothing is saved here; the asset and its related
                // records go to the selection page.
                await OpenSelectActivity();
            }
        }

        public override async Task CancelAsync()
        {
            // Returns to the package's asset list only if the user confirms losing changes;
            // otherwise the form stays as it is.
            _confirmationInteraction.Raise(new ConfirmationMessage
            {
                Message = Models.Confirmations.Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    if (ok)
                        await _navigationService.Navigate<GeotechnicalAssetsViewModel, GeotechnicalAssetsNavParam>(
                            new GeotechnicalAssetsNavParam {PackageId = _parameter.PackageId});
                }
            });
        }

        /// <summary>
        /// Builds the inputs. Each callback writes one field of the edited asset, so Prepare's
        /// asset and the created services must be in place.
        /// </summary>
        public override async Task InitializeFormInputs()
        {
            // The callback stores only the DateTime part of the offset, or null when the input is
            // cleared.
            _constructionDateFormViewModel = new FormInputViewModel<DateTimeOffset?>("Date of construction", false, value => _geotechnicalAsset.ConstructionDate = value?.DateTime);
            // The attributes take the date's current value at creation; the change handlers keep
            // it updated afterwards.
            _constructionDateSourceDependentOnConstructionDateAttribute = new DependentOnAttribute(_constructionDateFormViewModel.AttributeName, _constructionDateFormViewModel.Value);
            _constructionDateSourceRequiredIfConstructionDateAttribute = new RequiredIfNotNullAttribute(_constructionDateFormViewModel.AttributeName, _constructionDateFormViewModel.Value);
            // The source picklist is checked against the construction date through its two
            // attributes.
            _constructionDateSourceFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.ConstructionDateSource.ToString(), _picklistsService, "Construction date source", false, value => _geotechnicalAsset.ConstructionDateSource = value, new List<ValidationAttribute> { _constructionDateSourceDependentOnConstructionDateAttribute, _constructionDateSourceRequiredIfConstructionDateAttribute });

            // Quality gets its own pair of attribute objects bound to the same date, so each
            // picklist validates independently.
            _constructionDateSourceQualityDependentOnConstructionDateAttribute = new DependentOnAttribute(_constructionDateFormViewModel.AttributeName, _constructionDateFormViewModel.Value);
            _constructionDateSourceQualityRequiredIfConstructionDateAttribute = new RequiredIfNotNullAttribute(_constructionDateFormViewModel.AttributeName, _constructionDateFormViewModel.Value);
            _constructionDateSourceQualityFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.ConstructionDateSourceQuality.ToString(), _picklistsService, "Quality of construction date source", false, value => _geotechnicalAsset.ConstructionDateSourceQuality = value, new List<ValidationAttribute> { _constructionDateSourceQualityDependentOnConstructionDateAttribute, _constructionDateSourceQualityRequiredIfConstructionDateAttribute });

            // Same pattern as the construction date: three decommission picklists depend on this
            // date, and each has its own attribute pair.
            _decommissionDateFormViewModel = new FormInputViewModel<DateTimeOffset?>("Date of decommission", false, value => _geotechnicalAsset.DecommissionDate = value?.DateTime);
            _decommissionDateSourceDependentOnDecommissionDateAttribute = new DependentOnAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);
            _decommissionDateSourceRequiredIfDecommissionDateAttribute = new RequiredIfNotNullAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);
            _decommissionDateSourceFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.DecommissionDateSource.ToString(), _picklistsService, "Decommission date source", false, value => _geotechnicalAsset.DecommissionDateSource = value, new List<ValidationAttribute> { _decommissionDateSourceDependentOnDecommissionDateAttribute, _decommissionDateSourceRequiredIfDecommissionDateAttribute });

            _decommissionDateSourceQualityDependentOnDecommissionDateAttribute = new DependentOnAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);
            _decommissionDateSourceQualityRequiredIfDecommissionDateAttribute = new RequiredIfNotNullAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);
            _decommissionDateSourceQualityFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.DecommissionDateSourceQuality.ToString(), _picklistsService, "Quality of decommission date source", false, value => _geotechnicalAsset.DecommissionDateSourceQuality = value, new List<ValidationAttribute> { _decommissionDateSourceQualityDependentOnDecommissionDateAttribute, _decommissionDateSourceQualityRequiredIfDecommissionDateAttribute });

            _decommissionReasonDependentOnDecommissionDateAttribute = new DependentOnAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);
            _decommissionReasonRequiredIfDecommissionDateAttribute = new RequiredIfNotNullAttribute(_decommissionDateFormViewModel.AttributeName, _decommissionDateFormViewModel.Value);
            _decommissionReasonFormViewModel = new FormPicklistViewModel(GeotechnicalPicklistGroup.DecommissionReason.ToString(), _picklistsService, "Reason for decommissioning", false, value => _geotechnicalAsset.DecommissionReason = value, new List<ValidationAttribute> { _decommissionReasonDependentOnDecommissionDateAttribute, _decommissionReasonRequiredIfDecommissionDateAttribute });

            // Base order before the inserts below; the dates and their picklists go last, in a
            // fixed order.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormPicklistViewModel(GeotechnicalPicklistGroup.TYPE.ToString(), _picklistsService, "Type", true)
                {
                    // Type is preset from the passed asset and has no callback, so the asset keeps
                    // the Type it arrived with.
                    Value = _parameter.GeotechnicalAsset.Type
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.Statuses.ToString(), _picklistsService, "Status", true)
                {
                    Value = (await _picklistsService.GetPicklistAsync(Statuses.Preliminary.ToString())).Id
                },
                new FormInputViewModel<string>(nameof(GeotechnicalAsset.Description), false, value => _geotechnicalAsset.Description = value, new List<ValidationAttribute>{ new StringLengthAttribute(2000) }),
                new FormPicklistViewModel(GeotechnicalPicklistGroup.ReviewRequired.ToString(), _picklistsService, "Review required", false, value => _geotechnicalAsset.ReviewRequired = value),
                new FormInputViewModel<string>("Location description", false, value => _geotechnicalAsset.LocationDescription = value, new List<ValidationAttribute>{ new StringLengthAttribute(2000) }),
                new FormPicklistViewModel(GeotechnicalPicklistGroup.CarriagewaySide.ToString(), _picklistsService, "Side", false, value => _geotechnicalAsset.CarriagewaySide = value),
                new FormCheckboxViewModel("Geology observed", false, value => _geotechnicalAsset.GeologyBasedOnObservation = value),
                new FormCheckboxViewModel("Geology from BGS map", false, value => _geotechnicalAsset.GeologyBasedOnBGS = value),
                new FormCheckboxViewModel("Geology from new investigation", false, value => _geotechnicalAsset.GeologyBasedOnNewInvestigation = value),
                new FormCheckboxViewModel("Geology from existing investigation", false, value => _geotechnicalAsset.GeologyBasedOnExistingInvestigation = value),
                new FormInputViewModel<string>("Geology description", false, value => _geotechnicalAsset.GeologyDescription = value, new List<ValidationAttribute>{ new StringLengthAttribute(2000) }),
                new FormPicklistViewModel(GeotechnicalPicklistGroup.InSituGeology.ToString(), _picklistsService, "In situ geology", false, value => _geotechnicalAsset.InSituGeology = value),
                new FormPicklistViewModel(GeotechnicalPicklistGroup.InSituGeology.ToString(), _picklistsService, "Embankment geology", false, value => _geotechnicalAsset.EmbankmentGeology = value),
                new FormPicklistViewModel(GeotechnicalPicklistGroup.InspectionReturnPeriod.ToString(), _picklistsService, "Inspection return period (years)", false, value => _geotechnicalAsset.InspectionReturnPeriod = value),
                new FormCheckboxViewModel("Inspection return period assessed?", false, value => _geotechnicalAsset.IsInspectionReturnPeriodAssessed = value),
                _constructionDateFormViewModel,
                _constructionDateSourceFormViewModel,
                _constructionDateSourceQualityFormViewModel,
                _decommissionDateFormViewModel,
                _decommissionDateSourceFormViewModel,
                _decommissionDateSourceQualityFormViewModel,
                _decommissionReasonFormViewModel
            };

            // Inserts shift positions: Area at 0 pushes Type to 1 and Status to 2. The insert at 3
            // therefore lands right after Status, and the one at 4 right after that, before
            // Description.
            if (!IsOffNetwork)
            {
                // On-network, Area, Road and direction are shown prefilled from the asset and have
                // no callbacks, so edits to them are not written back.
                FormInputs.Insert(0, new FormAreaViewModel(_areasService, "Area", true)
                {
                    Value = _geotechnicalAsset.Area
                });
                FormInputs.Insert(3, new FormInputViewModel<string>("Road", false)
                {
                    Value = _geotechnicalAsset.Road
                });
                FormInputs.Insert(4, new FormInputViewModel<string>("C/W direction", false)
                {
                    Value = _geotechnicalAsset.CarriagewayDirection
                });
            }
            else
            {
                // Off-network, Area has no preset value and its callback sets the asset's area.
                // Road is prefilled and writable, and an off-network reason input takes the
                // direction's place.
                FormInputs.Insert(0, new FormAreaViewModel(_areasService, "Area", true, value => _geotechnicalAsset.Area = value));
                FormInputs.Insert(3, new FormInputViewModel<string>("Road", false, value => _geotechnicalAsset.Road = value)
                {
                    Value = _geotechnicalAsset.Road
                });
                FormInputs.Insert(4, new FormOffNetworkReasonViewModel(_offNetworkReasonsService, "Off-network reason", true)
                {
                    Value = _geotechnicalAsset.OffNetworkReason
                });
            }

            // Each date and each of its dependent picklists share one handler, so a Value change
            // on any of them resyncs the attributes.
            _constructionDateFormViewModel.PropertyChanged += ConstructionAttribute_PropertyChanged;
            _constructionDateSourceFormViewModel.PropertyChanged += ConstructionAttribute_PropertyChanged;
            _constructionDateSourceQualityFormViewModel.PropertyChanged += ConstructionAttribute_PropertyChanged;
            _decommissionDateFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            _decommissionDateSourceFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            _decommissionDateSourceQualityFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
            _decommissionReasonFormViewModel.PropertyChanged += DecommissionAttribute_PropertyChanged;
        }

        /// <summary>
        /// Keeps the construction date's dependents in step with the date input.
        /// </summary>
        private void ConstructionAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property notices are ignored; only a Value change can alter the dependency
            // state.
            if (e.PropertyName != "Value") return;

            // Every attribute gets the current date value, including null when the date is
            // cleared.
            _constructionDateSourceDependentOnConstructionDateAttribute.AttributeValue = _constructionDateFormViewModel.Value;
            _constructionDateSourceQualityDependentOnConstructionDateAttribute.AttributeValue = _constructionDateFormViewModel.Value;
            _constructionDateSourceRequiredIfConstructionDateAttribute.AttributeValue = _constructionDateFormViewModel.Value;
            _constructionDateSourceQualityRequiredIfConstructionDateAttribute.AttributeValue =
                _constructionDateFormViewModel.Value;

            // With no date, the picklists are not revalidated here; revalidation runs only when a
            // date is present.
            if (!_constructionDateFormViewModel.Value.HasValue) return;

            // Running validation again makes the picklists' errors reflect the date just set.
            _constructionDateSourceFormViewModel.Validate();
            _constructionDateSourceQualityFormViewModel.Validate();
        }

        private void DecommissionAttribute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Same flow as the construction handler, applied to the decommission date and its
            // three picklists.
            if (e.PropertyName != "Value") return;

            _decommissionDateSourceDependentOnDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;
            _decommissionDateSourceQualityDependentOnDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;
            _decommissionReasonDependentOnDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;
            _decommissionDateSourceRequiredIfDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;
            _decommissionDateSourceQualityRequiredIfDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;
            _decommissionReasonRequiredIfDecommissionDateAttribute.AttributeValue = _decommissionDateFormViewModel.Value;

            // Also skipped when the date is cleared.
            if (!_decommissionDateFormViewModel.Value.HasValue) return;

            _decommissionDateSourceFormViewModel.Validate();
            _decommissionDateSourceQualityFormViewModel.Validate();
            _decommissionReasonFormViewModel.Validate();
        }

        private async Task OpenSelectActivity()
        {
            // Passes the unsaved asset, both locations and the start slope geometry to the
            // selection page with a Create action.
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _geotechnicalAsset,
                StartSlopeGeometry = _startSlopeGeometry,
                StartLocation = _startLocation,
                EndLocation = _endLocation,
                EntityType = EntityType.GeotechnicalAsset,
                ActionType = ActionType.Create,
            });
        }
    }
}
