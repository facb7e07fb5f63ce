using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Constants;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;

namespace Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset
{
    /// <summary>
    /// Map screen for one geotechnical asset, opened with its package and any item or locations
    /// being edited.
    /// </summary>
    public class GeotechnicalAssetMapViewModel : MvxViewModel<GeotechnicalAssetMapNavParam>
    {
        // Services
        private readonly IMvxNavigationService _navigationService;
        private readonly IConversionsService _conversionsService;
        private readonly IPackagesService _packagesService;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
        private readonly IGeolocatorService _geolocatorService;

        private PicklistsService _picklistsService;
        private PackagePersistenceService _persistenceService;

        // View model parameter
        private GeotechnicalAssetMapNavParam _parameter;

        // Properties
        public string Title => $"GA_{_parameter.GeotechnicalAsset.VisibleId}";

        /// <summary>
        /// Written both by GetLocationFromGps and by the position subscription, so it always holds
        /// the latest fix received.
        /// </summary>
        private SimplePoint _currentPoint;
        public SimplePoint CurrentPoint
        {
            get => _currentPoint;
            private set => SetProperty(ref _currentPoint, value);
        }

        /// <summary>
        /// The view handles this interaction to show a modal message, such as a GPS failure.
        /// </summary>
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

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

        /// <summary>
        /// Zoom in command
        /// </summary>
        public IMvxCommand ZoomInCommand { get; private set; }
        /// <summary>
        /// Zoom out command
        /// </summary>
        public IMvxCommand ZoomOutCommand { get; private set; }

        /// <summary>
        /// Command to arrive at the gadget view of the selected asset
        /// </summary>
        public IMvxAsyncCommand GadgetViewCommand { get; private set; }
        /// <summary>
        /// Command to arrive at the contents view of the selected asset
        /// </summary>
        public IMvxAsyncCommand AssetViewCommand { get; private set; }
        /// <summary>
        /// Command to toggle legend
        /// </summary>
        public IMvxAsyncCommand LegendToggleCommand { get; private set; }
        /// <summary>
        /// Command to obtain geographic coordinates from gps
        /// </summary>
        public IMvxAsyncCommand GetLocationCommand { get; private set; }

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
        
        #region Events

        // Event to trigger the geotechnical asset map view to display gps in the map control
        public event DisplayGpsAction DisplayGpsEvent;
        /// <summary>
        /// These events let the view drive the map control, which the view model cannot reach
        /// directly.
        /// </summary>
        public delegate void DisplayGpsAction();

        // Event to trigger the geotechnical asset map view to display graphics in the map control
        public event DisplayGraphicsAction DisplayGraphicsEvent;
        /// <summary>
        /// Carries the picked and snapped points and offsets of the item being edited.
        /// </summary>
        public delegate void DisplayGraphicsAction(NewObjectGraphics graphics);

        // Event to trigger the geotechnical asset map view to zoom in
        public event ZoomInAction ZoomInEvent;
        public delegate void ZoomInAction();

        // Event to trigger the geotechnical asset map view to zoom out
        public event ZoomOutAction ZoomOutEvent;
        public delegate void ZoomOutAction();
        #endregion

        public GeotechnicalAssetMapViewModel(
            IMvxNavigationService navigationService,
            IConversionsService conversionsService,
            IPackagesService packagesService,
            IPicklistsServiceFactory picklistsServiceFactory,
            IPackagePersistenceServiceFactory packagePersistenceServiceFactory,
            IGeolocatorService geolocatorService)
        {
            // Services
            _navigationService = navigationService;
            _conversionsService = conversionsService;
            _packagesService = packagesService;
            _picklistsServiceFactory = picklistsServiceFactory;
            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;
            _geolocatorService = geolocatorService;

            // Commands
            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
            GadgetViewCommand = new MvxAsyncCommand(() => OpenGadgetView());
            AssetViewCommand = new MvxAsyncCommand(() => OpenAssetView());
            LegendToggleCommand = new MvxAsyncCommand(() => LegendToggle());
            GetLocationCommand = new MvxAsyncCommand(() => GetLocationFromGps());
        }

        /// <summary>
        /// Only stores the parameter. Everything built from it waits until ViewAppearing.
        /// </summary>
        public override void Prepare(GeotechnicalAssetMapNavParam parameter)
        {
            base.Prepare();
            
            _parameter = parameter;
        }

