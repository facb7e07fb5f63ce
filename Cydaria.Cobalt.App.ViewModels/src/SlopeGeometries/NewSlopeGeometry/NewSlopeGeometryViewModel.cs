/*
 * Runs the map wizard that places a new slope geometry on a geotechnical asset and stores it with
 * its location. Prepare keeps the navigation parameter, Initialize builds the per-package services
 * and child form view models, and ViewAppearing builds the map; the view raises PageIndex changes
 * only after that. The child forms reach this class only through messenger messages: Snap,
 * DisplayGraphics, Previous/Next page, Save and Cancel. The shared LocationExtended,
 * SlopeGeometryExtended and NewObjectGraphics instances are filled by those forms and read here on
 * Save. Every exit drops the subscriptions and closes the map-layer connection before navigating.
 */
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.Models.SlopeGeometries.NewSlopeGeometry;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.App.ViewModels.Shared.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.SlopeGeometries.NewSlopeGeometry
{
    /// <summary>
    /// Map wizard that locates a new intermediate or end slope geometry on its asset and saves it
    /// with its location. Pages: location (0), IAM-IS (1, on the network only), then the slope
    /// geometry form, whose Save stores both records against an activity.
    /// </summary>
    public class NewSlopeGeometryViewModel : MvxViewModel<NewSlopeGeometryNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly ISnapsServiceFactory _snapsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
        private readonly IGeolocatorService _geolocatorService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// The MvvmCross messenger holds its subscribers weakly by default, so these tokens keep
        /// the six handlers alive for as long as this view model holds them.
        /// </summary>
        private readonly MvxSubscriptionToken _displayGraphicsMessageToken;
        private readonly MvxSubscriptionToken _snapMessageToken;
        private readonly MvxSubscriptionToken _previousPageMessageToken;
        private readonly MvxSubscriptionToken _nextPageMessageToken;
        private readonly MvxSubscriptionToken _saveMessageToken;
        private readonly MvxSubscriptionToken _cancelFormMessageToken;

        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private LocationsService _locationsService;
        private PicklistsService _picklistsService;
        private SnapsService _snapsService;
        private PackagePersistenceService _persistenceService;

        private NewSlopeGeometryNavParam _parameter;
        private GeotechnicalAssetExtended _geotechnicalAsset;
        private SlopeGeometryExtended _slopeGeometry;

        /// <summary>
        /// Shared by reference with the location and IAM-IS forms, so graphics they change are what
        /// DisplayGraphicsEvent hands to the view.
        /// </summary>
        private readonly NewObjectGraphics _newGraphics;

        private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction = new MvxInteraction<ConfirmationMessage>();
        public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;

        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        private SimplePoint _currentPoint;
        public SimplePoint CurrentPoint
        {
            get => _currentPoint;
            private set => SetProperty(ref _currentPoint, value);
        }

        public delegate void ZoomInAction();
        public event ZoomInAction ZoomInEvent;
        public delegate void ZoomOutAction();
        public event ZoomOutAction ZoomOutEvent;
        public delegate void DisplayGpsAction();
        public event DisplayGpsAction DisplayGpsEvent;
        public delegate void DisplayGraphicsAction(NewObjectGraphics graphics);
        public event DisplayGraphicsAction DisplayGraphicsEvent;

        public IMvxCommand ZoomInCommand { get; private set; }
        public IMvxCommand ZoomOutCommand { get; private set; }
        public IMvxAsyncCommand LegendToggleCommand { get; private set; }
        public IMvxAsyncCommand GetLocationCommand { get; private set; }

        private Map _map;
        public Map Map
        {
            get => _map;
            private set => SetProperty(ref _map, value);
        }

        private BackgroundGrid _backgroundGrid;
        public BackgroundGrid BackgroundGrid
        {
            get => _backgroundGrid;
            private set => SetProperty(ref _backgroundGrid, value);
        }

        private LocationExtended _location;
        public LocationExtended Location
        {
            get => _location;
            private set => SetProperty(ref _location, value);
        }

        private LocationViewModel _locationViewModel;
        public LocationViewModel LocationViewModel
        {
            get => _locationViewModel;
            private set => SetProperty(ref _locationViewModel, value);
        }

        private LocationFormViewModel _locationFormViewModel;
        public LocationFormViewModel LocationFormViewModel
        {
            get => _locationFormViewModel;
            private set => SetProperty(ref _locationFormViewModel, value);
        }

        private LocationIamsViewModel _locationIamsViewModel;
        public LocationIamsViewModel LocationIamsViewModel
        {
            get => _locationIamsViewModel;
            private set => SetProperty(ref _locationIamsViewModel, value);
        }

        private SlopeGeometryFormViewModel _slopeGeometryFormViewModel;
        public SlopeGeometryFormViewModel SlopeGeometryFormViewModel
        {
            get => _slopeGeometryFormViewModel;
            private set => SetProperty(ref _slopeGeometryFormViewModel, value);
        }

        private PopupViewModel _popupViewModel;
        public PopupViewModel PopupViewModel
        {
            get => _popupViewModel;
            private set => SetProperty(ref _popupViewModel, value);
        }

        private LegendViewModel _legendViewModel;
        public LegendViewModel LegendViewModel
        {
            get => _legendViewModel;
            private set => SetProperty(ref _legendViewModel, value);
        }

        /// <summary>
        /// Page numbering depends on the asset: on the network the pages are 0, 1 and 2; off the
        /// network the IAM-IS page is skipped, so the slope form is page 1.
        /// </summary>
        private int _pageIndex;
        public int PageIndex
        {
            get => _pageIndex;
            private set
            {
                // The setter calls DisplayLayers, which walks Map.OperationalLayers, so it is only
                // safe once ViewAppearing has built the map.
                if (SetProperty(ref _pageIndex, value))
                {
                    // Location page: road links; IAM-IS page: maintenance sections; slope form:
                    // neither.
                    DisplayLayers(ShowLocation, ShowLocationIams);
                    RaisePropertyChanged(() => ShowInformationBox);
                    RaisePropertyChanged(() => ShowLocation);
                    RaisePropertyChanged(() => ShowLocationIams);
                    RaisePropertyChanged(() => ShowSlopeGeometry);
                }
            }
        }

        public bool ShowInformationBox => ShowLocation;

        public bool ShowLocation => PageIndex == 0;

        /// <summary>
        /// Reads _geotechnicalAsset, so this and ShowSlopeGeometry can only be evaluated after
        /// Initialize has loaded the asset.
        /// </summary>
        public bool ShowLocationIams => !_geotechnicalAsset.IsOffNetwork && PageIndex == 1;

        /// <summary>
        /// Example: an off-network asset on PageIndex 1 shows the slope form, while an on-network
        /// asset on PageIndex 1 shows the IAM-IS page.
        /// </summary>
        public bool ShowSlopeGeometry => PageIndex == (_geotechnicalAsset.IsOffNetwork ? 1 : 2);

        public NewSlopeGeometryViewModel(IMvxNavigationService navigationService,
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            ISnapsServiceFactory snapsServiceFactory,
            IPackagePersistenceServiceFactory packagePersistenceServiceFactory,
            IGeolocatorService geolocatorService, IMvxMessenger messenger)
        {
            _navigationService = navigationService;
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _snapsServiceFactory = snapsServiceFactory;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;
            _geolocatorService = geolocatorService;
            _messenger = messenger;

            // Disposed in DisposeMessageTokens on every way out of the wizard.
            _displayGraphicsMessageToken = _messenger.Subscribe<DisplayGraphicsMessage>(OnDisplayGraphics);
            _snapMessageToken = _messenger.Subscribe<SnapMessage>(OnSnap);
            _previousPageMessageToken = _messenger.Subscribe<PreviousPageMessage>(OnPreviousPage);
            _nextPageMessageToken = _messenger.Subscribe<NextPageMessage>(OnNextPage);
            _saveMessageToken = _messenger.Subscribe<SaveMessage>(OnSave);
            _cancelFormMessageToken = _messenger.Subscribe<CancelFormMessage>(OnCancelForm);

            _newGraphics = new NewObjectGraphics();

            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
            LegendToggleCommand = new MvxAsyncCommand(LegendToggle);
            GetLocationCommand = new MvxAsyncCommand(GetLocationFromGps);
        }

        /// <summary>
        /// Runs before Initialize; every service and the asset lookup depend on the PackageId and
        /// GeotechnicalAssetId kept here.
        /// </summary>
        public override void Prepare(NewSlopeGeometryNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Each service is created for this package only and is kept until ViewDisappeared
            // disposes it.
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(_parameter.PackageId);
            _locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
            _snapsService = _snapsServiceFactory.Create(_parameter.PackageId);
            _persistenceService = _packagePersistenceServiceFactory.Create(_parameter.PackageId);

            _geotechnicalAsset = await _assetsService.GetAssetAsync(_parameter.GeotechnicalAssetId);
            // The asset's offset geometry becomes the parent of the new graphics.
            _newGraphics.parentGeometry = _geotechnicalAsset.Offset;
            // Example: type "End" and asset VisibleId 12 give "Locate end slope geometry on
            // GA_12".
            string subtitle = $"Locate {_parameter.SlopeGeometryType.ToLower()} slope geometry on GA_{_geotechnicalAsset.VisibleId}";

            // The location is snapped onto the asset's centre line, which gives its chainage.
            Location = new LocationExtended();
            // The same LocationExtended instance goes to both location view models and is later
            // stored on Save, so edits made on either page land in one record.
            LocationViewModel = new LocationViewModel(_location) { Type = _parameter.SlopeGeometryType };
            // _pageIndex is passed by value here; afterwards the child forms keep their own page
            // index, which OnNextPage and OnPreviousPage move in step with this one.
            LocationFormViewModel = new LocationFormViewModel(_snapsService, _picklistsService, _messenger, _locationViewModel,
                EntityType.SlopeGeometry, _newGraphics, _pageIndex, "Slope geometry location", subtitle,
                _geotechnicalAsset.Geometry, null, true, _geotechnicalAsset.IsOffNetwork);
            LocationIamsViewModel = new LocationIamsViewModel(_location, _messenger, _snapsService, _newGraphics, _pageIndex,
                "Slope geometry location IAM-IS", subtitle) { Type = _parameter.SlopeGeometryType };
            // Only the location form is initialized now; the IAM-IS view model is initialized
            // later from OnSnap, once a snapped position exists.
            await _locationFormViewModel.Initialize();

            // The slope geometry starts linked only to its asset; type, status, location and
            // chainage are filled in OnSave.
            _slopeGeometry = new SlopeGeometryExtended { GeotechnicalAsset = _geotechnicalAsset.Id };
            SlopeGeometryFormViewModel = new SlopeGeometryFormViewModel(_messenger, _picklistsService, _slopeGeometry,
                EntityType.SlopeGeometry, _parameter.SlopeGeometryType, "Slope geometry", subtitle, null, null, null, true);
            await _slopeGeometryFormViewModel.Initialize();
        }

        /// <summary>
        /// Async void, so the view's lifecycle does not wait for the layer loading below; it reads
        /// _geotechnicalAsset, which Initialize must already have set.
        /// </summary>
        public override async void ViewAppearing()
        {
            PopupViewModel = new PopupViewModel(_navigationService, _parameter.PackageId);

            // The initial viewpoint is the asset's extent, converted from the app's line geometry
            // to an Esri geometry through JSON.
            Esri.ArcGISRuntime.Geometry.Geometry extent = Esri.ArcGISRuntime.Geometry.Geometry.FromJson(
                new SimpleLineStringGeometry(new InitialMapGeometryExtent(_geotechnicalAsset).GeometryExtent).Polyline.ToJson());

            Map = new Map(new Basemap(_persistenceService.GetBaseMap()))
            {
                InitialViewpoint = new Viewpoint(extent)
            };

            BackgroundGrid = new BackgroundGrid
            {
                Color = Models.Constants.Mapping.BASE_MAP_BACKGROUND_COLOR,
                GridLineColor = Models.Constants.Mapping.GRID_LINE_COLOR,
                GridLineWidth = Models.Constants.Mapping.GRID_LINE_WIDTH
            };

            // The legend is given the operational layers of the map as it is at this point, before
            // the assignments below.
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);

            // Both calls take the map and return the map to use, so the Map property is reassigned
            // and raises its change each time.
            Map = _persistenceService.GetAerialPhotographyLayer(Map);
            Map = await _persistenceService.GetMapLayers(Map);
            // If the feature collection layers cannot be generated, the map simply goes without
            // the Geotechnical group; DisplayPopup checks for it before using it.
            try
            {
                await _persistenceService.GenerateFeatureCollectionLayers();
                Map.OperationalLayers.Add(new GroupLayer
                {
                    Layers = { _persistenceService.SlopesFeatureCollectionLayer },
                    Id = "Geotechnical",
                    Name = "Geotechnical"
                });
            }
            catch (Exception)
            {
                // ignored
            }

            base.ViewAppearing();
            // Raised after the map exists, so the view draws the current graphics on it.
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The system back button is hidden: the wizard is left only through its own Cancel or
            // Save paths, which release the subscriptions and the map connection first.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// Disposes the per-package services created in Initialize; Initialize would have to run
        /// again before they are used.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _slopeGeometriesService.Dispose();
            _locationsService.Dispose();
            _picklistsService.Dispose();
            _persistenceService.Dispose();
            base.ViewDisappeared();
        }

        // View Model functions

        public void ZoomIn()
        {
            ZoomInEvent?.Invoke();
        }

        public void ZoomOut()
        {
            ZoomOutEvent?.Invoke();
        }

        /// <summary>
        /// Flips the legend's visibility and raises a change named ShowLegend on this view model.
        /// </summary>
        public async Task LegendToggle()
        {
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
            await RaisePropertyChanged(nameof(LegendViewModel.ShowLegend));
        }

        /// <summary>
        /// On success the point is published through CurrentPoint before DisplayGpsEvent fires, so
        /// the view can read it; any failure is shown to the user as an information dialog with a
        /// callback that does nothing.
        /// </summary>
        public async Task GetLocationFromGps()
        {
            try
            {
                CurrentPoint = await _geolocatorService.GetCurrentPosition();
                DisplayGpsEvent?.Invoke();
            }
            catch (Exception e)
            {
                _informationInteraction.Raise(new InformationMessage { Message = e.Message, Callback = () => { } });
            }
        }

        /// <summary>
        /// Queries each top-level feature layer at the picked point, then the slope geometries
        /// layer inside the Geotechnical group, which a top-level loop would not reach.
        /// </summary>
        public async Task DisplayPopup(SimplePointGeometry pickedPoint)
        {
            foreach (Layer layer in Map.OperationalLayers)
            {
                if (layer is FeatureLayer featureLayer)
                {
                    await PopupViewModel.DisplayPopup(pickedPoint, featureLayer);
                }
            }
            // Skipped when the lookup does not yield a GroupLayer, for example when ViewAppearing
            // could not add the group.
            if (Map.OperationalLayers["Geotechnical"] is GroupLayer geotechnicalLayer)
            {
                await PopupViewModel.DisplayPopup(pickedPoint, geotechnicalLayer.Layers["Slope geometries"] as FeatureCollectionLayer,
                    EntityType.SlopeGeometry, _picklistsService);
            }
        }

        /// <summary>
        /// The picked point, rounded to 5 decimals, is written only on the location page; the
        /// location form redraws its graphics from it.
        /// </summary>
        public void OnPickedPointChange(SimplePointGeometry pickedPoint)
        {
            if (ShowLocation)
            {
                // A null pick clears both coordinates; otherwise, for example, x = 531234.567891
                // becomes 531234.56789.
                LocationViewModel.GpsEasting = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.x, 5);
                LocationViewModel.GpsNorthing = pickedPoint == null ? (decimal?)null : Math.Round(pickedPoint.y, 5);
            }
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        public async void OnGetLocationFromGpsClicked()
        {
            try
            {
                // Unlike GetLocationFromGps, the GPS fix is written straight into the location as
                // rounded coordinates instead of only being shown on the map.
                SimplePoint location = await _geolocatorService.GetCurrentPosition();
                LocationViewModel.GpsEasting = location == null ? (decimal?)null : Math.Round((decimal)location.GpsEasting, 5);
                LocationViewModel.GpsNorthing = location == null ? (decimal?)null : Math.Round((decimal)location.GpsNorthing, 5);
                DisplayGraphicsEvent?.Invoke(_newGraphics);
            }
            catch (Exception e)
            {
                _informationInteraction.Raise(new InformationMessage { Message = e.Message, Callback = () => { } });
            }
        }

        /// <summary>
        /// Snapping is turned off along with the coordinates, and the change is raised by hand so
        /// the form's binding refreshes.
        /// </summary>
        public void ClearLocation()
        {
            LocationViewModel.GpsEasting = null;
            LocationViewModel.GpsNorthing = null;
            LocationFormViewModel.CanSnap = false;
            LocationFormViewModel.RaisePropertyChanged(nameof(LocationFormViewModel.CanSnap));
        }

        // private event handlers

        private void OnDisplayGraphics(DisplayGraphicsMessage msg)
        {
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Matches layers by name; layers with other names keep their visibility. On an off-network
        /// asset's page 1 both arguments are false, so both layers are hidden.
        /// </summary>
        private void DisplayLayers(bool displayOsLayer, bool displayIamsLayer)
        {
            foreach (Layer layer in Map.OperationalLayers)
            {
                if (layer.Name == "Maintenance sections") layer.IsVisible = displayIamsLayer;
                if (layer.Name == "Road links") layer.IsVisible = displayOsLayer;
            }
        }

        /// <summary>
        /// Async void message handler: graphics are redrawn only after the IAM-IS initialization
        /// has finished.
        /// </summary>
        private async void OnSnap(SnapMessage msg)
        {
            // The IAM-IS form is filled from the snapped position; off the network it is not shown.
            if (!_geotechnicalAsset.IsOffNetwork && PageIndex == 0) await _locationIamsViewModel.Initialize();
            DisplayGraphicsEvent?.Invoke(_newGraphics);
        }

        /// <summary>
        /// Page 0 is the floor; the three page indexes move together so the child forms stay on the
        /// same page as this wizard.
        /// </summary>
        private void OnPreviousPage(PreviousPageMessage msg)
        {
            if (PageIndex == 0) return;
            PageIndex--;
            _locationFormViewModel.PageIndex--;
            _locationIamsViewModel.PageIndex--;
        }

        /// <summary>
        /// The child forms advance in the same order as this view model; the PageIndex setter
        /// updates layer visibility first.
        /// </summary>
        private void OnNextPage(NextPageMessage msg)
        {
            PageIndex++;
            _locationFormViewModel.PageIndex++;
            _locationIamsViewModel.PageIndex++;
        }

        /// <summary>
        /// The slope geometry form's Save: the slope takes its type, the Preliminary status, its
        /// location and the location's chainage along the asset, then is saved against an activity.
        /// </summary>
        private async void OnSave(SaveMessage msg)
        {
            // Each lookup goes through the picklists by name, first the navigation parameter's
            // type and then the Preliminary status, and stores the picklist Id.
            _slopeGeometry.Type = (await _picklistsService.GetPicklistAsync(_parameter.SlopeGeometryType)).Id;
            _slopeGeometry.Status = (await _picklistsService.GetPicklistAsync(Statuses.Preliminary.ToString())).Id;
            // Both values are read from the shared location at save time, after the forms have
            // finished editing it, and before either record is stored.
            _slopeGeometry.Location = _location.Id;
            _slopeGeometry.Chainage = _location.Chainage;

            // Looked up with the slope geometry's Id before the slope geometry has been stored.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_slopeGeometry.Id, EntityType.SlopeGeometry);
            if (defaultActivity != null)
            {
                var activityType = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                // Declining the default activity does not cancel the save; it moves on to activity
                // selection instead.
                _confirmationInteraction.Raise(new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, activityType.Value, defaultActivity.Date),
                    ConfirmationCallback = async ok =>
                    {
                        if (ok)
                            await OnOkClicked(defaultActivity);
                        else
                            await OpenSelectActivity();
                    }
                });
            }
            else
            {
                await OpenSelectActivity();
            }
        }

        /// <summary>
        /// The location is stored before the slope geometry that refers to it, and the activity
        /// link is added last, once the slope geometry exists.
        /// </summary>
        private async Task OnOkClicked(Activity activity)
        {
            await _locationsService.AddLocationAsync(_location);
            await _slopeGeometriesService.AddSlopeGeometryAsync(_slopeGeometry);
            await _activitiesService.AddLinkActivityAsync(activity.Id, _slopeGeometry.Id, EntityType.SlopeGeometry);

            // The subscriptions are dropped before navigating, so messages of the same types sent
            // by the next page's forms no longer reach this wizard.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            // The wizard is replaced by the contents page of the newly stored slope geometry.
            await _navigationService.Navigate<SlopeGeometryContentsViewModel, SlopeGeometryContentsNavParam>(new SlopeGeometryContentsNavParam
            {
                PackageId = _parameter.PackageId,
                SlopeGeometryId = _slopeGeometry.Id
            });
        }

        /// <summary>
        /// Nothing is stored yet: the slope geometry and its location go on to the activity
        /// selection, which saves them as OnOkClicked does. CreateLocation, because the Create
        /// pair of slope geometries (Created) updates an existing one.
        /// </summary>
        private async Task OpenSelectActivity()
        {
            // The same teardown as OnOkClicked, because this view model is left behind on the
            // navigation stack while activity selection runs.
            DisposeMessageTokens();
            _persistenceService.CloseMapLayersConnection();
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _geotechnicalAsset,
                IntermediateSlopeGeometry = _slopeGeometry,
                IntermediateLocation = _location,
                LocationType = _parameter.SlopeGeometryType,
                EntityType = EntityType.SlopeGeometry,
                ActionType = ActionType.CreateLocation
            });
        }

        /// <summary>
        /// Asks before leaving; answering no or Cancel keeps the wizard and all its unsaved edits.
        /// </summary>
        private void OnCancelForm(CancelFormMessage msg)
        {
            _confirmationInteraction.Raise(new ConfirmationMessage
            {
                Message = Confirmations.LoseChanges,
                NoText = "Cancel",
                ConfirmationCallback = async ok =>
                {
                    if (!ok) return;
                    DisposeMessageTokens();
                    _persistenceService.CloseMapLayersConnection();
                    // Nothing has been stored at this point, so closing discards the location and
                    // slope geometry.
                    await _navigationService.Close(this);
                }
            });
        }

        /// <summary>
        /// Called on each exit path that leaves the wizard; after this none of the six message
        /// handlers run, including Save and Cancel, so it must come only right before navigating
        /// away.
        /// </summary>
        private void DisposeMessageTokens()
        {
            _displayGraphicsMessageToken.Dispose();
            _snapMessageToken.Dispose();
            _previousPageMessageToken.Dispose();
            _nextPageMessageToken.Dispose();
            _saveMessageToken.Dispose();
            _cancelFormMessageToken.Dispose();
        }
    }
}
