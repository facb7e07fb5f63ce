using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Locations.ExistingLocation;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.ViewModels.Locations.ExistingLocation
{
    /// <summary>
    /// View model for the <see cref="Views.Locations.ExistingLocation.LocationDetailsView"/> view.
    /// </summary>
    public class LocationDetailsViewModel : FormViewModel<LocationDetailsNavParam>
    {
        /// <summary>
        /// A factory to create an <see cref="ILocationsService"/>.
        /// </summary>
        private readonly ILocationsServiceFactory _locationsServiceFactory;

        /// <summary>
        /// A factory to create an <see cref="IConditionItemsService"/>.
        /// </summary>
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;

        /// <summary>
        /// A factory to create an <see cref="ISlopeGeometriesService"/>.
        /// </summary>
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;

        /// <summary>
        /// A factory to create an <see cref="IInventoryItemsService"/>.
        /// </summary>
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;

        /// <summary>
        /// A factory to create an <see cref="IGeotechnicalAssetsService"/>.
        /// </summary>
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;

        /// <summary>
        /// A factory to create an <see cref="IPicklistsService"/>.
        /// </summary>
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;

        /// <summary>
        /// A service for interacting with Locations.
        /// </summary>
        private LocationsService _locationsService;

        /// <summary>
        /// A service for interacting with Geotechnical Assets.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;

        /// <summary>
        /// A service for interacting with Slope Geometries.
        /// </summary>
        private SlopeGeometriesService _slopeGeometriesService;

        /// <summary>
        /// A service for interacting with Inventory Items.
        /// </summary>
        private InventoryItemsService _inventoryItemsService;

        /// <summary>
        /// A service for interacting with Condition Items.
        /// </summary>
        private ConditionItemsService _conditionItemsService;
        private bool _servicesDisposed;

        /// <summary>
        /// A service for interacting with Picklists.
        /// </summary>
        private PicklistsService _picklistsService;

        /// <summary>
        /// The parameter passed to <see cref="Prepare(LocationDetailsNavParam)"/>.
        /// </summary>
        private LocationDetailsNavParam _parameter;

        /// <summary>
        /// Backing field for <see cref="Location"/>.
        /// </summary>
        private LocationExtended _location;

        /// <summary>
        /// Backing field for <see cref="ParentAsset"/>.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;

        /// <summary>
        /// Backing field for <see cref="CanEditLocation"/>.
        /// </summary>
        private bool _canEditLocation;

        /// <summary>
        /// Backing field for <see cref="LocationType"/>.
        /// </summary>
        private string _locationType;

        /// <summary>
        /// Gets the command to view the parent locations.
        /// </summary>
        public IMvxAsyncCommand ViewLocationsCommand { get; private set; }

        /// <summary>
        /// Gets the command to edit the location.
        /// </summary>
        public IMvxAsyncCommand EditLocationCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to show the button to edit the location.
        /// </summary>
        public bool ShowEditLocation

            => _canEditLocation
                && (_parameter.ParentType == EntityType.GeotechnicalAsset
                    || _parameter.ParentType == EntityType.SlopeGeometry && _parameter.Type == "Intermediate"
                    || _parameter.ParentType == EntityType.InventoryItem
                    || _parameter.ParentType == EntityType.ConditionItem);

        /// <summary>
        /// Gets the location type of the current location.
        /// </summary>
        public string LocationType
        {
            // The text is stored with a "Type: " prefix. For example, "Mid" is shown as "Type:
            // Mid".
            get => _locationType;
            private set => SetProperty(ref _locationType, value);
        }

        /// <summary>
        /// Gets the subtitle of the form.
        /// </summary>
        public string Subtitle
        
            => _parameter.Type + " location";

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationDetailsViewModel"/> class.
        /// </summary>
        /// <param name="locationsServiceFactory">A factory to create an <see cref="ILocationsService"/>.</param>
        /// <param name="assetsServiceFactory">A factory to create an <see cref="IGeotechnicalAssetsService"/>.</param>
        /// <param name="slopeGeometriesServiceFactory">A factory to create an <see cref="ISlopeGeometriesService"/>.</param>
        /// <param name="inventoryItemsServiceFactory">A factory to create an <see cref="IInventoryItemsService"/>.</param>
        /// <param name="conditionItemsServiceFactory">A factory to create an <see cref="IConditionItemsService"/>.</param>
        /// <param name="picklistsServiceFactory">A factory to create an <see cref="IPicklistsService"/>.</param>
        public LocationDetailsViewModel(
            IMvxNavigationService navigationService,
            ILocationsServiceFactory locationsServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory) : base(navigationService)
        {
            _locationsServiceFactory = locationsServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;

            FormTitle = "Details";

            // The commands wrap private methods that read _parameter, so they only work after
            // Prepare has run.
            ViewLocationsCommand = new MvxAsyncCommand(() => ViewLocations());
            EditLocationCommand = new MvxAsyncCommand(() => EditLocation());
        }

        /// <summary>
        /// A method to load a location via navigation.
        /// </summary>
        /// <param name="parameter">The <see cref="LocationDetailsNavParam"/> object with navigation data.</param>
        public override void Prepare(LocationDetailsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
            // The location comes from the navigation parameter. Later it is replaced by a fresh
            // copy only on cancel.
            _location = parameter.Location;
        }

        /// <summary>
        /// A task to initialize the view model.
        /// </summary>
        /// <returns>A task.</returns>
        public override async Task Initialize()
        {
            // Every service is bound to the package id, so all reads and writes on this screen
            // stay inside that package. They are created here, before the base initialization,
            // because the form inputs need _picklistsService.
            CreateServices();
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);

            // The base initialization comes before the subtitle and edit checks, and the services
            // must already exist at that point.
            await base.Initialize();

            // Both texts come from the parameter's type. For example, type "Mid" gives "Type: Mid"
            // and the subtitle "Mid location".
            LocationType = "Type: " + _parameter.Type;
            FormSubtitle = Subtitle;

            // This check runs last because it needs the freshly created asset, geometry, item and
            // picklist services.
            await InitCanEditLocation();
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

        /// <summary>
        /// A method to run on view disappeared.
        /// </summary>
        public override void ViewDisappeared()
        {
            // The picklists service is not disposed here, unlike the other five services.
            _locationsService.Dispose();
            _assetsService.Dispose();
            _slopeGeometriesService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _servicesDisposed = true;
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        /// <summary>
        /// A method to run on a save request.
        /// </summary>
        /// <returns>A task.</returns>
        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();
            // The base submit runs first. Then the location held in _location is written as it
            // stands, and editing mode ends only after the update completes.
            await _locationsService.UpdateLocationAsync(_location);
            IsEditing = false;
        }

        /// <summary>
        /// A method to run on a cancel request.
        /// </summary>
        /// <returns>A task.</returns>
        public override async Task CancelAsync()
        {
            // Cancel throws away unsaved edits by reloading the location from the store. It then
            // re-runs Initialize so the form shows the stored values again.
            _location = await _locationsService.GetLocationAsync(_location.Id);
            // Initialize creates fresh service instances and overwrites the current ones without
            // disposing them; only the last set is disposed when the view disappears.
            await Initialize();
            IsEditing = false;
        }

        /// <summary>
        /// Build the form inputs.
        /// </summary>
        /// <returns>A task.</returns>
        public override Task InitializeFormInputs()
        {
            var newFormInputs = new List<IFormInputViewModel>
            {
                new FormInputViewModel<string>("IAM-IS segment")
                {
                    // Each input copies its starting value from _location. The form is rebuilt
                    // from _location whenever InitializeFormInputs runs again, for example after
                    // cancel.
                    Value = _location.NetworkSegmentIAMS
                },
                new FormNumberViewModel<int>(nameof(_location.Chainage), true)
                {
                    Value = (double?)_location.Chainage,
                    FractionDigits = 0
                },
                new FormNumberViewModel<int>("Easting", true)
                {
                    Value = (double?)_location.GpsEasting,
                    FractionDigits = 0
                },
                new FormNumberViewModel<int>("Northing", true)
                {
                    Value = (double?)_location.GpsNorthing,
                    FractionDigits = 0
                },
                new FormInputViewModel<string>(nameof(_location.Description))
                {
                    Value = _location.Description
                },
                new FormInputViewModel<string>("Ref point")
                {
                    Value = _location.ReferenceNonGps
                },
                new FormPicklistViewModel(LocationsPicklistGroup.ReferenceDirection.ToString(), _picklistsService,
                        "Measured direction from ref point")
                { Value = _location.ReferenceDirection },
                new FormNumberViewModel<int?>("Distance from ref point (m)")
                {
                    Value = (double?)_location.ReferenceDistance,
                    FractionDigits = 2
                },
                new FormNumberViewModel<int?>("Measured chainage (m)")
                {
                    Value = (double?)_location.RoadChainage,
                    FractionDigits = 2
                },
                new FormInputViewModel<string>("Carriageway type")
                {
                    Value = _location.CarriagewayType
                },
            };

            // The whole input list is replaced rather than updated in place, so any values bound
            // to the previous inputs are dropped.
            FormInputs = newFormInputs;

            return Task.CompletedTask;
        }

        /// <summary>
        /// A command to view the parent locations.
        /// </summary>
        /// <returns>A task.</returns>
        private async Task ViewLocations()

            => await _navigationService.Navigate<LocationsViewModel, LocationsNavParam>(
                new LocationsNavParam
                {
                    PackageId = _parameter.PackageId,
                    ParentId = _parameter.ParentId,
                    ParentVisibleId = _parameter.ParentVisibleId,
                    ParentType = _parameter.ParentType,
                    Locations = _parameter.Locations
                });

        /// <summary>
        /// A command to edit a location.
        /// </summary>
        /// <returns>A task.</returns>
        private async Task EditLocation()

            => await _navigationService.Navigate<EditLocationViewModel, EditLocationNavParam>(
                new EditLocationNavParam
                {
                    PackageId = _parameter.PackageId,
                    Location = _parameter.Location,
                    LocationType = _parameter.Type,
                    ParentType = _parameter.ParentType,
                    ParentId = _parameter.ParentId
                });

        /// <summary>
        /// A method to decide whether this location can be edited.
        /// </summary>
        /// <returns>A task.</returns>
        private async Task InitCanEditLocation()
        {
            // Editability depends on the parent type; the four checks below are exclusive because
            // ParentType holds one value. Any other parent type leaves _canEditLocation false, so
            // ShowEditLocation stays false.
            if (_parameter.ParentType == EntityType.GeotechnicalAsset)
            {
                var asset = await _assetsService.GetAssetAsync(_parameter.ParentId);
                // The asset's Status holds a picklist id, not a name, so the picklist entry is
                // fetched to compare its Value with the Rejected status name. Status must have a
                // value here or the ".Value" access throws.
                var rejectedStatus = await _picklistsService.GetPicklistAsync(asset.Status!.Value);

                // An asset location is editable only while the asset's inspection is in progress
                // and the asset is not rejected. Rejection is checked only for this parent type;
                // the other branches check only the inspection status of the owning asset.
                _canEditLocation = asset.InspectionStatus == InspectionStatus.InProgress
                    && rejectedStatus.Value != Statuses.Rejected.ToString();
            }

            // A slope geometry has no inspection status of its own, so the check climbs to its
            // owning asset. The show rule then further limits editing to "Intermediate" locations
            // of a slope geometry.
            if (_parameter.ParentType == EntityType.SlopeGeometry)
            {
                var slopeGeometry = await _slopeGeometriesService.GetSlopeGeometryAsync(_parameter.ParentId);

                _parentAsset = await _assetsService.GetAssetAsync(slopeGeometry.GeotechnicalAsset!.Value);

                _canEditLocation = _parentAsset.InspectionStatus == InspectionStatus.InProgress;
            }

            if (_parameter.ParentType == EntityType.InventoryItem)
            {
                var inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_parameter.ParentId);

                _parentAsset = await _assetsService.GetAssetAsync(inventoryItem.GeotechnicalAsset!.Value);

                // When the item has a mid location, only the "Mid" location may be edited; when it
                // has none, any of its locations may be. For example, an item with a mid location
                // viewed as type "Start" gives false even while the inspection is in progress.
                _canEditLocation = _parentAsset.InspectionStatus == InspectionStatus.InProgress
                    && (inventoryItem.MidLocation != null && _parameter.Type == "Mid" || inventoryItem.MidLocation == null);
            }

            if (_parameter.ParentType == EntityType.ConditionItem)
            {
                var conditionItem = await _conditionItemsService.GetConditionItemAsync(_parameter.ParentId);

                // A condition item hangs either directly off an asset or off an inventory item.
                // When GeotechnicalAsset is null, InventoryItem must be set, and that inventory
                // item must have an asset, or the ".Value" accesses throw.
                if (conditionItem.GeotechnicalAsset != null)
                    _parentAsset = await _assetsService.GetAssetAsync(conditionItem.GeotechnicalAsset!.Value);
                else
                {
                    var inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(conditionItem.InventoryItem!.Value);
                    _parentAsset = await _assetsService.GetAssetAsync(inventoryItem.GeotechnicalAsset!.Value);
                }

                // The same mid-location rule as for inventory items applies, checked against the
                // condition item's own MidLocation.
                _canEditLocation = _parentAsset.InspectionStatus == InspectionStatus.InProgress
                    && (conditionItem.MidLocation != null && _parameter.Type == "Mid" || conditionItem.MidLocation == null);
            }
        }
    }
}