        /// <summary>
        /// Builds the whole map each time the view appears. The services come first because
        /// everything after them reads from them. An off-network asset has no line of its own, so
        /// the view opens on the package extents; otherwise it opens on the asset's line. The
        /// legend is handed the operational layer collection before any layers are loaded into it.
        /// The geotechnical group layer is added after the aerial and data layers, so it is the
        /// last operational layer and draws above them. A failure while building the feature
        /// collections leaves the map without the group layer but still shows it. The GPS fix is
        /// awaited before the edit graphics are raised, so the view gets the position first.
        /// </summary>
        public override async void ViewAppearing()
        {
            // Initialise popup view model
            PopupViewModel = new PopupViewModel(_navigationService, _parameter.PackageId);

            // Initialise picklists service
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);

            // Initialise persistence service
            _persistenceService = _packagePersistenceServiceFactory.Create(_parameter.PackageId);

            // Declare new geometry
            Esri.ArcGISRuntime.Geometry.Geometry geometry;

            // Check if geotechnical asset is off network
            if (_parameter.GeotechnicalAsset.IsOffNetwork)
            {
                // Get associated package
                Models.Packages.Package package = await _packagesService.GetPackageAsync(_parameter.PackageId);
                // Create new simple polygon
                SimplePolygonStringGeometry polygon = new SimplePolygonStringGeometry(package.Extents);
                // Get geometry from simple polygon
                geometry = Esri.ArcGISRuntime.Geometry.Geometry.FromJson(polygon.Polygon.ToJson());
            }
            else
            {
                //Create and get geometry from simple line
                geometry = Esri.ArcGISRuntime.Geometry.Geometry.FromJson(new SimpleLineStringGeometry(_parameter.GeotechnicalAsset.Geometry).Polyline.ToJson());
            }

            // Set base map from map service
            Map = new Map(new Basemap(_persistenceService.GetBaseMap()))
                {
                    // Set initial map viewpoint 
                    InitialViewpoint = new Viewpoint(geometry)
                };

            // Set background grid
            BackgroundGrid = new BackgroundGrid
            {
                Color = Mapping.BASE_MAP_BACKGROUND_COLOR,
                GridLineColor = Mapping.GRID_LINE_COLOR,
                GridLineWidth = Mapping.GRID_LINE_WIDTH
            };

            // Instanciate legend view model
            LegendViewModel = new LegendViewModel(Map.OperationalLayers);

            // Load raster data set into map
            Map = _persistenceService.GetAerialPhotographyLayer(Map);

            // Load data sets into map
            Map = await _persistenceService.GetMapLayers(Map);

            // Load feature collections into map
            try
            {
                // Populate feature collections
                await _persistenceService.GenerateFeatureCollectionLayers();

                // Get feature collections
                FeatureCollectionLayer assetsFeatureCollectionLayer = _persistenceService.AssetsFeatureCollectionLayer;
                FeatureCollectionLayer inventoryItemsFeatureCollectionLayer = _persistenceService.InventoryItemsFeatureCollectionLayer;
                FeatureCollectionLayer conditionItemsFeatureCollectionLayer = _persistenceService.ConditionItemsFeatureCollectionLayer;
                FeatureCollectionLayer inventorySetsFeatureCollectionLayer = _persistenceService.InventorySetsFeatureCollectionLayer;
                FeatureCollectionLayer conditionSetsFeatureCollectionLayer = _persistenceService.ConditionSetsFeatureCollectionLayer;
                FeatureCollectionLayer slopesFeatureCollectionLayer = _persistenceService.SlopesFeatureCollectionLayer;

                // Create group layer and populate
                GroupLayer geotechnicalGroupLayer = new GroupLayer
                {
                    Id = "Geotechnical",
                    Name = "Geotechnical"
                };

                // Geotechnical assets layer
                geotechnicalGroupLayer.Layers.Add(assetsFeatureCollectionLayer);

                // Inventory items feature layer
                geotechnicalGroupLayer.Layers.Add(inventoryItemsFeatureCollectionLayer);

                // Condition items feature layer
                geotechnicalGroupLayer.Layers.Add(conditionItemsFeatureCollectionLayer);

                // Inventory sets layer
                geotechnicalGroupLayer.Layers.Add(inventorySetsFeatureCollectionLayer);

                // Condition sets layer
                geotechnicalGroupLayer.Layers.Add(conditionSetsFeatureCollectionLayer);

                // Slopes layer
                geotechnicalGroupLayer.Layers.Add(slopesFeatureCollectionLayer);

                // Add group layer to map
                Map.OperationalLayers.Add(geotechnicalGroupLayer);
            }
            catch (Exception)
            {
                // ignored
            }

