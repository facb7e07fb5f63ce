/*
 * Sets up the MvvmCross application at startup: it picks an appsettings JSON file, loads it into
 * an IConfiguration, and registers configuration options, persistence, HTTP, data services and
 * service factories in the Mvx IoC container before naming the first view model. Most data
 * services are built by lambdas that run only when they are resolved, so ApiUrls and ClientIds are
 * read from configuration at that moment, not at registration. MasterPath must be set before
 * Initialize runs. AuthenticationAction is read only when IHttpService is first resolved, so a
 * value set after Initialize but before that first resolve still reaches the HTTP service.
 */
using System;
using System.IO;
using System.Net.Http;
using Esri.ArcGISRuntime;
using Cydaria.Cobalt.App.Models.Authentication;
using Cydaria.Cobalt.App.ViewModels.Packages;
using Cydaria.Cobalt.Utilities.Http;
using Cydaria.Cobalt.Utilities.Http.Models;
using Cydaria.Cobalt.SDK.Geotechnical.Picklists;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.SDK.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Geotechnical.OffNetworkReasons;
using Cydaria.Cobalt.SDK.Geotechnical.UniclassAdmmCodes;
using Cydaria.Cobalt.SDK.Geotechnical.ConditionSets.FeatureGrades;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Nrmrs;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.OffNetworkReasons;
using Cydaria.Cobalt.App.Services.UniclassAdmmCodes;
using Cydaria.Cobalt.App.Services.FeatureGrades;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.SDK.Network.Areas;
using Cydaria.Cobalt.SDK.Network.Locations;
using Cydaria.Cobalt.SDK.Network.NetworkGeometries;
using Cydaria.Cobalt.App.Services.Areas;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.NetworkGeometries;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.Services.Offsets;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.OffsetCalculations;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.Convesions;
using MvvmCross;
using MvvmCross.ViewModels;
using Microsoft.Extensions.Configuration;
using Cydaria.Cobalt.SDK.Maps.Authentication;
using Cydaria.Cobalt.SDK.Maps.Layers;
using Cydaria.Cobalt.App.Services.Maps.Authentication;
using Cydaria.Cobalt.App.Services.Maps.Layers;
using Cydaria.Cobalt.App.Services.Geolocator;
using Cydaria.Cobalt.SDK.Geotechnical.Sync;
using Cydaria.Cobalt.App.Services.Sync;
using Cydaria.Cobalt.SDK.Geotechnical.Ping;
using Microsoft.Extensions.Options;
using Cydaria.Cobalt.SDK.Models.Configuration;
using Cydaria.Cobalt.SDK.Files;
using Cydaria.Cobalt.App.Services.Pings;
using Cydaria.Cobalt.App.Services.Documents;

namespace Cydaria.Cobalt.App.ViewModels
{
    /// <summary>
    /// Acts as the MvvmCross application object, and its Initialize method fills the container that
    /// the view models resolve from.
    /// </summary>
    public class CoreApp : MvxApplication
    {
        /// <summary>
        /// Stays null until Initialize builds it, so the three section properties below throw if
        /// they are read before Initialize.
        /// </summary>
        private IConfiguration _configuration;

        /// <summary>
        /// Settings folder for the dev and staging files, and the root passed to both persistence
        /// services; Initialize passes it to Path.Combine, which throws if it is null.
        /// </summary>
        public string MasterPath { get; set; }

        /// <summary>
        /// Binds a new object from the "ApiUrls" section on each read rather than caching it, so
        /// each registration lambda that uses it binds the section again when it runs.
        /// </summary>
        public ApiUrls ApiUrls => GetSection<ApiUrls>("ApiUrls");

        /// <summary>
        /// Rebinds the "Microservices" section on each read, in the same way as ApiUrls.
        /// </summary>
        public Microservices Microservices => GetSection<Microservices>("Microservices");

        /// <summary>
        /// Rebinds the "ClientIds" section on each read; TabletGAD from it is passed to the
        /// authenticated HTTP service.
        /// </summary>
        public ClientIds ClientIds => GetSection<ClientIds>("ClientIds");

        /// <summary>
        ///     Sets the action to authenticate the user
        /// </summary>
        public Action<string> AuthenticationAction { get; set; }

