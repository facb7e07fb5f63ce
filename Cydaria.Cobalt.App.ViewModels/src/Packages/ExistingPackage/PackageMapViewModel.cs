/*
 * Runs a map screen for one package. Prepare stores the navigation parameter. ViewAppearing then
 * loads the package, creates picklist and persistence services for it, and builds a Map from a
 * basemap, aerial photography, stored layers and a "Geotechnical" group of six feature collection
 * layers. ViewDisappeared disposes those services and ends the GPS subscription. Zoom and location
 * requests raise events that the view handles, and taps go to DisplayPopup. That method and
 * OpenAssetsView rely on the state ViewAppearing sets up.
 */
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Constants;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Models.Packages.ExistingPackage;
using Cydaria.Cobalt.App.Services;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using Cydaria.Cobalt.App.ViewModels.Shared.Popup;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage {
	public class PackageMapViewModel : MvxViewModel<PackageMapNavParam> {
		#region Injected properties

		private readonly IMvxNavigationService _navigationService;
		private readonly IPackagesService _packagesService;
		private readonly IPicklistsServiceFactory _picklistsServiceFactory;
		private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
		private readonly IGeolocatorService _geolocatorService;

		#endregion Injected properties

		#region Properties

		/// <summary>
		/// These fields, like _package, stay null until ViewAppearing has loaded the package.
		/// </summary>
		private PicklistsService _picklistsService;
		private PackagePersistenceService _persistenceService;
		/// <summary>
		/// Set in Prepare; every later step reads PackageId from it, so Prepare must run before the
		/// view appears.
		/// </summary>
		private PackageMapNavParam _parameter;
		private Package _package;

		/// <summary>
		/// A plain field rather than a property, so ViewAppearing raises its change notification by
		/// hand.
		/// </summary>
		public string PackageTitle;

		/// <summary>
		/// Carries GetLocationFromGps failures to the view as messages.
		/// </summary>
		private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
		public IMvxInteraction<InformationMessage> InformationInteraction
			=> _informationInteraction;

		// Property: CurrentPoint
		private SimplePoint _currentPoint;
		/// <summary>
		/// Written by both the GPS subscription and GetLocationFromGps; the view reads it when
		/// DisplayGpsEvent fires.
		/// </summary>
		public SimplePoint CurrentPoint {
			get => _currentPoint;
			private set => SetProperty(ref _currentPoint, value);
		}

		// Property: Map
		private Map _map;
		public Map Map {
			get => _map;
			private set => SetProperty(ref _map, value);
		}

		// Property: BackgroundGrid
		private BackgroundGrid _backgroundGrid;
		public BackgroundGrid BackgroundGrid {
			get => _backgroundGrid;
			private set => SetProperty(ref _backgroundGrid, value);
		}

		// Property: PopupViewModel
		private PopupViewModel _popupViewModel;
		public PopupViewModel PopupViewModel {
			get => _popupViewModel;
			private set => SetProperty(ref _popupViewModel, value);
		}

		// Property: LegendViewModel
		private LegendViewModel _legendViewModel;
		public LegendViewModel LegendViewModel {
			get => _legendViewModel;
			private set => SetProperty(ref _legendViewModel, value);
		}

		#endregion Properties

		#region Actions

		/// <summary>
		/// These events carry no arguments; the view does the zooming or reads CurrentPoint itself.
		/// </summary>
		public delegate void DisplayGpsAction();
		public event DisplayGpsAction DisplayGpsEvent;

		public delegate void ZoomInAction();
		public event ZoomInAction ZoomInEvent;

		public delegate void ZoomOutAction();
		public event ZoomOutAction ZoomOutEvent;

		#endregion
		#region Commands

		// Command: ZoomIn
		public IMvxCommand ZoomInCommand { get; private set; }

		// Command: ZoomOut
		public IMvxCommand ZoomOutCommand { get; private set; }

		// Command: ViewAssetsCommand
		public IMvxAsyncCommand ViewAssetsCommand { get; private set; }

		// Command: LegendToggleCommand
		public IMvxAsyncCommand LegendToggleCommand { get; private set; }

		// Command: GetLocationCommand
		public IMvxAsyncCommand GetLocationCommand { get; private set; }

		#endregion Commands

		#region Constructor

		public PackageMapViewModel(IMvxNavigationService navigationService,
						  IPackagesService packagesService,
						  IPicklistsServiceFactory picklistsServiceFactory,
						  IPackagePersistenceServiceFactory packagePersistenceServiceFactory,
						  IGeolocatorService geolocatorService
			) {
			_navigationService = navigationService;
			_packagesService = packagesService;
			_picklistsServiceFactory = picklistsServiceFactory;
			_packagePersistenceServiceFactory = packagePersistenceServiceFactory;
			_geolocatorService = geolocatorService;

			// Each command wraps the public method of the same purpose, so binding and direct
			// calls behave alike.
			ZoomInCommand = new MvxCommand(() => ZoomIn());
			ZoomOutCommand = new MvxCommand(() => ZoomOut());
			ViewAssetsCommand = new MvxAsyncCommand(() => OpenAssetsView());
			LegendToggleCommand = new MvxAsyncCommand(() => LegendToggle());
			GetLocationCommand = new MvxAsyncCommand(() => GetLocationFromGps());
		}

		#endregion

		#region Lifecycle

		public override void Prepare(PackageMapNavParam parameter) {
			base.Prepare();

			_parameter = parameter;
		}

		#endregion

		#region Public Methods

		public void ZoomIn() {
			ZoomInEvent?.Invoke();
		}

		public void ZoomOut() {
			ZoomOutEvent?.Invoke();
		}

		/// <summary>
		/// Closes the persistence service's layer connection before leaving, so it needs
		/// ViewAppearing to have created that service.
		/// </summary>
		public async Task OpenAssetsView() {
			_persistenceService.CloseMapLayersConnection();

			await _navigationService.Navigate<GeotechnicalAssetsViewModel, GeotechnicalAssetsNavParam>(
				new GeotechnicalAssetsNavParam {
					PackageId = _parameter.PackageId,
				});
		}

		#endregion Public Methods

		#region View lifecycle

		/// <summary>
		/// base.ViewAppearing runs only after every await below has completed.
		/// </summary>
		public override async void ViewAppearing() {
			// Data setup
			PopupViewModel = new PopupViewModel(_navigationService, _parameter.PackageId);

			// Every later step depends on _package and the package-scoped services created here.
			// ViewDisappeared disposes those same services if they have been created by then.
			_package = await _packagesService.GetPackageAsync(_parameter.PackageId);
			// A package titled "North Cutting" gives "North Cutting (Package)".
			PackageTitle = _package.Title + " (Package)";
			await RaisePropertyChanged(nameof(PackageTitle));

			_picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
			_persistenceService = _packagePersistenceServiceFactory.Create(_parameter.PackageId);
			SimplePolygonStringGeometry packageExtentsPolygon = new SimplePolygonStringGeometry(_package.Extents);
			// Turns the package's extents polygon into a runtime Geometry by way of its JSON, and
			// the initial viewpoint frames it.
			Geometry packageExtentsInMercatorProjection = Geometry.FromJson(packageExtentsPolygon.Polygon.ToJson());

			Map = new Map(new Basemap(_persistenceService.GetBaseMap())) {
				InitialViewpoint = new Viewpoint(packageExtentsInMercatorProjection)
			};

			BackgroundGrid = new BackgroundGrid {
				Color = Mapping.BASE_MAP_BACKGROUND_COLOR,
				GridLineColor = Mapping.GRID_LINE_COLOR,
				GridLineWidth = Mapping.GRID_LINE_WIDTH
			};

			// The legend gets the operational layer collection of the map built above.
			LegendViewModel = new LegendViewModel(Map.OperationalLayers);

			// Layers
			Map = _persistenceService.GetAerialPhotographyLayer(Map);

			Map = await _persistenceService.GetMapLayers(Map);

			// Any failure while generating or grouping the geotechnical layers is swallowed. The
			// map then shows without the group, and DisplayPopup skips its geotechnical lookups.
			try {
				await _persistenceService.GenerateFeatureCollectionLayers();

				// Geotechnical information
				FeatureCollectionLayer assetsFeatureLayer = _persistenceService.AssetsFeatureCollectionLayer;
				FeatureCollectionLayer inventoryItemsFeatureLayer = _persistenceService.InventoryItemsFeatureCollectionLayer;
				FeatureCollectionLayer conditionItemsFeatureLayer = _persistenceService.ConditionItemsFeatureCollectionLayer;
				FeatureCollectionLayer inventorySetsFeatureLayer = _persistenceService.InventorySetsFeatureCollectionLayer;
				FeatureCollectionLayer conditionSetsFeatureLayer = _persistenceService.ConditionSetsFeatureCollectionLayer;
				FeatureCollectionLayer slopesFeatureLayer = _persistenceService.SlopesFeatureCollectionLayer;

				// DisplayPopup looks this group up by the "Geotechnical" key, so the two strings
				// must stay equal.
				GroupLayer geotechnical = new GroupLayer() {
					Id = "Geotechnical",
					Name = "Geotechnical"
				};

				geotechnical.Layers.Add(assetsFeatureLayer);
				geotechnical.Layers.Add(inventoryItemsFeatureLayer);
				geotechnical.Layers.Add(conditionItemsFeatureLayer);
				geotechnical.Layers.Add(inventorySetsFeatureLayer);
				geotechnical.Layers.Add(conditionSetsFeatureLayer);
				geotechnical.Layers.Add(slopesFeatureLayer);

				Map.OperationalLayers.Add(geotechnical);
			} catch (Exception) { }

			base.ViewAppearing();
		}

		public override void ViewAppeared() {
			base.ViewAppeared();

			// Disable back button and subscribe to gps updates
			SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
			// The subscription is keyed by this type's full name, and ViewDisappeared unsubscribes
			// with the same key. Each position update replaces CurrentPoint before the view is
			// told.
			_geolocatorService.Subscribe(GetType().FullName, position => {
				CurrentPoint = position;
				DisplayGpsEvent?.Invoke();
			});
		}

		public override void ViewDisappeared() {
			// The null checks cover the case where ViewAppearing had not yet created these
			// services.
			_picklistsService?.Dispose();
			_persistenceService?.Dispose();
			_geolocatorService.Unsubscribe(GetType().FullName);

			base.ViewDisappeared();
		}

		#endregion View lifecycle

		#region Toggle map

		public async Task DisplayPopup(SimplePointGeometry pickedPoint) {
			// Only top-level FeatureLayers are queried here; the geotechnical group and its
			// collection layers are handled below.
			foreach (Layer operationalLayer in Map.OperationalLayers) {
				if (operationalLayer is Esri.ArcGISRuntime.Mapping.FeatureLayer) {
					await PopupViewModel.DisplayPopup(pickedPoint, operationalLayer as Esri.ArcGISRuntime.Mapping.FeatureLayer);
				}
			}

			Layer gtLayer = Map.OperationalLayers["Geotechnical"];
			// The pattern test fails for anything that is not a GroupLayer, including null, so a
			// map without the group gets no geotechnical popups.
			if (gtLayer is GroupLayer geotechnicalLayers) {
				// These keys must match the sublayer ids the persistence service gives its layers.
				// The "as" cast yields null for a missing key or a different layer type. Each
				// query finishes before the next one starts.
				FeatureCollectionLayer assetsFeatureLayer = geotechnicalLayers.Layers["Assets"] as FeatureCollectionLayer;
				await PopupViewModel.DisplayPopup(pickedPoint, assetsFeatureLayer, EntityType.Asset, _picklistsService);

				FeatureCollectionLayer inventoryItemsFeatureLayer = geotechnicalLayers.Layers["Inventory items"] as FeatureCollectionLayer;
				await PopupViewModel.DisplayPopup(pickedPoint, inventoryItemsFeatureLayer, EntityType.InventoryItem, _picklistsService);

				FeatureCollectionLayer conditionItemsFeatureLayer = geotechnicalLayers.Layers["Condition items"] as FeatureCollectionLayer;
				await PopupViewModel.DisplayPopup(pickedPoint, conditionItemsFeatureLayer, EntityType.ConditionItem, _picklistsService);

				FeatureCollectionLayer inventorySetsFeatureLayer = geotechnicalLayers.Layers["Inventory sets"] as FeatureCollectionLayer;
				await PopupViewModel.DisplayPopup(pickedPoint, inventorySetsFeatureLayer, EntityType.InventorySet, _picklistsService);

				FeatureCollectionLayer conditionSetsFeatureLayer = geotechnicalLayers.Layers["Condition sets"] as FeatureCollectionLayer;
				await PopupViewModel.DisplayPopup(pickedPoint, conditionSetsFeatureLayer, EntityType.ConditionSet, _picklistsService);

				FeatureCollectionLayer slopesFeatureLayer = geotechnicalLayers.Layers["Slope geometries"] as FeatureCollectionLayer;
				await PopupViewModel.DisplayPopup(pickedPoint, slopesFeatureLayer, EntityType.Slope, _picklistsService);
			}
		}

		#endregion

		#region Layers toggle

		public async Task LegendToggle() {
			// The notification is raised on this view model under the name "ShowLegend", not on
			// LegendViewModel.
			LegendViewModel.ShowLegend = !LegendViewModel.ShowLegend;
			await RaisePropertyChanged(nameof(LegendViewModel.ShowLegend));
		}

		#endregion Layers toggle

		#region GPS

		/// <summary>
		/// Any exception from the position request becomes an InformationMessage with its text and
		/// an empty callback. CurrentPoint then keeps its old value and DisplayGpsEvent is not
		/// raised.
		/// </summary>
		public async Task GetLocationFromGps() {
			try {
				CurrentPoint = await _geolocatorService.GetCurrentPosition();
				DisplayGpsEvent?.Invoke();
			} catch (Exception e) {
				InformationMessage message = new InformationMessage {
					Message = e.Message,
					Callback = () => { }
				};
				_informationInteraction.Raise(message);
			}
		}
		#endregion
	}
}
