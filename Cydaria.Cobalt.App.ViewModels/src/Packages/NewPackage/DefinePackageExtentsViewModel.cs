/*
 * Lets the user outline a package area on a map and carries it into package creation as a WKT
 * polygon. ViewAppearing builds the map once on a tiled basemap and clears any earlier outline.
 * When the stored token deserializes, Initialize adds the secured feature layers to that map and
 * builds a legend over them. Whatever sets PackageExtents supplies the outline as JSON, and a
 * non-null value is what makes the form valid. SubmitAsync converts the outline to WKT and checks
 * its area against Mapping.AREA_LIMIT, then either shows a message or navigates on with a
 * NewPackageNavParam.
 */
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Mapping;
using Cydaria.Cobalt.App.Models.Constants;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Packages.NewPackage;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Maps.Authentication;
using Cydaria.Cobalt.App.Services.Maps.Layers;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Legend;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Esri.ArcGISRuntime.Security;
using System.Linq;
using Cydaria.Cobalt.App.Models.Maps;
using System;
using Cydaria.Cobalt.App.Models.Confirmations;

namespace Cydaria.Cobalt.App.ViewModels.Packages.NewPackage
{
    public class DefinePackageExtentsViewModel : FormViewModel
    {
        // --------------------------------------------------------------------------------
        // Action declarations
        // --------------------------------------------------------------------------------
        
        public delegate void ZoomInAction();
        /// <summary>
        /// Raised through ZoomIn and ZoomInCommand; the zooming itself is left to whatever has
        /// subscribed.
        /// </summary>
        public event ZoomInAction ZoomInEvent;

        public delegate void ZoomOutAction();
        public event ZoomOutAction ZoomOutEvent;

        // --------------------------------------------------------------------------------
        // Private members
        // --------------------------------------------------------------------------------

        private readonly IAuthenticationService _authenticationService;
        private readonly ILayersService _layersService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Subscription for LoggedInMessage, taken in the constructor and disposed at the start of
        /// SubmitAsync; after that IsLoggedIn no longer follows logins.
        /// </summary>
        private readonly MvxSubscriptionToken _loggedInMessageToken;
        private readonly ConversionsService _conversionsService;

        // --------------------------------------------------------------------------------
        // Public properties
        // --------------------------------------------------------------------------------

        public IMvxCommand ZoomInCommand { get; private set; }

        public IMvxCommand ZoomOutCommand { get; private set; }

        /// <summary>
        /// Navigation parameter handed to the next step; this screen fills only its Extents, with
        /// the WKT text built in SubmitAsync.
        /// </summary>
        private readonly NewPackageNavParam _parameter = new NewPackageNavParam();

        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        private bool _isLoggedIn;
        /// <summary>
        /// True once Initialize finds a usable token or a LoggedInMessage arrives; the login
        /// message sets only this flag and loads no layers.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
            private set { SetProperty(ref _isLoggedIn, value); }
        }

        private string _packageExtents;
        /// <summary>
        /// JSON outline of the drawn area, deserialized into Extents on submit; null means nothing
        /// is drawn, which makes IsValid false.
        /// </summary>
        public string PackageExtents
        {
            get { return _packageExtents; }
            set
            {
                SetProperty(ref _packageExtents, value);
                // Makes the submit command re-check whether it can run each time the outline
                // changes; the null-conditional skips this while SubmitCommand is still null.
                SubmitCommand?.RaiseCanExecuteChanged();
            }
        }

        private Map _map;
        /// <summary>
        /// Null until ViewAppearing creates it; Initialize adds its layers to this map's
        /// OperationalLayers.
        /// </summary>
        public Map Map { 
            get { return _map; }
            private set { SetProperty(ref _map, value); }
        }

        private LegendViewModel _legendViewModel;
        public LegendViewModel LegendViewModel
        {
            get { return _legendViewModel; }
            private set { SetProperty(ref _legendViewModel, value); }
        }

        // --------------------------------------------------------------------------------
        // Lifecycle
        // --------------------------------------------------------------------------------

        public DefinePackageExtentsViewModel(IMvxNavigationService navigationService, IAuthenticationService authenticationService,
            ILayersService layersService, IMvxMessenger messenger) : base(navigationService)
        {
            _authenticationService = authenticationService;
            _layersService = layersService;
            _messenger = messenger;
            _loggedInMessageToken = _messenger.Subscribe<LoggedInMessage>(OnLoggedIn);
            _conversionsService = new ConversionsService();

            IsFormStep = true;
            IsEditing = true;
            FormTitle = "Create Package";
            FormSubtitle = "Define Package Extents";

            ZoomInCommand = new MvxCommand(() => ZoomIn());
            ZoomOutCommand = new MvxCommand(() => ZoomOut());
        }

        /// <summary>
        /// The token comes back as JSON text. A null token, or one that deserializes to null,
        /// leaves IsLoggedIn false, adds no layers and leaves LegendViewModel unset.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            // Hide create button when no tokem is available
            var token = await _authenticationService.GetTokenAsync();
            MapToken mapToken = null;
            if (token != null)
            {
                mapToken = JsonConvert.DeserializeObject<MapToken>(token);
            }