        /// <summary>
        /// Order matters: configuration must be built before the options are resolved further down,
        /// and RegisterAppStart comes last, after every registration is in place.
        /// </summary>
        public override void Initialize()
        {
            // Sets the ArcGIS Runtime license first, before any service that might use the mapping
            // SDK is registered or resolved.
            ArcGISRuntimeEnvironment.SetLicense("YOUR_ARCGIS_RUNTIME_LICENSE_KEY");

            //set environment path, and set the environment appsettings.json path depending on whether the dev/staging json file exists or not
            var masterPath = Windows.ApplicationModel.Package.Current.InstalledLocation.Path;
            // Defaults to appsettings.json in the package's installed folder; MasterPath replaces
            // both the folder and the file name only if one of the override files is found there.
            var environmentFilePath = "appsettings.json";
            // Dev is checked before staging, so if both files exist in MasterPath the dev file
            // wins and the staging file is ignored.
            if (System.IO.File.Exists(System.IO.Path.Combine(MasterPath, "appsettings_dev.json")))
            {
                // The base path changes along with the file name, because the override files are
                // looked for in MasterPath and not in the installed folder.
                masterPath = MasterPath;
                environmentFilePath = "appsettings_dev.json";
            }
            else if (System.IO.File.Exists(System.IO.Path.Combine(MasterPath, "appsettings_staging.json")))
            {
                // Reached only when there is no dev file, so staging is used only on its own.
                masterPath = MasterPath;
                environmentFilePath = "appsettings_staging.json";
            }

            //sets the configuration in an IConfiguration object
            _configuration = new ConfigurationBuilder().SetBasePath(masterPath).AddJsonFile(environmentFilePath).Build();

            //registers the api urls 
            Mvx.IoCProvider.RegisterType<IOptions<ApiUrls>>(() => Options.Create(_configuration.GetSection("ApiUrls").Get<ApiUrls>()));

            //registers the microservices 
            Mvx.IoCProvider.RegisterType<IOptions<Microservices>>(() => Options.Create(_configuration.GetSection("Microservices").Get<Microservices>()));

            //registers the client ids 
            Mvx.IoCProvider.RegisterType<IOptions<ClientIds>>(() => Options.Create(_configuration.GetSection("ClientIds").Get<ClientIds>()));

            //registers the persistence service
            Mvx.IoCProvider.RegisterType(() => new MasterPersistenceService(MasterPath));
            // Uses MasterPath, not the local masterPath, so package data is stored under
            // MasterPath even when configuration came from the installed folder.
            Mvx.IoCProvider.RegisterType<IPackagePersistenceServiceFactory>(() => new PackagePersistenceServiceFactory(MasterPath));

            //registers the http client
            Mvx.IoCProvider.RegisterSingleton(new HttpClient());

            //registers the http service
            Mvx.IoCProvider.RegisterSingleton<IHttpService>(() => new AuthenticatedHttpService(Mvx.IoCProvider.Resolve<HttpClient>(), AuthenticationAction, CodeReturnedCallback, ApiUrls.AuthUrl, ApiUrls.RedirectUrl, ClientIds.TabletGAD));

            //registers the picklists data services
            Mvx.IoCProvider.RegisterType<IPicklistsDataService>(() => new PicklistsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Fully qualified because this is the Network SDK's picklists data service, while the
            // short name IPicklistsDataService above refers to the Geotechnical one brought in by
            // a using.
            Mvx.IoCProvider.RegisterType<Cydaria.Cobalt.SDK.Network.Picklists.IPicklistsDataService>(() => new Cydaria.Cobalt.SDK.Network.Picklists.PicklistsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Interface-to-class registrations let MvvmCross build the class and fill its
            // constructor parameters from the container, so each factory like this relies on the
            // data service lambdas registered before it.
            Mvx.IoCProvider.RegisterType<IPicklistsServiceFactory, PicklistsServiceFactory>();

            //registers the condition items data services
            Mvx.IoCProvider.RegisterType<IConditionItemsDataService>(() => new ConditionItemsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Builds from the condition items data service registered just above.
            Mvx.IoCProvider.RegisterType<IConditionItemsServiceFactory, ConditionItemsServiceFactory>();

            //registers the condition sets data services
            Mvx.IoCProvider.RegisterType<IConditionSetsDataService>(() => new ConditionSetsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Gets its condition sets data service through constructor resolution.
            Mvx.IoCProvider.RegisterType<IConditionSetsServiceFactory, ConditionSetsServiceFactory>();

            //registers the inventory items data services
            Mvx.IoCProvider.RegisterType<IInventoryItemsDataService>(() => new InventoryItemsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the inventory items data service registered on the line before.
            Mvx.IoCProvider.RegisterType<IInventoryItemsServiceFactory, InventoryItemsServiceFactory>();

            //registers the inventory sets data services
            Mvx.IoCProvider.RegisterType<IInventorySetsDataService>(() => new InventorySetsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the inventory sets data service registered just above.
            Mvx.IoCProvider.RegisterType<IInventorySetsServiceFactory, InventorySetsServiceFactory>();

            //registers the slope geometries data services
            Mvx.IoCProvider.RegisterType<ISlopeGeometriesDataService>(() => new SlopeGeometriesDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Resolves the slope geometries data service through its constructor.
            Mvx.IoCProvider.RegisterType<ISlopeGeometriesServiceFactory, SlopeGeometriesServiceFactory>();

            //registers the nrmrs data services
            Mvx.IoCProvider.RegisterType<INonRoutineMaintenanceRequirementsDataService>(() => new NonRoutineMaintenanceRequirementsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // The factory is named Nrmrs, but the data service it resolves is registered under the
            // full NonRoutineMaintenanceRequirements interface.
            Mvx.IoCProvider.RegisterType<INrmrsServiceFactory, NrmrsServiceFactory>();

            //registers the geotechnical assets data services
            Mvx.IoCProvider.RegisterType<IAssetsDataService>(() => new AssetsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Resolves the assets data service registered just above.
            Mvx.IoCProvider.RegisterType<IGeotechnicalAssetsServiceFactory, GeotechnicalAssetsServiceFactory>();

            //registers the activities  services
            Mvx.IoCProvider.RegisterType<IActivitiesServiceFactory, ActivitiesServiceFactory>();

            //registers the off network reasons data services
            Mvx.IoCProvider.RegisterType<IOffNetworkReasonsDataService>(() => new OffNetworkReasonsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the off network reasons data service registered above.
            Mvx.IoCProvider.RegisterType<IOffNetworkReasonsServiceFactory, OffNetworkReasonsServiceFactory>();

            //registers the uniclass admm codes data services
            Mvx.IoCProvider.RegisterType<IUniclassAdmmCodesDataService>(() => new UniclassAdmmCodesDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the Uniclass ADMM codes data service registered above.
            Mvx.IoCProvider.RegisterType<IUniclassAdmmCodesServiceFactory, UniclassAdmmCodesServiceFactory>();

            //registers the feature grades data services
            Mvx.IoCProvider.RegisterType<IFeatureGradesDataService>(() => new FeatureGradesDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the feature grades data service registered above.
            Mvx.IoCProvider.RegisterType<IFeatureGradesServiceFactory, FeatureGradesServiceFactory>();
            // Has no data service of its own here; whatever it needs comes from the container.
            Mvx.IoCProvider.RegisterType<IPackagesService,PackagesService>();

            //registers the areas data services
            Mvx.IoCProvider.RegisterType<IAreasDataService>(() => new AreasDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the areas data service registered above.
            Mvx.IoCProvider.RegisterType<IAreasServiceFactory, AreasServiceFactory>();

            //registers the locations data services
            Mvx.IoCProvider.RegisterType<ILocationsDataService>(() => new LocationsDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the locations data service registered above.
            Mvx.IoCProvider.RegisterType<ILocationsServiceFactory, LocationsServiceFactory>();

            //registers the network geometries data services
            Mvx.IoCProvider.RegisterType<IOsNetworkGeometriesDataService>(() => new OsNetworkGeometriesDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // The OS network geometries use their own data service and factory pair.
            Mvx.IoCProvider.RegisterType<IOsNetworkGeometriesServiceFactory, OsNetworkGeometriesServiceFactory>();
            // The IAMS network geometries are registered as a second, separate pair with the same
            // gateway URL and HTTP service.
            Mvx.IoCProvider.RegisterType<IIamsNetworkGeometriesDataService>(() => new IamsNetworkGeometriesDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            Mvx.IoCProvider.RegisterType<IIamsNetworkGeometriesServiceFactory, IamsNetworkGeometriesServiceFactory>();

            // The snaps, offsets, geometry, offset calculation and recalculation services get no
            // lambdas; MvvmCross builds them from whatever their constructors ask of the
            // container.
            Mvx.IoCProvider.RegisterType<ISnapsServiceFactory, SnapsServiceFactory>();
            Mvx.IoCProvider.RegisterType<IOffsetsServiceFactory, OffsetsServiceFactory>();
            Mvx.IoCProvider.RegisterType<IGeometriesService, GeometriesService>();
            Mvx.IoCProvider.RegisterType<IOffsetCalculationsService, OffsetCalculationsService>();
            Mvx.IoCProvider.RegisterType<IGeometryRecalculationsServiceFactory, GeometryRecalculationsServiceFactory>();

            // The conversions service is registered by type only, like the geometry services
            // above.
            Mvx.IoCProvider.RegisterType<IConversionsService, ConversionsService>();

            //registers the authentication service
            Mvx.IoCProvider.RegisterType<IAuthenticationDataService>(() => new AuthenticationDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the authentication data service registered just above.
            Mvx.IoCProvider.RegisterType<IAuthenticationService, AuthenticationService>();

            //registers the layers service
            Mvx.IoCProvider.RegisterType<ILayersDataService>(() => new LayersDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the layers data service registered just above.
            Mvx.IoCProvider.RegisterType<ILayersService, LayersService>();

            //registers the geolocator service
            Mvx.IoCProvider.RegisterType<IGeolocatorService, GeolocatorService>();

            //registers the syncs service
            Mvx.IoCProvider.RegisterType<ISyncDataService>(() => new SyncDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the sync data service registered just above.
            Mvx.IoCProvider.RegisterType<ISyncService, SyncService>();

            //registers the pings service
            Mvx.IoCProvider.RegisterType<IPingDataService>(() => new PingDataService(ApiUrls.GatewayUrl, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the ping data service registered just above.
            Mvx.IoCProvider.RegisterType<IPingsService, PingsService>();

            //registers files data services
            var apiUrlsOptions = Mvx.IoCProvider.Resolve<IOptions<ApiUrls>>();
            // Resolving here runs the option lambdas once, so the document and file data services
            // share these option objects captured at this point, unlike the data services above,
            // which read ApiUrls on each resolve.
            var microservicesOptions = Mvx.IoCProvider.Resolve<IOptions<Microservices>>();
            // ClientIds options are passed only to the files data service below.
            var clientIdsOptions = Mvx.IoCProvider.Resolve<IOptions<ClientIds>>();
            // Takes options objects instead of a gateway URL string, unlike the other data
            // services.
            Mvx.IoCProvider.RegisterType<IDocumentsDataService>(() => new DocumentsDataService(apiUrlsOptions, microservicesOptions, Mvx.IoCProvider.Resolve<IHttpService>()));
            // Depends on the documents data service registered just above.
            Mvx.IoCProvider.RegisterType<IDocumentsServiceFactory, DocumentsServiceFactory>();

            // Registered without a factory, so callers resolve the files data service directly.
            Mvx.IoCProvider.RegisterType<IFilesDataService>(() => new FilesDataService(apiUrlsOptions, microservicesOptions, clientIdsOptions, Mvx.IoCProvider.Resolve<IHttpService>()));

            // Names PackagesViewModel as the first view model shown once startup completes.
            RegisterAppStart<PackagesViewModel>();
        }

        /// <summary>
        /// Binds a section to T through the configuration binder; a missing section gives
        /// default(T), and later reads of its URLs then fail.
        /// </summary>
        private T GetSection<T>(string key) => _configuration.GetSection(key).Get<T>();

        /// <summary>
        /// Static, so one callback instance is shared by the whole app and exists before Initialize
        /// passes it to AuthenticatedHttpService.
        /// </summary>
        public static AuthorisationCodeCallback CodeReturnedCallback = new AuthorisationCodeCallback();
    }
}
