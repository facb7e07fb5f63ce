/*
 * Runs the last step of creating a condition item. It shows the measurement inputs that fit the
 * item's type, then either saves the item with a default activity or hands everything to the
 * activity selection page. Prepare takes the item, its locations and any slope geometries from the
 * navigation parameter, Initialize opens six package-scoped services, and InitializeFormInputs
 * builds inputs whose callbacks write into one of the per-type sub-type objects. SubmitAsync fills
 * status, asset and location links, then asks through ConfirmationInteraction whether to use the
 * default activity: yes leads to OnOkClicked, which writes everything, and no leads to
 * OpenSelectActivity. The services are disposed when the view disappears and rebuilt when it
 * appears again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Picklists;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem
{

    /// <summary>
    /// The generic argument ties this form to NewConditionItemDetailsNavParam, which Prepare
    /// stores. The methods below read their flags and ids from that stored parameter, so they
    /// depend on Prepare having run first.
    /// </summary>
    public class NewConditionItemCustomDetailsViewModel : FormViewModel<NewConditionItemDetailsNavParam>
    {
        /// <summary>
        /// Factories are kept instead of services because each service is bound to a package id
        /// that only arrives in Prepare. The services are also disposed when the view disappears
        /// and have to be built again when it reappears.
        /// </summary>
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;

        /// <summary>
        /// Package-scoped services built by CreateServices. They are null between construction and
        /// Initialize, and they are disposed objects between ViewDisappeared and the next
        /// ViewAppearing.
        /// </summary>
        private ActivitiesService _activitiesService;
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private ConditionItemsService _conditionItemsService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        /// <summary>
        /// Becomes true once ViewDisappeared has disposed the services and stays true until
        /// CreateServices runs again. ViewAppearing checks it, so the services are rebuilt only
        /// after they were disposed and not on the first appearance after Initialize.
        /// </summary>
        private bool _servicesDisposed;

        /// <summary>
        /// Navigation parameter from Prepare. Its flags are CreateEnd, IsLocatedByMidPoint,
        /// ParentHasEndLocation and the three CreateXSlopeGeometry flags. They decide which
        /// locations and slope geometries SubmitAsync links, OnOkClicked saves and
        /// AssignConditionItem copies.
        /// </summary>
        private NewConditionItemDetailsNavParam _parameters;

        /// <summary>
        /// One object per condition item sub-type, all created up front and never replaced. Only
        /// the object matching the type's picklist value receives input values and the shared
        /// fields. OpenSelectActivity still passes all of them on, so the next page receives every
        /// object, whether filled or not.
        /// </summary>
        private readonly AnimalBurrowing _animalBurrowing = new AnimalBurrowing();
        private readonly CableTrench _cableTrench = new CableTrench();
        private readonly CrackedPavement _crackedPavement = new CrackedPavement();
        private readonly Desiccation _desiccation = new Desiccation();
        private readonly DislocatedBarrier _dislocatedBarrier = new DislocatedBarrier();
        private readonly DislocatedTrees _dislocatedTrees = new DislocatedTrees();
        private readonly DistortedStructure _distortedStructure = new DistortedStructure();
        private readonly Erosion _erosion = new Erosion();
        private readonly GeneralDefect _generalDefect = new GeneralDefect();
        private readonly GeneralHazard _generalHazard = new GeneralHazard();
        private readonly HighMoistureContent _highMoistureContent = new HighMoistureContent();
        private readonly HydrophilicVegetation _hydrophilicVegetation = new HydrophilicVegetation();
        private readonly LandfillProximity _landfillProximity = new LandfillProximity();
        private readonly Leachate _leachate = new Leachate();
        private readonly Marshy _marshy = new Marshy();
        private readonly PlanarFailure _planarFailure = new PlanarFailure();
        private readonly Ponding _ponding = new Ponding();
        private readonly PoorBackfilledExcavation _poorBackfilledExcavation = new PoorBackfilledExcavation();
        private readonly Ravelling _ravelling = new Ravelling();
        private readonly Repair _repair = new Repair();
        private readonly Seepage _seepage = new Seepage();
        private readonly Slip _slip = new Slip();
        private readonly SlopeBulge _slopeBulge = new SlopeBulge();
        private readonly Subsidence _subsidence = new Subsidence();
        private readonly TensionCracks _tensionCracks = new TensionCracks();
        private readonly Terracing _terracing = new Terracing();
        private readonly ToeDebris _toeDebris = new ToeDebris();
        private readonly UnbackfilledExcavation _unbackfilledExcavation = new UnbackfilledExcavation();
        private readonly WedgeBlockFailure _wedgeBlockFailure = new WedgeBlockFailure();

        /// <summary>
        /// The item being created. The constructor makes a local placeholder, but Prepare replaces
        /// it with the parameter's ConditionItem. From then on this field and
        /// _parameters.ConditionItem are the same object, so edits made here are visible through
        /// the parameter.
        /// </summary>
        private ConditionItem _conditionItem;
        /// <summary>
        /// Picklist entry for the item's type, loaded in InitializeFormInputs. Its Value string
        /// selects the branch in InitializeFormInputs, ViewAppeared, OnOkClicked and
        /// OpenSelectActivity, so all four switches must use exactly the same spelled values.
        /// </summary>
        private Picklist _conditionItemType;
        /// <summary>
        /// Start, mid and end locations of the condition item itself, taken from the parameter.
        /// SubmitAsync links their ids and OnOkClicked saves them, following the same flag rules in
        /// both places.
        /// </summary>
        private LocationExtended _startLocation;
        private LocationExtended _midLocation;
        private LocationExtended _endLocation;
        /// <summary>
        /// Locations for new slope geometries. The parameter does not supply them: SubmitAsync
        /// builds each one as a copy of the matching item location when its CreateXSlopeGeometry
        /// flag is set, and otherwise it stays null.
        /// </summary>
        private LocationExtended _startSlopeLocation;
        private LocationExtended _midSlopeLocation;
        private LocationExtended _endSlopeLocation;
        /// <summary>
        /// Slope geometry objects from the parameter. SubmitAsync fills status, asset and location
        /// only for those whose create flag is set, and OnOkClicked saves only those.
        /// </summary>
        private SlopeGeometryExtended _startSlopeGeometry;
        private SlopeGeometryExtended _midSlopeGeometry;
        private SlopeGeometryExtended _endSlopeGeometry;

        /// <summary>
        /// Each ConfirmationMessage raised here carries a callback that receives the user's yes or
        /// no. Work that depends on the answer therefore runs later, after the raising method has
        /// already returned.
        /// </summary>
        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        /// <summary>
        /// Input view models are held in fields shared across types, because a page builds inputs
        /// for only its one type. For example, _lengthForm holds the length input of whichever type
        /// is shown. Fields that the current type does not use stay null.
        /// </summary>
        private FormNumberViewModel<double?> _densityForm;

        private FormNumberViewModel<double?> _lengthForm;
        private FormNumberViewModel<double?> _breadthForm;
        private FormNumberViewModel<double?> _depthForm;

        private FormNumberViewModel<double?> _misalignHorizontalForm;
        private FormNumberViewModel<double?> _misalignVerticalForm;
        private FormNumberViewModel<double?> _angularDistortionForm;

        private FormNumberViewModel<double?> _flowRateForm;

        private FormNumberViewModel<double?> _failedMaterialForm;

        public NewConditionItemCustomDetailsViewModel(IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory, ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory, IInventoryItemsServiceFactory inventoryItemsServiceFactory, IConditionItemsServiceFactory conditionItemsServiceFactory, 
            ILocationsServiceFactory locationsServiceFactory, IPicklistsServiceFactory picklistsServiceFactory) : base(navigationService)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            // The title and editing flag are set before Prepare, so they hold from the first
            // binding onward.
            FormTitle = "Create new condition item";
            IsEditing = true;
            // Placeholder item marked local. It is used only until Prepare replaces it with the
            // parameter's item.
            _conditionItem = new ConditionItem
            {
                IsLocal = true
            };
        }

        /// <summary>
        /// Only copies references out of the parameter. The three slope locations stay null until
        /// SubmitAsync builds them. Because _conditionItem becomes the parameter's own
        /// ConditionItem, later field edits in this class change the object the previous page
        /// built.
        /// </summary>
        public override void Prepare(NewConditionItemDetailsNavParam parameter)
        {
            base.Prepare();
            _parameters = parameter;
            _conditionItem = _parameters.ConditionItem;
            _startLocation = _parameters.StartLocation;
            _midLocation = _parameters.MidLocation;
            _endLocation = _parameters.EndLocation;
            _startSlopeGeometry = _parameters.StartSlopeGeometry;
            _midSlopeGeometry = _parameters.MidSlopeGeometry;
            _endSlopeGeometry = _parameters.EndSlopeGeometry;
        }

        public override async Task Initialize()
        {
            // Services are created before base.Initialize runs, so they already exist for anything
            // it starts. CreateServices reads _parameters, which MvvmCross sets through Prepare
            // before calling Initialize.
            CreateServices();

            await base.Initialize();
        }

        public override void ViewDisappeared()
        {
            // All six services are disposed together, and the flag is set afterwards.
            // ViewAppearing relies on this flag to rebuild them, since Initialize does not run
            // again for this view model.
            _activitiesService.Dispose();
            _slopeGeometriesService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _servicesDisposed = true;

            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            // Every service is bound to the same package id from the parameter, so Prepare must
            // have run. Resetting the flag at the end marks the whole set as usable again.
            _activitiesService = _activitiesServiceFactory.Create(_parameters.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameters.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameters.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameters.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameters.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameters.PackageId);
            _servicesDisposed = false;
        }

        /// <summary>
        /// Copies position and referencing data from origin into target field by field. GpsEasting
        /// and GpsNorthing are read with .Value, so the origin must have both. The optional values
        /// below are copied only when present, leaving the target's own values otherwise.
        /// </summary>
        private void AssignLocation(Location targetLocation, Location originLocation)
        {
            // useful for keeping the Id's of the path's location so that we don't update the actual path's locations
            targetLocation.GpsEasting = originLocation.GpsEasting.Value;
            targetLocation.GpsNorthing = originLocation.GpsNorthing.Value;
            // The OS pair and the IAMS pair are copied only when both halves are present. For
            // example, an OS easting of 500 with a null OS northing leaves both target OS values
            // as they were.
            if (originLocation.SnapEastingOS != null && originLocation.SnapNorthingOS != null)
            {
                targetLocation.SnapEastingOS = originLocation.SnapEastingOS.Value;
                targetLocation.SnapNorthingOS = originLocation.SnapNorthingOS.Value;
            }
            if (originLocation.SnapEastingIAMS != null && originLocation.SnapNorthingIAMS != null)
            {
                targetLocation.SnapEastingIAMS = originLocation.SnapEastingIAMS.Value;
                targetLocation.SnapNorthingIAMS = originLocation.SnapNorthingIAMS.Value;
            }
            if (originLocation.Chainage != null)
            {
                targetLocation.Chainage = originLocation.Chainage.Value;
            }
            // From here on, values are copied as they are, including nulls, so these target fields
            // are overwritten even when the origin has no value.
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
        /// Copies the shared fields from the base item into a typed sub-type object just before it
        /// is saved or handed on. The measurement values the inputs wrote into the sub-type object
        /// are kept. Identity, status, start data, asset links, minimum distances and descriptions
        /// come from conditionItem. End data, length and mid location depend on the parameter's
        /// flags below.
        /// </summary>
        private void AssignConditionItem<T>(T childConditionItem, ConditionItem conditionItem) where T : ConditionItem
        {
            childConditionItem.Id = conditionItem.Id;
            childConditionItem.VisibleId = conditionItem.VisibleId;
            childConditionItem.Status = conditionItem.Status;
            childConditionItem.Type = conditionItem.Type;
            childConditionItem.StartLocation = conditionItem.StartLocation;
            childConditionItem.StartEasting = conditionItem.StartEasting;
            childConditionItem.StartNorthing = conditionItem.StartNorthing;
            childConditionItem.StartChainage = conditionItem.StartChainage;
            childConditionItem.Geometry = conditionItem.Geometry;
            childConditionItem.Offset = conditionItem.Offset;
            childConditionItem.GeotechnicalAsset = conditionItem.GeotechnicalAsset;
            childConditionItem.InventoryItem = conditionItem.InventoryItem;
            childConditionItem.MinDistanceRunning = conditionItem.MinDistanceRunning;
            childConditionItem.MinDistanceCommsCable = conditionItem.MinDistanceCommsCable;
            childConditionItem.MinDistanceHardshoulder = conditionItem.MinDistanceHardshoulder;
            childConditionItem.MinDistanceInhabited = conditionItem.MinDistanceInhabited;
            childConditionItem.MinDistanceSafetyBarrier = conditionItem.MinDistanceSafetyBarrier;
            childConditionItem.MinDistanceNonInhabited = conditionItem.MinDistanceNonInhabited;
            childConditionItem.MinDistanceCommsCabiner = conditionItem.MinDistanceCommsCabiner;
            childConditionItem.MinDistanceStructure = conditionItem.MinDistanceStructure;
            childConditionItem.MinDistanceDrainage = conditionItem.MinDistanceDrainage;
            childConditionItem.MinDistancePylon = conditionItem.MinDistancePylon;
            childConditionItem.MinDistanceBoundary = conditionItem.MinDistanceBoundary;
            childConditionItem.MinDistanceOther = conditionItem.MinDistanceOther;
            childConditionItem.DescriptionOther = conditionItem.DescriptionOther;
            childConditionItem.Description = conditionItem.Description;
            childConditionItem.ReviewRequired = conditionItem.ReviewRequired;
            // Length starts at zero and is replaced only by the branches below. An item that is
            // neither created with an end nor located by midpoint keeps 0.
            childConditionItem.ItemLength = 0m;
            childConditionItem.IsLocal = conditionItem.IsLocal;

            // if the condition item has been created using one location only
            if (_parameters.CreateEnd)
            {
                // Length is the distance between the two chainages regardless of direction. Start
                // 100 and end 120.5 give 20.5, and start 120.5 with end 100 also gives 20.5. If
                // either chainage is missing, the length stays 0 while the end data below is still
                // copied.
                if (conditionItem.EndChainage != null && conditionItem.StartChainage != null)
                    childConditionItem.ItemLength = Math.Abs(conditionItem.EndChainage.Value - conditionItem.StartChainage.Value);

                // set the end of the param with the condition items data
                childConditionItem.EndLocation = conditionItem.EndLocation;
                childConditionItem.EndEasting = conditionItem.EndEasting;
                childConditionItem.EndNorthing = conditionItem.EndNorthing;
                childConditionItem.EndChainage = conditionItem.EndChainage;
            }

            // This branch runs after the CreateEnd branch, so when both flags are set its length
            // and end values are the ones kept. Here the length is taken as stored on
            // conditionItem instead of being computed from chainages.
            if (_parameters.IsLocatedByMidPoint)
            {
                childConditionItem.ItemLength = conditionItem.ItemLength;
                childConditionItem.EndLocation = conditionItem.EndLocation;
                childConditionItem.EndEasting = conditionItem.EndEasting;
                childConditionItem.EndNorthing = conditionItem.EndNorthing;
                childConditionItem.EndChainage = conditionItem.EndChainage;

                // MidLocation is copied only in this branch. A sub-type object for an item not
                // located by midpoint keeps its own MidLocation.
                childConditionItem.MidLocation = conditionItem.MidLocation;
            }
        }

        /// <summary>
        /// Prepares every object for saving but writes nothing through the services itself. Saving
        /// happens only in OnOkClicked, when the user accepts the default activity. Otherwise the
        /// prepared objects go to the activity selection page. The confirmation callback runs after
        /// this method has returned.
        /// </summary>
        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            // Status is looked up by the name string that nameof produces, Preliminary. The same
            // picklist id is given to the item and to every new slope geometry.
            var preliminaryStatus = await _picklistsService.GetPicklistAsync(nameof(Statuses.Preliminary));

            // Stays Guid.Empty for any parent type other than the two handled below, and the new
            // slope geometries then receive the empty id.
            Guid geotechnicalAssetId = Guid.Empty;

            switch (_parameters.ParentType)
            {
                case EntityType.GeotechnicalAsset:
                    // parent is the geotechnical asset itself
                    geotechnicalAssetId = _parameters.ParentId;
                    break;
                case EntityType.InventoryItem:
                    // For an inventory item parent, the asset comes from that item's
                    // GeotechnicalAsset, read with .Value, so the inventory item must carry an
                    // asset id.
                    var parentInventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_parameters.ParentId);
                    geotechnicalAssetId = parentInventoryItem.GeotechnicalAsset.Value;
                    break;
            }

            // when having to create new slope geometries with condition item
            if (_parameters.CreateStartSlopeGeometry)
            {
                // Each new slope geometry gets a fresh location copied from the matching item
                // location, so it does not share the item's location object. Its Location field
                // takes the id the new object carries. Mid and end below work the same way, each
                // needing its item location to be non-null.
                _startSlopeGeometry.Status = preliminaryStatus.Id;
                _startSlopeGeometry.GeotechnicalAsset = geotechnicalAssetId;
                _startSlopeLocation = new LocationExtended();
                AssignLocation(_startSlopeLocation, _startLocation);
                _startSlopeGeometry.Location = _startSlopeLocation.Id;
            }
            if (_parameters.CreateMidSlopeGeometry)
            {
                _midSlopeGeometry.Status = preliminaryStatus.Id;
                _midSlopeGeometry.GeotechnicalAsset = geotechnicalAssetId;
                _midSlopeLocation = new LocationExtended();
                AssignLocation(_midSlopeLocation, _midLocation);
                _midSlopeGeometry.Location = _midSlopeLocation.Id;
            }
            if (_parameters.CreateEndSlopeGeometry)
            {
                _endSlopeGeometry.Status = preliminaryStatus.Id;
                _endSlopeGeometry.GeotechnicalAsset = geotechnicalAssetId;
                _endSlopeLocation = new LocationExtended();
                AssignLocation(_endSlopeLocation, _endLocation);
                _endSlopeGeometry.Location = _endSlopeLocation.Id;
            }

            // Location links follow three cases. Located by midpoint without a parent end
            // location: only MidLocation is set. Located by midpoint with a parent end location:
            // mid, end and start are all set. Not located by midpoint: start is set, plus end when
            // CreateEnd is true.
            if (_parameters.IsLocatedByMidPoint)
            {
                // The null-conditional operator leaves MidLocation null when no mid location was
                // passed.
                _conditionItem.MidLocation = _midLocation?.Id;

                // if the parent has an end location, add it as well
                if (_parameters.ParentHasEndLocation)
                {
                    // The end id is linked here only when the parent has an end location.
                    // Otherwise the item's end is left as the parameter gave it, unless CreateEnd
                    // sets it below.
                    _conditionItem.EndLocation = _endLocation.Id;
                }
            }

            // Start is skipped only in the midpoint-without-end case, where the item is placed by
            // its mid location alone.
            if (!_parameters.IsLocatedByMidPoint || _parameters.ParentHasEndLocation)
            {
                _conditionItem.StartLocation = _startLocation.Id;
            }
            // CreateEnd is checked independently of the midpoint branch. If both apply, the end id
            // is written twice with the same value.
            if (_parameters.CreateEnd)
            {
                _conditionItem.EndLocation = _endLocation.Id;
            }

            // Status is set after the location links and overwrites whatever status the previous
            // page left on the item.
            _conditionItem.Status = preliminaryStatus.Id;

            // Looks up a default activity for this item id and entity type. A null result skips
            // the question and goes straight to activity selection.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_conditionItem.Id, EntityType.ConditionItem);
            if (defaultActivity != null)
            {
                // The activity's type picklist value is used only to build the message text.
                // defaultActivity.Type must be set, because it is read with .Value.
                var defaultActivityType = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                // The template receives the activity's visible id, type value and date as format
                // arguments 0, 1 and 2, in that order.
                var confirmation = new ConfirmationMessage()
                {
                    Message = string.Format(Models.Confirmations.Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, defaultActivityType.Value, defaultActivity.Date),
                    ConfirmationCallback = async (ok) =>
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
                // Raising only asks the view to show the dialog, and SubmitAsync then returns.
                // Saving or navigation happens in the callback once the user answers.
                _confirmationInteraction.Raise(confirmation);
            }
            else
            {
                await OpenSelectActivity();
            }
        }

        /// <summary>
        /// Asks before cancelling. On confirmation it closes this page and opens the condition item
        /// list for the same package and parent. On refusal nothing changes and the form stays
        /// open.
        /// </summary>
        public override async Task CancelAsync()
        {
            // NoText relabels the refusing button as Cancel.
            var confirmation = new ConfirmationMessage()
            {
                Message = Models.Confirmations.Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async (ok) =>
                {
                    if (ok)
                    {
                        // Closing comes before navigating, so this page leaves the stack before
                        // the list opens.
                        await _navigationService.Close(this);
                        await _navigationService.Navigate<ConditionItemsViewModel, ConditionItemsNavParam>(new ConditionItemsNavParam
                        {
                            PackageId = _parameters.PackageId,
                            ParentId = _parameters.ParentId,
                            ParentVisibleId = _parameters.ParentVisibleId,
                            ParentType = _parameters.ParentType
                        });
                    }
                }
            };
            _confirmationInteraction.Raise(confirmation);
        }

        /// <summary>
        /// Builds the inputs for the item's type from scratch on each call, replacing FormInputs.
        /// Each input's callback writes its value straight into the matching sub-type object,
        /// converting double? to decimal?. For example, 12.5 becomes 12.5m and an empty input
        /// becomes null. Types without a case, including the four that ViewAppeared submits at
        /// once, end with an empty list.
        /// </summary>
        public override async Task InitializeFormInputs()
        {
            FormInputs = new List<IFormInputViewModel>();

            // The item's Type must be set, since its picklist id is read with .Value.
            // _picklistsService must already exist, which CreateServices provides.
            _conditionItemType = await _picklistsService.GetPicklistAsync(_conditionItem.Type.Value);

            switch (_conditionItemType.Value)
            {
               // Each case follows the same pattern: create the inputs, store them in the shared
               // fields, then add them to FormInputs in the order they appear. The range 0 to
               // 10000 is inclusive, so 0 and 10000 pass the attribute while 10000.01 and -1 fail
               // it. A null value passes RangeAttribute.
               case "Animal Burrowing":
                    // The range and the two fraction digits are the same for every numeric input
                    // below. Only the label and the target property change from case to case.
                    _densityForm = new FormNumberViewModel<double?>("Density (no. per m²)", false, value => _animalBurrowing.Density = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_densityForm);
                    break;
                // Length, breadth and depth go to the cable trench object. The same three-input
                // shape recurs for most of the area defects below, each writing into its own
                // sub-type object.
                case "Cable Trench":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _cableTrench.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _cableTrench.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _cableTrench.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                case "Cracked Pavement":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _crackedPavement.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _crackedPavement.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _crackedPavement.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                // Desiccation is the one case with four inputs of two kinds: the three dimensions
                // plus a density.
                case "Desiccation":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _desiccation.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _desiccation.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _desiccation.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _densityForm = new FormNumberViewModel<double?>("Density (no. per m²)", false, value => _desiccation.Density = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    FormInputs.Add(_densityForm);
                    break;
                // Misalignments are entered in metres and the distortion in degrees, all under the
                // same 0 to 10000 range.
                case "Dislocated Barrier":
                    _misalignHorizontalForm = new FormNumberViewModel<double?>("Horizontal misalignment (m)", false, value => _dislocatedBarrier.MisalignHorizontal = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _misalignVerticalForm = new FormNumberViewModel<double?>("Vertical misalignment (m)", false, value => _dislocatedBarrier.MisalignVertical = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _angularDistortionForm = new FormNumberViewModel<double?>("Angular distortion (°)", false, value => _dislocatedBarrier.AngularDistortion = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_misalignHorizontalForm);
                    FormInputs.Add(_misalignVerticalForm);
                    FormInputs.Add(_angularDistortionForm);
                    break;
                // Dislocated Trees and Distorted Structure each take a single angular distortion
                // input, written to their own objects.
                case "Dislocated Trees":
                    _angularDistortionForm = new FormNumberViewModel<double?>("Angular distortion (°)", false, value => _dislocatedTrees.AngularDistortion = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_angularDistortionForm);
                    break;
                case "Distorted Structure":
                    _angularDistortionForm = new FormNumberViewModel<double?>("Angular distortion (°)", false, value => _distortedStructure.AngularDistortion = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_angularDistortionForm);
                    break;
                case "Erosion":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _erosion.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        // This is the only input given a starting Value, read from
                        // _erosion.Length. The other inputs are created without one.
                        FractionDigits = 2,
                        Value = (double?)_erosion.Length
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _erosion.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _erosion.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                case "General Defect":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _generalDefect.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _generalDefect.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _generalDefect.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                case "General Hazard":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _generalHazard.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _generalHazard.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _generalHazard.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                // Leachate and Seepage each take only a flow rate, written to their own objects.
                case "Leachate":
                    _flowRateForm = new FormNumberViewModel<double?>("Flow rate (litres/min)", false, value => _leachate.FlowRate = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_flowRateForm);
                    break;
                // Failed material is added before the three dimensions, here and for Wedge Block
                // Failure, so it appears first on the form.
                case "Planar Failure":
                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)", false, value => _planarFailure.FailedMaterial = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _planarFailure.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _planarFailure.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _planarFailure.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_failedMaterialForm);
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                case "Ponding":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _ponding.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _ponding.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _ponding.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                case "Poor Backfilled Excavation":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _poorBackfilledExcavation.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _poorBackfilledExcavation.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _poorBackfilledExcavation.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                // Ravelling, Slope Bulge and Toe Debris each take only the volume of failed
                // material.
                case "Ravelling":
                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)", false, value => _ravelling.FailedMaterial = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_failedMaterialForm);
                    break;
                case "Repair":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _repair.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _repair.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _repair.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                case "Seepage":
                    _flowRateForm = new FormNumberViewModel<double?>("Flow rate(litres / min)", false, value => _seepage.FlowRate = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_flowRateForm);
                    break;
                case "Slip":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _slip.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _slip.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _slip.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                case "Slope Bulge":
                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)", false, value => _slopeBulge.FailedMaterial = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_failedMaterialForm);
                    break;
                case "Subsidence":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _subsidence.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _subsidence.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _subsidence.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                case "Tension Cracks":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _tensionCracks.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _tensionCracks.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _tensionCracks.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                // Terracing takes depth alone, without length or breadth.
                case "Terracing":
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _terracing.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_depthForm);
                    break;
                case "Toe Debris":
                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)", false, value => _toeDebris.FailedMaterial = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_failedMaterialForm);
                    break;
                case "Unbackfilled Excavation":
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _unbackfilledExcavation.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _unbackfilledExcavation.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _unbackfilledExcavation.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
                // Same four inputs in the same order as Planar Failure, written to the wedge block
                // failure object.
                case "Wedge Block Failure":
                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)", false, value => _wedgeBlockFailure.FailedMaterial = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)", false, value => _wedgeBlockFailure.Length = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)", false, value => _wedgeBlockFailure.Breadth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)", false, value => _wedgeBlockFailure.Depth = (decimal?)value, new List<ValidationAttribute>()
                    {
                        new RangeAttribute(0d, 10000d)
                    })
                    {
                        FractionDigits = 2
                    };
                    FormInputs.Add(_failedMaterialForm);
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    break;
            }
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // The flag check skips the first appearance, when Initialize has just created the
            // services, and rebuilds them only after a disposal.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        /// <summary>
        /// The switch below reads _conditionItemType, so InitializeFormInputs must have set it
        /// before the view appears.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // condition items without extra inputs are submitted straight away
            switch (_conditionItemType.Value)
            {
                // These four types have no case in InitializeFormInputs and get no inputs.
                // SubmitAsync is called without await, so ViewAppeared returns while it runs and
                // the confirmation dialog appears afterwards.
                case "High Moisture Content":
                case "Hydrophilic Vegetation":
                case "Landfill Proximity":
                case "Marshy":
                    SubmitAsync();
                    break;
            }
        }

        /// <summary>
        /// Runs only after the user accepts the default activity, and it is where everything is
        /// written through the services. The order is: new slope geometries with their activity
        /// links and locations, the item's own locations, the typed item, the activity link to the
        /// item, then navigation. Its location rules repeat those SubmitAsync used when setting
        /// ids, so each saved location matches a linked id.
        /// </summary>
        private async Task OnOkClicked(Activity defaultActivity)
        {
            // first take care of the possible new slope geometries and location
            if (_parameters.CreateStartSlopeGeometry)
            {
                // Each slope geometry is saved first, then linked to the default activity by both
                // Ids, then its location is saved. The same sequence repeats for mid and end.
                await _slopeGeometriesService.AddSlopeGeometryAsync(_startSlopeGeometry);

                // link the default activity to the slope geometry
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _startSlopeGeometry.Id, EntityType.SlopeGeometry, false);

                await _locationsService.AddLocationAsync(_startSlopeLocation);
            }
            if (_parameters.CreateMidSlopeGeometry)
            {
                await _slopeGeometriesService.AddSlopeGeometryAsync(_midSlopeGeometry);

                // link the default activity to the slope geometry
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _midSlopeGeometry.Id, EntityType.SlopeGeometry, false);

                await _locationsService.AddLocationAsync(_midSlopeLocation);
            }
            if (_parameters.CreateEndSlopeGeometry)
            {
                await _slopeGeometriesService.AddSlopeGeometryAsync(_endSlopeGeometry);

                // link the default activity to the slope geometry
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _endSlopeGeometry.Id, EntityType.SlopeGeometry, false);

                await _locationsService.AddLocationAsync(_endSlopeLocation);
            }

            // Same three cases as in SubmitAsync. Midpoint alone saves the mid location. Midpoint
            // with a parent end adds end and start. Otherwise start is saved, plus end when
            // CreateEnd is set.
            if (_parameters.IsLocatedByMidPoint)
            {
                await _locationsService.AddLocationAsync(_midLocation);
                if (_parameters.ParentHasEndLocation)
                {
                    await _locationsService.AddLocationAsync(_endLocation);
                }
            }

            if (!_parameters.IsLocatedByMidPoint || _parameters.ParentHasEndLocation)
            {
                await _locationsService.AddLocationAsync(_startLocation);
            }

            if (_parameters.CreateEnd)
            {
                await _locationsService.AddLocationAsync(_endLocation);
            }

            // save the condition item sub-type
            switch (_conditionItemType.Value)
            {
                // Each known type first gets the shared fields through AssignConditionItem, then
                // is saved as its sub-type object together with the values the inputs wrote. For
                // example, a Cable Trench is saved as _cableTrench with the item's Id and its
                // length, breadth and depth.
                case "Animal Burrowing":
                    AssignConditionItem(_animalBurrowing, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_animalBurrowing);
                    break;
                case "Cable Trench":
                    AssignConditionItem(_cableTrench, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_cableTrench);
                    break;
                case "Cracked Pavement":
                    AssignConditionItem(_crackedPavement, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_crackedPavement);
                    break;
                case "Desiccation":
                    AssignConditionItem(_desiccation, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_desiccation);
                    break;
                case "Dislocated Barrier":
                    AssignConditionItem(_dislocatedBarrier, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_dislocatedBarrier);
                    break;
                case "Dislocated Trees":
                    AssignConditionItem(_dislocatedTrees, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_dislocatedTrees);
                    break;
                case "Distorted Structure":
                    AssignConditionItem(_distortedStructure, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_distortedStructure);
                    break;
                case "Erosion":
                    AssignConditionItem(_erosion, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_erosion);
                    break;
                case "General Defect":
                    AssignConditionItem(_generalDefect, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_generalDefect);
                    break;
                case "General Hazard":
                    AssignConditionItem(_generalHazard, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_generalHazard);
                    break;
                // The four types without inputs still go through AssignConditionItem, so they are
                // saved with the shared fields and the length and end data.
                case "High Moisture Content":
                    AssignConditionItem(_highMoistureContent, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_highMoistureContent);
                    break;
                case "Hydrophilic Vegetation":
                    AssignConditionItem(_hydrophilicVegetation, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_hydrophilicVegetation);
                    break;
                case "Landfill Proximity":
                    AssignConditionItem(_landfillProximity, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_landfillProximity);
                    break;
                case "Leachate":
                    AssignConditionItem(_leachate, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_leachate);
                    break;
                case "Marshy":
                    AssignConditionItem(_marshy, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_marshy);
                    break;
                case "Planar Failure":
                    AssignConditionItem(_planarFailure, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_planarFailure);
                    break;
                case "Ponding":
                    AssignConditionItem(_ponding, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_ponding);
                    break;
                case "Poor Backfilled Excavation":
                    AssignConditionItem(_poorBackfilledExcavation, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_poorBackfilledExcavation);
                    break;
                case "Ravelling":
                    AssignConditionItem(_ravelling, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_ravelling);
                    break;
                case "Repair":
                    AssignConditionItem(_repair, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_repair);
                    break;
                case "Seepage":
                    AssignConditionItem(_seepage, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_seepage);
                    break;
                case "Slip":
                    AssignConditionItem(_slip, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_slip);
                    break;
                case "Slope Bulge":
                    AssignConditionItem(_slopeBulge, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_slopeBulge);
                    break;
                case "Subsidence":
                    AssignConditionItem(_subsidence, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_subsidence);
                    break;
                case "Tension Cracks":
                    AssignConditionItem(_tensionCracks, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_tensionCracks);
                    break;
                case "Terracing":
                    AssignConditionItem(_terracing, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_terracing);
                    break;
                case "Toe Debris":
                    AssignConditionItem(_toeDebris, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_toeDebris);
                    break;
                case "Unbackfilled Excavation":
                    AssignConditionItem(_unbackfilledExcavation, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_unbackfilledExcavation);
                    break;
                case "Wedge Block Failure":
                    AssignConditionItem(_wedgeBlockFailure, _conditionItem);
                    await _conditionItemsService.AddConditionItemAsync(_wedgeBlockFailure);
                    break;
                // A type without a case is saved as the plain item, with no sub-type fields and
                // without the length and end handling that AssignConditionItem does.
                default:
                    await _conditionItemsService.AddConditionItemAsync(_conditionItem);
                    break;
            }

            // _parameters.ConditionItem has been the same object as _conditionItem since Prepare,
            // and each sub-type object received the same Id. The link therefore points at the
            // record saved above.
            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _parameters.ConditionItem.Id, EntityType.ConditionItem, false);

            // Opens the contents page of the new item by its Id. This page is not closed here.
            await _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(new ConditionItemContentsNavParam
            {
                PackageId = _parameters.PackageId,
                ConditionItemId = _conditionItem.Id
            });
        }

        /// <summary>
        /// Used when there is no default activity or the user declines it. Copies the shared fields
        /// into the current type's sub-type object, then hands every prepared object and flag to
        /// the activity selection page. Nothing is written through the services here.
        /// </summary>
        private async Task OpenSelectActivity()
        {
            // Same type list as OnOkClicked but without a default case. For an unlisted type no
            // sub-type object is filled, and only _conditionItem carries the data.
            switch (_conditionItemType.Value)
            {
                case "Animal Burrowing":
                    AssignConditionItem(_animalBurrowing, _conditionItem);
                    break;
                case "Cable Trench":
                    AssignConditionItem(_cableTrench, _conditionItem);
                    break;
                case "Cracked Pavement":
                    AssignConditionItem(_crackedPavement, _conditionItem);
                    break;
                case "Desiccation":
                    AssignConditionItem(_desiccation, _conditionItem);
                    break;
                case "Dislocated Barrier":
                    AssignConditionItem(_dislocatedBarrier, _conditionItem);
                    break;
                case "Dislocated Trees":
                    AssignConditionItem(_dislocatedTrees, _conditionItem);
                    break;
                case "Distorted Structure":
                    AssignConditionItem(_distortedStructure, _conditionItem);
                    break;
                case "Erosion":
                    AssignConditionItem(_erosion, _conditionItem);
                    break;
                case "General Defect":
                    AssignConditionItem(_generalDefect, _conditionItem);
                    break;
                case "General Hazard":
                    AssignConditionItem(_generalHazard, _conditionItem);
                    break;
                // The four types submitted from ViewAppeared still get the shared fields here,
                // even though they have no measurement values.
                case "High Moisture Content":
                    AssignConditionItem(_highMoistureContent, _conditionItem);
                    break;
                case "Hydrophilic Vegetation":
                    AssignConditionItem(_hydrophilicVegetation, _conditionItem);
                    break;
                case "Landfill Proximity":
                    AssignConditionItem(_landfillProximity, _conditionItem);
                    break;
                case "Leachate":
                    AssignConditionItem(_leachate, _conditionItem);
                    break;
                case "Marshy":
                    AssignConditionItem(_marshy, _conditionItem);
                    break;
                case "Planar Failure":
                    AssignConditionItem(_planarFailure, _conditionItem);
                    break;
                case "Ponding":
                    AssignConditionItem(_ponding, _conditionItem);
                    break;
                case "Poor Backfilled Excavation":
                    AssignConditionItem(_poorBackfilledExcavation, _conditionItem);
                    break;
                case "Ravelling":
                    AssignConditionItem(_ravelling, _conditionItem);
                    break;
                case "Repair":
                    AssignConditionItem(_repair, _conditionItem);
                    break;
                case "Seepage":
                    AssignConditionItem(_seepage, _conditionItem);
                    break;
                case "Slip":
                    AssignConditionItem(_slip, _conditionItem);
                    break;
                case "Slope Bulge":
                    AssignConditionItem(_slopeBulge, _conditionItem);
                    break;
                case "Subsidence":
                    AssignConditionItem(_subsidence, _conditionItem);
                    break;
                case "Tension Cracks":
                    AssignConditionItem(_tensionCracks, _conditionItem);
                    break;
                case "Terracing":
                    AssignConditionItem(_terracing, _conditionItem);
                    break;
                case "Toe Debris":
                    AssignConditionItem(_toeDebris, _conditionItem);
                    break;
                case "Unbackfilled Excavation":
                    AssignConditionItem(_unbackfilledExcavation, _conditionItem);
                    break;
                case "Wedge Block Failure":
                    AssignConditionItem(_wedgeBlockFailure, _conditionItem);
                    break;
            }

            // All 29 sub-type objects are passed, filled or not, alongside the slope and location
            // flags and objects. The slope location objects are null wherever SubmitAsync did not
            // build them.
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameters.PackageId,
                // ConditionItem
                ConditionItem = _conditionItem,
                AnimalBurrowing = _animalBurrowing,
                CableTrench = _cableTrench,
                CrackedPavement = _crackedPavement,
                Desiccation = _desiccation,
                DislocatedBarrier = _dislocatedBarrier,
                DislocatedTrees = _dislocatedTrees,
                DistortedStructure = _distortedStructure,
                Erosion = _erosion,
                GeneralDefect = _generalDefect,
                GeneralHazard = _generalHazard,
                HighMoistureContent = _highMoistureContent,
                HydrophilicVegetation = _hydrophilicVegetation,
                LandfillProximity = _landfillProximity,
                Leachate = _leachate,
                Marshy = _marshy,
                PlanarFailure = _planarFailure,
                Ponding = _ponding,
                PoorBackfilledExcavation = _poorBackfilledExcavation,
                Ravelling = _ravelling,
                Repair = _repair,
                Seepage = _seepage,
                Slip = _slip,
                SlopeBulge = _slopeBulge,
                Subsidence = _subsidence,
                TensionCracks = _tensionCracks,
                Terracing = _terracing,
                ToeDebris = _toeDebris,
                UnbackfilledExcavation = _unbackfilledExcavation,
                WedgeBlockFailure = _wedgeBlockFailure,
                // Slope Geometries
                CreateStartSlopeGeometry = _parameters.CreateStartSlopeGeometry,
                CreateMidSlopeGeometry = _parameters.CreateMidSlopeGeometry,
                CreateEndSlopeGeometry = _parameters.CreateEndSlopeGeometry,
                StartSlopeGeometry = _startSlopeGeometry,
                MidSlopeGeometry = _midSlopeGeometry,
                EndSlopeGeometry = _endSlopeGeometry,
                // Locations
                CreateEnd = _parameters.CreateEnd,
                IsLocatedByMidPoint = _parameters.IsLocatedByMidPoint,
                ParentHasEndLocation = _parameters.ParentHasEndLocation,
                StartLocation = _startLocation,
                MidLocation = _midLocation,
                EndLocation = _endLocation,
                // Slope Locations
                StartSlopeLocation = _startSlopeLocation,
                MidSlopeLocation = _midSlopeLocation,
                EndSlopeLocation = _endSlopeLocation,
                // Activity Data
                EntityType = EntityType.ConditionItem,
                ActionType = ActionType.AddOrShow
            });
        }
    }
}