            if (mapToken != null)
            {
                IsLoggedIn = true;

                // One credential built from the token is shared by every feature layer created
                // below.
                var tokenCredential = new OAuthTokenCredential
                {
                    Token = mapToken.Token
                };

                // Fetches the layer descriptions for this token; only entries whose LayerType is
                // ArcGISFeatureLayer become layers.
                var mapLayers = await _layersService.GetTabletGadLayers(mapToken.Token);

                foreach (var mapLayer in mapLayers)
                {
                    if (mapLayer.LayerType == "ArcGISFeatureLayer")
                    {
                        var geotechnicalLayer = new FeatureLayer(new Uri(mapLayer.Url), tokenCredential);
                        // Each tag check runs on its own. A feature layer with none of these tags
                        // is never added to the map. Every tagged group except ASSETS is added
                        // hidden, so asset layers are the only operational layers visible when the
                        // map opens.
                        if (mapLayer.Tags.Contains("BGS_BEDROCK"))
                        {
                            geotechnicalLayer.Name = "BGS 50k bedrock";
                            geotechnicalLayer.IsVisible = false;
                            Map.OperationalLayers.Add(geotechnicalLayer);
                        }

                        if (mapLayer.Tags.Contains("BGS_SUPER"))
                        {
                            geotechnicalLayer.Name = "BGS 50k superficial";
                            geotechnicalLayer.IsVisible = false;
                            Map.OperationalLayers.Add(geotechnicalLayer);
                        }

                        if (mapLayer.Tags.Contains("IAM-IS"))
                        {
                            geotechnicalLayer.Name = "Maintenance sections";
                            geotechnicalLayer.IsVisible = false;
                            Map.OperationalLayers.Add(geotechnicalLayer);
                        }

                        if (mapLayer.Tags.Contains("OS"))
                        {
                            geotechnicalLayer.Name = "Road links";
                            geotechnicalLayer.IsVisible = false;
                            Map.OperationalLayers.Add(geotechnicalLayer);
                        }

                        if (mapLayer.Tags.Contains("MARKER_POSTS"))
                        {
                            geotechnicalLayer.Name = "Marker posts";
                            geotechnicalLayer.IsVisible = false;
                            Map.OperationalLayers.Add(geotechnicalLayer);
                        }

                        if (mapLayer.Tags.Contains("ASSETS"))
                        {
                            geotechnicalLayer.Name = "Assets by type";
                            Map.OperationalLayers.Add(geotechnicalLayer);
                        }
                    }
                }

                // Built after all layers are added, over the map's operational layer collection,
                // and shown at once.
                LegendViewModel = new LegendViewModel(Map.OperationalLayers)
                {
                    ShowLegend = true
                };
            }
        }

        // --------------------------------------------------------------------------------
        // ViewModel lifecycle
        // --------------------------------------------------------------------------------
        
        public override async Task CancelAsync()
        {
            // Cancelling returns to the package list without creating anything.
            await _navigationService.Navigate<PackagesViewModel>();
        }

        public override async Task SubmitAsync()
        {
            // Released before any check, so even when the area is refused below, this screen stops
            // reacting to LoggedInMessage.
            _loggedInMessageToken.Dispose();
            // Extents parses the JSON outline, and GetWktPolygonStringFromRings turns its rings
            // into the WKT polygon text that the next step receives.
            var extents = JsonConvert.DeserializeObject<Extents>(PackageExtents);
            _parameter.Extents = extents.GetWktPolygonStringFromRings();

            // The WKT is parsed back into a geometry only to measure its area. An area equal to
            // the limit still passes; only a larger one is refused.
            if (_conversionsService.GetGeometryFromString(_parameter.Extents).Area > Mapping.AREA_LIMIT)
            {
                // The limit is divided by 1,000,000 before it is formatted into the text, so a
                // limit of 50000000 appears as 50. The callback is empty, so the screen stays
                // where it is with PackageExtents unchanged.
                var informationMessage = new InformationMessage
                {
                    Message = string.Format(Confirmations.AreaBiggerThanLimit, Mapping.AREA_LIMIT / 1000000),
                    Callback = () => { }
                };

                _informationInteraction.Raise(informationMessage);
            }
            else
            {
                // Only an area within the limit moves on, carrying the WKT extents in _parameter
                // to SelectPackageAssetsViewModel.
                await _navigationService.Navigate<SelectPackageAssetsViewModel, NewPackageNavParam>(_parameter);
            }
        }

        public override bool IsValid()
        {
            // Any non-null text counts as valid; an empty or malformed outline is only met when
            // SubmitAsync parses it.
            return PackageExtents != null;
        }

        public override void ViewAppearing()
        {
            // Start map base position
            var mapLayer = new ArcGISTiledLayer(new Uri("https://tiles.arcgis.com/tiles/qHLhLQrcvEnxjtPr/arcgis/rest/services/OS_Open_Background_2/MapServer"));
            // The Map is created once and kept, so layers added in Initialize stay on it after a
            // return to this screen.
            if (Map == null)
            {
                Map = new Map(new Basemap(mapLayer))
                {
                    InitialViewpoint = new Viewpoint(52.9550, -2.5900, 7000000)
                };
            }

            // Cleared on every appearance, so on returning to this screen the area must be drawn
            // again before IsValid becomes true.
            PackageExtents = null;

            base.ViewAppearing();
        }

        public void ZoomIn()
        {
            // With no subscriber, the null-conditional makes this a no-op.
            ZoomInEvent?.Invoke();
        }

        public void ZoomOut()
        {
            ZoomOutEvent?.Invoke();
        }

        #region Service Event Handlers

        /// <summary>
        /// Only flips the flag; layers and legend are still loaded by Initialize alone.
        /// </summary>
        private void OnLoggedIn(LoggedInMessage message) => IsLoggedIn = true;
        #endregion
    }
}