            // Base method view appearing
            base.ViewAppearing();

            // GetLocationFromGps catches its own exceptions, so the graphics below are still
            // raised when no fix is available.
            await GetLocationFromGps();
            NewObjectGraphics objectGraphics = new NewObjectGraphics();
            objectGraphics = PopulateDisplayGraphics(objectGraphics);
            // Set after PopulateDisplayGraphics so the asset's own offset sits alongside the
            // object offset chosen there.
            objectGraphics.offset = _conversionsService.GetGeometryFromString(_parameter.GeotechnicalAsset.Offset);
            DisplayGraphicsEvent?.Invoke(objectGraphics);
        }

        /// <summary>
        /// The subscription pushes each later position into CurrentPoint and tells the view to
        /// redraw the GPS marker. It complements the one-off fix taken in ViewAppearing.
        /// </summary>
        public override void ViewAppeared()
        {
            // Base method view appeared
            base.ViewAppeared();

            // Set the system back button to be visible within this view
            Windows.UI.Core.SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = Windows.UI.Core.AppViewBackButtonVisibility.Visible;

            // Subscribe to the location service position change
            _geolocatorService.Subscribe(GetType().FullName, (position) =>
            {
                // Set current point
                CurrentPoint = position;
                // Display the gps point on this view
                DisplayGpsEvent?.Invoke();
            });
        }

        /// <summary>
        /// Unsubscribe uses the same key as Subscribe in ViewAppeared, the full type name, so both
        /// calls refer to the same subscription. The services are disposed here and created again
        /// in ViewAppearing, so the screen can appear more than once.
        /// </summary>
        public override void ViewDisappeared()
        {
            // Dispose of the picklist service
            _picklistsService.Dispose();

            // Dispose of the persistence service
            _persistenceService.Dispose();

            // Unsubscribe from the location service
            _geolocatorService.Unsubscribe(GetType().FullName);

            // Base method view disappeared
            base.ViewDisappeared();
        }
        
        public void ZoomIn() => ZoomInEvent?.Invoke();

        public void ZoomOut() => ZoomOutEvent?.Invoke();

