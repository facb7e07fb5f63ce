/*
 * A page model that shows what one slope geometry in a package contains and sends the user on to
 * related pages. Prepare stores the navigation parameter, and Initialize then creates per-package
 * services and loads the slope geometry, its parent geotechnical asset and its status picklist
 * entry before building the contents entries. Each command and contents entry reads the loaded
 * records and the package ID to navigate elsewhere. The services are shared by all these methods
 * and live from Initialize, or from a later ViewAppearing, until ViewDisappeared.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.ViewModels.Documents;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.Locations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.Locations;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry
{
    /// <summary>
    /// The navigation methods read _slopeGeometry and _parentAsset, which stay null until
    /// Initialize has passed the awaits that load them, so a command run before then dereferences
    /// null.
    /// </summary>
    public class SlopeGeometryContentsViewModel : MvxViewModel<SlopeGeometryContentsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;

        /// <summary>
        /// These fields are replaced on each CreateServices call, so they must not be cached
        /// elsewhere; a reference kept across a ViewDisappeared points at a disposed service.
        /// </summary>
        private SlopeGeometriesService _slopeGeometriesService;
        private GeotechnicalAssetsService _assetsService;
        private PicklistsService _picklistsService;
        private DocumentsService _documentsService;
        private LocationsService _locationsService;
        /// <summary>
        /// This is true only between ViewDisappeared and the next CreateServices, and it lets
        /// ViewAppearing skip creating services on the first appearance, when Initialize has just
        /// made them.
        /// </summary>
        private bool _servicesDisposed;

        /// <summary>
        /// This is set in Prepare, which runs before Initialize; its PackageId picks which package
        /// every service and every navigation target works on.
        /// </summary>
        private SlopeGeometryContentsNavParam _parameter;
        private SlopeGeometryExtended _slopeGeometry;
        private GeotechnicalAssetExtended _parentAsset;

        /// <summary>
        /// This stays null until the end of Initialize, so a bound list shows nothing until both
        /// entries are ready at once.
        /// </summary>
        private IEnumerable<ContentsItemViewModel> _contents;
        private string _slopeGeometryStatus;


        public IMvxAsyncCommand ViewParentCommand { get; private set; }
        public IMvxAsyncCommand ViewSlopeGeometriesCommand { get; private set; }
        public IMvxAsyncCommand MapViewCommand { get; private set; }
        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }
        public IMvxAsyncCommand ViewDetailsCommand { get; private set; }

        /// <summary>
        /// The trailing space is part of the returned string. Reading this before Initialize
        /// completes shows no ID, since _slopeGeometry is still null; a change is raised once it
        /// is loaded.
        /// </summary>
        public string SlopeGeometryTitle => $"Slope Geometry ID {_slopeGeometry?.VisibleId} ";

        public IEnumerable<ContentsItemViewModel> Contents
        {
            get => _contents;
            private set => SetProperty(ref _contents, value);
        }

        public string SlopeGeometryStatus
        {
            get => _slopeGeometryStatus;
            private set => SetProperty(ref _slopeGeometryStatus, value);
        }

        public SlopeGeometryContentsViewModel(
            IMvxNavigationService navigationService,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IDocumentsServiceFactory documentsServiceFactory,
            ILocationsServiceFactory locationsServiceFactory)
        {
            _navigationService = navigationService;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _documentsServiceFactory = documentsServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;

            // Each command only wraps a method of this class; none checks that Initialize has
            // finished.
            ViewParentCommand = new MvxAsyncCommand(() => OpenParentView());
            ViewSlopeGeometriesCommand = new MvxAsyncCommand(() => OpenSlopeGeometriesView());
            MapViewCommand = new MvxAsyncCommand(() => OpenMapView());
            ViewGadgetCommand = new MvxAsyncCommand(() => OpenGadget());
            ViewDetailsCommand = new MvxAsyncCommand(() => ViewDetails());
        }

        public override void Prepare(SlopeGeometryContentsNavParam parameter)
        {
            base.Prepare();
            // Only the parameter is kept here; nothing is loaded until Initialize, which creates
            // the services from it.
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            CreateServices();
            // The title depends on this field but has no backing setter, so it needs the explicit
            // change notice below.
            _slopeGeometry = await _slopeGeometriesService.GetSlopeGeometryAsync(_parameter.SlopeGeometryId);
            RaisePropertyChanged(nameof(SlopeGeometryTitle));

            // The slope geometry's GeotechnicalAsset is nullable, so calling Value requires every
            // slope geometry to have a parent asset; if it is null, Value throws and Initialize
            // stops before the status and contents are set.
            _parentAsset = await _assetsService.GetAssetAsync(_slopeGeometry.GeotechnicalAsset.Value);

            // The status is stored as a picklist ID, and the picklist entry's Value supplies the
            // text shown, so a status entry with value "Open" displays as "Status: Open".
            var status = await _picklistsService.GetPicklistAsync(_slopeGeometry.Status.Value);
            SlopeGeometryStatus = "Status: " + status.Value;

            // Locations gets a fixed 1, matching the single location that ViewLocation passes,
            // while Attached Files gets the number of documents stored against this slope
            // geometry's ID and type. Both items are built before Contents is assigned, so the
            // list appears complete or not at all.
            Contents = new List<ContentsItemViewModel>
            {
                new ContentsItemViewModel("Locations", new MvxAsyncCommand(() => ViewLocation()), 1),
                new ContentsItemViewModel("Attached Files", new MvxAsyncCommand(() => ViewAttachedFiles()),
                    await _documentsService.GetDocumentsCountAsync(_slopeGeometry.Id, EntityType.SlopeGeometry)),
            };
        }

        /// <summary>
        /// Back on this page (Back, or the page above closed): Initialize does not run again, so
        /// the services that ViewDisappeared disposed are created again before a command uses them.
        /// </summary>
        public override void ViewAppearing()
        {
            // The services are recreated before base.ViewAppearing runs, so anything triggered by
            // the base call already finds live services.
            if (_servicesDisposed) CreateServices();
            base.ViewAppearing();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // This runs on every appearance because the setting is per view and would otherwise
            // keep whatever an earlier page left.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            // The services are created in Initialize and disposed on every disappearance; if this
            // view model is shown again without Initialize running, ViewAppearing creates them again.
            _slopeGeometriesService.Dispose();
            _assetsService.Dispose();
            _picklistsService.Dispose();
            _documentsService.Dispose();
            _locationsService.Dispose();
            _servicesDisposed = true;

            // The base call comes after disposal, so the services are already closed by the time
            // the base class handles the disappearance.
            base.ViewDisappeared();
        }

        /// <summary>
        /// The services of the package passed in Prepare, which ViewDisappeared disposes.
        /// </summary>
        private void CreateServices()
        {
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _documentsService = _documentsServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _servicesDisposed = false;
        }

        public async Task OpenParentView()
        {
            // The parent ID comes from the slope geometry record and not from _parentAsset, so
            // this works even if the asset lookup returned nothing.
            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(
                new GeotechnicalAssetContentsNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAssetId = _slopeGeometry.GeotechnicalAsset.Value
                });
        }

        private async Task OpenSlopeGeometriesView()
        {
            // This lists the slope geometries of the parent asset, so the parent fields come from
            // _parentAsset and need the asset loaded in Initialize.
            await _navigationService.Navigate<SlopeGeometriesViewModel, SlopeGeometriesNavParam>(
                new SlopeGeometriesNavParam
                {
                    PackageId = _parameter.PackageId,
                    ParentType = EntityType.GeotechnicalAsset,
                    ParentVisibleId = _parentAsset.VisibleId,
                    ParentId = _parentAsset.Id
                });
        }

        private async Task OpenMapView()
        {
            // The location is looked up on each use rather than cached, so this needs live
            // services and a non-null Location on the slope geometry.
            var location = await _locationsService.GetLocationAsync(_slopeGeometry.Location.Value);
            await _navigationService.Navigate<GeotechnicalAssetMapViewModel, GeotechnicalAssetMapNavParam>(
                new GeotechnicalAssetMapNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAsset = _parentAsset,
                    Location = location
                });
        }

        private async Task OpenGadget()
        {
            // The gadget page gets the parent asset record itself, through the asset details
            // parameter type, and does not get the slope geometry.
            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(
                new GeotechnicalAssetDetailsNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAsset = _parentAsset
                });
        }

        public async Task ViewDetails()
        {
            // The already loaded record is handed over as is, so the details page shows the state
            // read in Initialize and not a fresh read.
            await _navigationService.Navigate<SlopeGeometryDetailsViewModel, SlopeGeometryDetailsNavParam>(
                new SlopeGeometryDetailsNavParam
                {
                    PackageId = _parameter.PackageId,
                    SlopeGeometry = _slopeGeometry
                });
        }

        public async Task ViewLocation()
        {
            // The slope geometry's Type is a picklist ID; its entry's Value becomes the Type of
            // the one location passed, next to the slope geometry's Location ID.
            var slopeGeometryType = await _picklistsService.GetPicklistAsync(_slopeGeometry.Type.Value);
            await _navigationService.Navigate<LocationsViewModel, LocationsNavParam>(
                new LocationsNavParam
                {
                    PackageId = _parameter.PackageId,
                    ParentId = _slopeGeometry.Id,
                    ParentType = EntityType.SlopeGeometry,
                    ParentVisibleId = _slopeGeometry.VisibleId,
                    Locations = new List<LocationTrimmed>
                    {
                        new LocationTrimmed { Id = _slopeGeometry.Location.Value, Type = slopeGeometryType.Value }
                    }
                });
        }

        public async Task ViewAttachedFiles()
        {
            // ParentTypeString is the readable label of the parent type, given next to the
            // EntityType value used for the document lookup.
            await _navigationService.Navigate<DocumentsViewModel, DocumentsNavParam>(
                new DocumentsNavParam
                {
                    PackageId = _parameter.PackageId,
                    ParentId = _slopeGeometry.Id,
                    ParentType = EntityType.SlopeGeometry,
                    ParentTypeString = "Slope Geometry",
                    ParentVisibleId = _slopeGeometry.VisibleId
                });
        }
    }
}