        /// <summary>
        /// Map layer connections are closed before navigating away so the next screen opens without
        /// them still held.
        /// </summary>
        public async Task OpenGadgetView()
        {
            // Close feature layer connections
            _persistenceService.CloseMapLayersConnection();

            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(new GeotechnicalAssetDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parameter.GeotechnicalAsset,
            });
        }

        /// <summary>
        /// Same as OpenGadgetView: the connections are closed first, then navigation passes only
        /// the asset id, not the asset object.
        /// </summary>
        public async Task OpenAssetView()
        {
            // Close feature layer connections
            _persistenceService.CloseMapLayersConnection();

            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id
            });
        }

        /// <summary>
        /// Shows popups for the picked point. It goes through the top-level feature layers first,
        /// then each collection in the geotechnical group. The lookup keys "Geotechnical",
        /// "Assets", "Inventory items" and the others must match the id and names the layers were
        /// given when they were built. A sublayer that is not a FeatureCollectionLayer is passed on
        /// as null by the as casts.
        /// </summary>
        public async Task DisplayPopup(SimplePointGeometry pickedPoint)
        {
            // Display popups for the feature layers
            foreach (Layer layer in Map.OperationalLayers)
            {
                // Only direct feature layers are handled here. Layers nested inside the group are
                // handled below with their entity type and picklists.
                if (layer is FeatureLayer)
                {                    
                    await PopupViewModel.DisplayPopup(pickedPoint, layer as FeatureLayer);
                }
            }

            // Display popups for the feature collection layers
            Layer geotechnicalGroupLayer = Map.OperationalLayers["Geotechnical"];

            if (geotechnicalGroupLayer is GroupLayer groupLayer)
            {
                // Assets layer
                FeatureCollectionLayer assetsFeatureCollectionLayer = groupLayer.Layers["Assets"] as FeatureCollectionLayer;
                await PopupViewModel.DisplayPopup(pickedPoint, assetsFeatureCollectionLayer, EntityType.GeotechnicalAsset, _picklistsService);

                // Inventory items layer
                FeatureCollectionLayer inventoryItemsFeatureCollectionLayer = groupLayer.Layers["Inventory items"] as FeatureCollectionLayer;
                await PopupViewModel.DisplayPopup(pickedPoint, inventoryItemsFeatureCollectionLayer, EntityType.InventoryItem, _picklistsService);

                // Conditino items layer
                FeatureCollectionLayer conditionItemsFeatureCollectionLayer = groupLayer.Layers["Condition items"] as FeatureCollectionLayer;
                await PopupViewModel.DisplayPopup(pickedPoint, conditionItemsFeatureCollectionLayer, EntityType.ConditionItem, _picklistsService);

                // Inventory sets layer
                FeatureCollectionLayer inventorySetsFeatureCollectionLayer = groupLayer.Layers["Inventory sets"] as FeatureCollectionLayer;
                await PopupViewModel.DisplayPopup(pickedPoint, inventorySetsFeatureCollectionLayer, EntityType.InventorySet, _picklistsService);

                // Condition sets layer
                FeatureCollectionLayer conditionSetsFeatureCollectionLayer = groupLayer.Layers["Condition sets"] as FeatureCollectionLayer;
                await PopupViewModel.DisplayPopup(pickedPoint, conditionSetsFeatureCollectionLayer, EntityType.ConditionSet, _picklistsService);

                // Slopes
                FeatureCollectionLayer slopesFeatureCollectionLayer = groupLayer.Layers["Slope geometries"] as FeatureCollectionLayer;
                await PopupViewModel.DisplayPopup(pickedPoint, slopesFeatureCollectionLayer, EntityType.Slope, _picklistsService);
            }
        }
        
        /// <summary>
        /// Flips the legend visibility and raises a change notification named ShowLegend on this
        /// view model.
        /// </summary>
        public async Task LegendToggle()
        {
            LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
            await RaisePropertyChanged(nameof(LegendViewModel.ShowLegend));
        }

        /// <summary>
        /// Fetches a single position. The map view is told through DisplayGpsEvent because it
        /// cannot observe CurrentPoint by itself. Any failure is shown to the user as a message,
        /// and the callback does nothing, so the user stays on this page.
        /// </summary>
        public async Task GetLocationFromGps()
        {
            try
            {
                // Set current point property from the gps location service
                CurrentPoint = await _geolocatorService.GetCurrentPosition();

                // Raise event to asset map. A map view needs to know when the gps coordinates have arrived since the map cannot be told otherwise.
                DisplayGpsEvent?.Invoke();
            }
            catch (Exception e)
            {
                // Create a modal message to inform user of position exception
                InformationMessage informationMessage = new InformationMessage
                {
                    Message = e.Message,
                    Callback = () =>
                    {
                        // Back to this page
                        return;
                    }
                };
                _informationInteraction.Raise(informationMessage);
            }
        }

        /// <summary>
        /// The checks run in sequence and each one overwrites objectType. When more than one item
        /// is present, the last match wins, in the order inventory item, condition item, inventory
        /// set, condition set. objectOffset is replaced only when that item has an offset, so an
        /// earlier item's offset can remain.
        /// </summary>
        private NewObjectGraphics PopulateDisplayGraphics(NewObjectGraphics objectGraphics)
        {
            // Determine the object type to determine display graphics and snapping display graphics
            if (_parameter.InventoryItem != null)
            {
                objectGraphics.objectType = EntityType.InventoryItem;
                if (_parameter.InventoryItem.Offset != null)
                    objectGraphics.objectOffset = _conversionsService.GetGeometryFromString(_parameter.InventoryItem.Offset);
            }
            if (_parameter.ConditionItem != null)
            {
                objectGraphics.objectType = EntityType.ConditionItem;
                if (_parameter.ConditionItem.Offset != null)
                    objectGraphics.objectOffset = _conversionsService.GetGeometryFromString(_parameter.ConditionItem.Offset);
            }
            if (_parameter.InventorySet != null)
            {
                objectGraphics.objectType = EntityType.InventorySet;
                if (_parameter.InventorySet.Offset != null)
                    objectGraphics.objectOffset = _conversionsService.GetGeometryFromString(_parameter.InventorySet.Offset);
            }
            if (_parameter.ConditionSet != null)
            {
                objectGraphics.objectType = EntityType.ConditionSet;
                if (_parameter.ConditionSet.Offset != null)
                    objectGraphics.objectOffset = _conversionsService.GetGeometryFromString(_parameter.ConditionSet.Offset);
            }
            // Identify the object coordinates and edited (snapped) coordinates in edit
            if (_parameter.StartLocation != null)
            {
                objectGraphics = PopulateObjectGraphicsLocations(objectGraphics, _parameter.StartLocation, "Start");
            }
            if (_parameter.MidLocation != null)
            {
                objectGraphics = PopulateObjectGraphicsLocations(objectGraphics, _parameter.MidLocation, "Mid");
            }
            if (_parameter.EndLocation != null)
            {
                objectGraphics = PopulateObjectGraphicsLocations(objectGraphics, _parameter.EndLocation, "End");
            }
            if (_parameter.Location != null)
            {
                objectGraphics = PopulateObjectGraphicsLocations(objectGraphics, _parameter.Location);
            }
            return objectGraphics;
        }

        /// <summary>
        /// Fills the picked point, and the snapped point when there is one, for one location slot.
        /// A null or unrecognised locationType falls to the default branch and writes the
        /// single-location slots.
        /// </summary>
        private NewObjectGraphics PopulateObjectGraphicsLocations(NewObjectGraphics objectGraphics, LocationExtended location, string locationType = null)
        {
            // Create primary simple point of the displayed location
            SimplePoint displayPoint = new SimplePoint
            {
                GpsEasting = location.GpsEasting,
                GpsNorthing = location.GpsNorthing
            };
            // Apply the displayed point to the display picked point to the start/mid/end/location point
            switch (locationType)
            {
                case "Start":
                    objectGraphics.startPickedPoint = displayPoint;
                    break;
                case "Mid":
                    objectGraphics.midPickedPoint = displayPoint;
                    break;
                case "End":
                    objectGraphics.endPickedPoint = displayPoint;
                    break;
                default:
                    objectGraphics.locationPickedPoint = displayPoint;
                    break;
            }
            // Creating the snapped point, if the location has been edited
            if (location.SnapEastingOS.HasValue && location.SnapNorthingOS.HasValue)
            {
                // Get new simple point from the snapped coordinates
                SimplePoint snappedPoint = new SimplePoint
                {
                    GpsEasting = location.SnapEastingOS,
                    GpsNorthing = location.SnapNorthingOS
                };
                // Get point geometry from the snapped point
                Point snappedPointGeometry = _conversionsService.GetPointGeometryFromSimplePoint(snappedPoint);
                // Get point geometry from the primary point
                Geometry displayPointGeometry = _conversionsService.GetPointGeometryFromSimplePoint(displayPoint);
                // Creat line point geometry to distribute to the converter and obtain SimpleLineString
                LineString lineGeometry = new LineString(DistanceOp.NearestPoints(snappedPointGeometry, displayPointGeometry));
                // Create new SimpleSnappedPoint to apply to the start/mid/end/location snapped point
                SnappedPoint newSnappedPoint = new SnappedPoint
                {
                    GpsEasting = location.SnapEastingOS,
                    GpsNorthing = location.SnapNorthingOS,
                    Chainage = location.Chainage,
                    LinePointGeometry = lineGeometry
                };
                // Apply the displayed snapped point to the display snapped point to the start/mid/end/location point
                switch (locationType)
                {
                    case "Start":
                        objectGraphics.startSnappedPoint = newSnappedPoint;
                        break;
                    case "Mid":
                        objectGraphics.midSnappedPoint = newSnappedPoint;
                        break;
                    case "End":
                        objectGraphics.endSnappedPoint = newSnappedPoint;
                        break;
                    default:
                        objectGraphics.locationSnappedPoint = newSnappedPoint;
                        break;
                }
            }
            return objectGraphics;
        }
    }
}
