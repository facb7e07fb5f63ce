/*
 * Downloads, syncs and deletes field-data packages, each of which has one row in a shared master
 * store and its own per-package database built through per-package services. The factories
 * injected in the constructor are keyed by a package id; each public workflow first creates the
 * services it needs for that id and keeps them in instance fields. The workflow then drives them
 * in a fixed order and publishes progress text through the messenger. InitializePackage fills a
 * new package, SyncData pushes closed assets to the server, DownloadSyncedData refreshes a package
 * from the server, and DeleteDatabase removes a package. DisposeServices releases the per-package
 * services at the end of the two download workflows.
 */
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Maps;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Models.Packages.NewPackage;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.Areas;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.FeatureGrades;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Maps.Authentication;
using Cydaria.Cobalt.App.Services.Maps.Layers;
using Cydaria.Cobalt.App.Services.NetworkGeometries;
using Cydaria.Cobalt.App.Services.Nrmrs;
using Cydaria.Cobalt.App.Services.OffNetworkReasons;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Sync;
using Cydaria.Cobalt.App.Services.UniclassAdmmCodes;
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Packages
{
    /// <summary>
    /// Holds the per-package services in fields that every workflow reassigns. Two workflows
    /// running at once on one instance would therefore replace each other's services.
    /// </summary>
    public class PackagesService : IPackagesService
    {
        /// <summary>
        /// Factories that build one service instance bound to a given package id. They are kept so
        /// that each workflow can create fresh services for whichever package it is handed.
        /// </summary>
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly ISlopeGeometriesServiceFactory _slopeGeometriesServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly INrmrsServiceFactory _nrmrsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IAreasServiceFactory _areasServiceFactory;
        private readonly ILocationsServiceFactory _locationsServiceFactory;
        private readonly IOsNetworkGeometriesServiceFactory _osNetworkGeometriesServiceFactory;
        private readonly IIamsNetworkGeometriesServiceFactory _iamsNetworkGeometriesServiceFactory;
        private readonly IOffNetworkReasonsServiceFactory _offNetworkReasonsServiceFactory;
        private readonly IUniclassAdmmCodesServiceFactory _uniclassAdmmCodesServiceFactory;
        private readonly IFeatureGradesServiceFactory _featureGradesServiceFactory;
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IFilesServiceFactory _filesServiceFactory;
        private readonly IAuthenticationService _authenticationService;
        private readonly ILayersService _layersService;
        private readonly ISyncService _syncService;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Builds the persistence service for a single package's own database. InitializePackage
        /// uses it to generate map layers, and DeleteDatabase uses it to delete that database.
        /// </summary>
        private readonly IPackagePersistenceServiceFactory _packagePersistenceServiceFactory;
        /// <summary>
        /// Shared store whose Packages set lists every package. It is used directly rather than
        /// through a factory because it is not tied to one package.
        /// </summary>
        private readonly MasterPersistenceService _masterPersistenceService;

        private readonly IMvxLog _log;

        /// <summary>
        /// Per-package service instances that the workflows assign and DisposeServices releases. A
        /// field keeps its last instance until another workflow overwrites it.
        /// </summary>
        private PackagePersistenceService _packagePersistenceService;
        private ActivitiesService _activitiesService;
        private GeotechnicalAssetsService _assetsService;
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private InventorySetsService _inventorySetsService;
        private ConditionItemsService _conditionItemsService;
        private ConditionSetsService _conditionSetsService;
        private NrmrsService _nrmrsService;
        private PicklistsService _picklistsService;
        private AreasService _areasService;
        private LocationsService _locationsService;
        private OsNetworkGeometriesService _osNetworkGeometriesService;
        private IamsNetworkGeometriesService _iamsNetworkGeometriesService;
        private OffNetworkReasonsService _offNetworkReasonsService;
        private UniclassAdmmCodesService _uniclassAdmmCodesService;
        private FeatureGradesService _featureGradesService;
        private DocumentsService _documentsService;
        /// <summary>
        /// Held through its interface, unlike the concrete service fields above. SyncData and
        /// DownloadSyncedData set it, and DisposeServices does not touch it.
        /// </summary>
        private IFilesService _filesService;

        /// <summary>
        /// Prefix for each progress message of InitializePackage; a step text from the list below
        /// is appended to it.
        /// </summary>
        public const string BASE_TEXT = "Downloading new package contents: ";

        /// <summary>
        /// Step texts, numbered out of 14, appended to BASE_TEXT. Steps 1 to 3 are published only
        /// when a map token is obtained, and steps 7 to 14 only when the package has assets.
        /// </summary>
        public const string MAP_LAYERS_TEXT = "1/14 - Download map layers.";
        public const string BASE_MAP_TEXT = "2/14 - Download base map.";
        public const string AERIAL_PHOTOGRAPHY_TEXT = "3/14 - Download aerial photography layer.";
        public const string COMMON_DATA_TEXT = "4/14 - Download common data.";
        public const string NETWORK_SEGMENTS_TEXT = "5/14 - Download network segments.";
        public const string ASSETS_TEXT = "6/14 - Download assets.";
        public const string LOCATION_TEXT = "7/14 - Download locations.";
        public const string SLOPE_GEOMETRIES_TEXT = "8/14 - Download slope geometries.";
        public const string INVENTORY_ITEM_TEXT = "9/14 - Download inventory items.";
        public const string INVENTORY_SETS_TEXT = "10/14 - Download inventory sets.";
        public const string CONDITION_ITEMS_TEXT = "11/14 - Download condition items.";
        public const string CONDITION_SETS_TEXT = "12/14 - Download condition sets.";
        public const string NRMR_TEXT = "13/14 - Download non routine maintenance requirements.";
        public const string FILES_TEXT = "14/14 - Download files.";

        /// <summary>
        /// Prefix for the per-asset progress message in SyncData, followed by a running count such
        /// as "Sync asset 2/5".
        /// </summary>
        public const string SYNC_BASE_TEXT = "Sync data: ";

        /// <summary>
        /// Prefix for DownloadSyncedData progress; the steps below are numbered out of 9. That
        /// method reuses BASE_TEXT with FILES_TEXT for its final file step.
        /// </summary>
        public const string DOWNLOAD_SYNC_TEXT = "Download synced data: ";

        public const string DOWNLOAD_SYNCED_OS_SEGMENTS = "1/9 - OS network segments";
        public const string DOWNLOAD_SYNCED_IAMS_SEGMENTS = "2/9 - IAM-IS network segments";
        public const string DOWNLOAD_SYNCED_ASSETS = "3/9 - assets";
        public const string DOWNLOAD_SYNCED_SLOPES = "4/9 - slope geometries";
        public const string DOWNLOAD_SYNCED_INVENTORY_ITEMS = "5/9 - inventory items";
        public const string DOWNLOAD_SYNCED_CONDITION_ITEMS = "6/9 - condition items";
        public const string DOWNLOAD_SYNCED_INVENTORY_SETS = "7/9 - inventory sets";
        public const string DOWNLOAD_SYNCED_CONDITION_SETS = "8/9 - condition sets";
        public const string DOWNLOAD_SYNCED_NRMRS = "9/9 - non routine maintenance requirements";

        /// <summary>
        /// Only stores its dependencies and creates a logger; no per-package service exists until a
        /// workflow method runs.
        /// </summary>
        public PackagesService(
            IActivitiesServiceFactory activitiesServiceFactory,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            ISlopeGeometriesServiceFactory slopeGeometriesServiceFactory,
            IInventoryItemsServiceFactory inventoryItemsServiceFactory,
            IInventorySetsServiceFactory inventorySetsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            INrmrsServiceFactory nrmrsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IAreasServiceFactory areasServiceFactory,
            ILocationsServiceFactory locationsServiceFactory,
            IOsNetworkGeometriesServiceFactory osNetworkGeometriesServiceFactory,
            IIamsNetworkGeometriesServiceFactory iamsNetworkGeometriesServiceFactory,
            IOffNetworkReasonsServiceFactory offNetworkReasonsServiceFactory,
            IUniclassAdmmCodesServiceFactory uniclassAdmmCodesServiceFactory,
            IFeatureGradesServiceFactory featureGradesServiceFactory,
            IDocumentsServiceFactory documentsServiceFactory,
            IFilesServiceFactory filesServiceFactory,
            IAuthenticationService authenticationService,
            ILayersService layersService,
            ISyncService syncService,
            IMvxMessenger messenger,
            IPackagePersistenceServiceFactory packagePersistenceServiceFactory,
            MasterPersistenceService masterPersistenceService,
            IMvxLogProvider logProvider)
        {
            _activitiesServiceFactory = activitiesServiceFactory;
            _assetsServiceFactory = assetsServiceFactory;
            _slopeGeometriesServiceFactory = slopeGeometriesServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _nrmrsServiceFactory = nrmrsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _areasServiceFactory = areasServiceFactory;
            _locationsServiceFactory = locationsServiceFactory;
            _osNetworkGeometriesServiceFactory = osNetworkGeometriesServiceFactory;
            _iamsNetworkGeometriesServiceFactory = iamsNetworkGeometriesServiceFactory;
            _offNetworkReasonsServiceFactory = offNetworkReasonsServiceFactory;
            _uniclassAdmmCodesServiceFactory = uniclassAdmmCodesServiceFactory;
            _featureGradesServiceFactory = featureGradesServiceFactory;
            _documentsServiceFactory = documentsServiceFactory;
            _filesServiceFactory = filesServiceFactory;
            _authenticationService = authenticationService;
            _layersService = layersService;
            _syncService = syncService;
            _messenger = messenger;

            _packagePersistenceServiceFactory = packagePersistenceServiceFactory;
            _masterPersistenceService = masterPersistenceService;

            _log = logProvider.GetLogFor<PackagesService>();
        }

        /// <summary>
        /// Materialises every package row from the master store into a list.
        /// </summary>
        public async Task<IEnumerable<Package>> GetPackagesAsync() => await _masterPersistenceService.Packages.ToListAsync();

        /// <summary>
        /// Returns the first package whose Id matches, or null when none does.
        /// </summary>
        public async Task<Package> GetPackageAsync(Guid packageId) => await _masterPersistenceService.Packages.FirstOrDefaultAsync(x => x.Id == packageId);

        /// <summary>
        /// Adds the package to the master store and saves the change straight away.
        /// </summary>
        public async Task<Package> AddPackageAsync(Package package)
        {
            try
            {
                await _masterPersistenceService.Packages.AddAsync(package);
                await _masterPersistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                // The failure is logged and swallowed, so the caller gets no exception.
                _log.Error(e, "Failed to add package: " + e.Message);
            }

            // The same instance passed in is returned whether or not the save succeeded. The
            // return value therefore does not tell a caller whether the row was stored.
            return package;
        }

        /// <summary>
        /// Marks the whole package entity as modified and saves it. A failure is logged and the
        /// passed-in instance is still returned, as in AddPackageAsync.
        /// </summary>
        public async Task<Package> UpdatePackageAsync(Package package)
        {
            try
            {
                _masterPersistenceService.Packages.Update(package);
                await _masterPersistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e, "Failed to update package: " + e.Message);
            }

            return package;
        }

        /// <summary>
        /// Fills a newly created package's database with map layers, reference data, network
        /// segments and the chosen assets with their related records. Progress goes to the
        /// messenger at each step. The activities and files services are not created here.
        /// </summary>
        public async Task InitializePackage(NewPackageNavParam parameters)
        {
            // Every service below is bound to the new package's id, so all the downloads that
            // follow land in that package's database.
            _packagePersistenceService = _packagePersistenceServiceFactory.Create(parameters.Package.Id);
            _assetsService = _assetsServiceFactory.Create(parameters.Package.Id);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(parameters.Package.Id);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(parameters.Package.Id);
            _inventorySetsService = _inventorySetsServiceFactory.Create(parameters.Package.Id);
            _conditionItemsService = _conditionItemsServiceFactory.Create(parameters.Package.Id);
            _conditionSetsService = _conditionSetsServiceFactory.Create(parameters.Package.Id);
            _nrmrsService = _nrmrsServiceFactory.Create(parameters.Package.Id);
            _picklistsService = _picklistsServiceFactory.Create(parameters.Package.Id);
            _areasService = _areasServiceFactory.Create(parameters.Package.Id);
            _locationsService = _locationsServiceFactory.Create(parameters.Package.Id);
            _osNetworkGeometriesService = _osNetworkGeometriesServiceFactory.Create(parameters.Package.Id);
            _iamsNetworkGeometriesService = _iamsNetworkGeometriesServiceFactory.Create(parameters.Package.Id);
            _offNetworkReasonsService = _offNetworkReasonsServiceFactory.Create(parameters.Package.Id);
            _uniclassAdmmCodesService = _uniclassAdmmCodesServiceFactory.Create(parameters.Package.Id);
            _featureGradesService = _featureGradesServiceFactory.Create(parameters.Package.Id);
            _documentsService = _documentsServiceFactory.Create(parameters.Package.Id);

            // The token comes back as a JSON string and is deserialised into a MapToken. Without a
            // token, the map layer steps are skipped and the data steps still run.
            var token = await _authenticationService.GetTokenAsync();

            MapToken mapToken = null;

            if (token != null)
            {
                mapToken = JsonConvert.DeserializeObject<MapToken>(token);
            }

            // Steps 1 to 3 need the map token. The layer list is fetched once and then reused to
            // find the base map and aerial photography URIs.
            if (mapToken != null)
            {
                var layers = await _layersService.GetTabletGadLayers(mapToken.Token);

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + MAP_LAYERS_TEXT });

                // Map content is limited to the package extents chosen for the new package.
                await _packagePersistenceService.GenerateGeodatabases(layers, parameters.Extents, mapToken.Token);

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + BASE_MAP_TEXT });

                await _packagePersistenceService.GenerateBaseMapLayer(_layersService.GetBaseMapUri(layers), parameters.Extents, mapToken.Token);

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + AERIAL_PHOTOGRAPHY_TEXT });

                await _packagePersistenceService.GenerateAerialPhotographyLayer(_layersService.GetAerialPhotographyLayerUri(layers), parameters.Extents, mapToken.Token);
            }

            // Common reference data is downloaded and stored in a fixed sequence: areas,
            // off-network reasons, Uniclass ADMM codes, feature grades, picklists and picklist
            // groups. None of it depends on the extents or the assets.
            _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + COMMON_DATA_TEXT });

            // A null areas download is turned into an empty list, so AddAreasAsync always receives
            // a collection.
            var areas = await _areasService.DownloadAreasAsync() ?? new List<Area>();

            await _areasService.AddAreasAsync(areas);

            var offNetworkReasons = await _offNetworkReasonsService.DownloadOffNetworkReasonsAsync();

            await _offNetworkReasonsService.AddOffNetworkReasonsAsync(offNetworkReasons);

            var uniclassAdmmCodes = await _uniclassAdmmCodesService.DownloadUniclassAdmmCodesAsync();

            await _uniclassAdmmCodesService.AddUniclassAdmmCodesAsync(uniclassAdmmCodes);

            var featureGrades = await _featureGradesService.DownloadFeatureGradesAsync();

            await _featureGradesService.AddFeatureGradesAsync(featureGrades);

            var picklists = await _picklistsService.DownloadPicklistsAsync();

            await _picklistsService.AddPicklistsAsync(picklists);

            var picklistGroups = await _picklistsService.DownloadPicklistGroupsAsync();

            await _picklistsService.AddPicklistGroupsAsync(picklistGroups);

            _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + NETWORK_SEGMENTS_TEXT });

            // Both kinds of network segment are fetched for the package extents, and a null result
            // is replaced by an empty list before it is stored.
            var roadSegments = await _osNetworkGeometriesService.DownloadOsNetworkGeometriesAsync(parameters.Extents) ?? new List<Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries.OsNetworkGeometry>();

            await _osNetworkGeometriesService.AddOsNetworkGeometriesAsync(roadSegments);

            var iamsNetworkGeometries = await _iamsNetworkGeometriesService.DownloadIamsNetworkGeometriesAsync(parameters.Extents) ?? new List<Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries.IamsNetworkGeometry>();

            await _iamsNetworkGeometriesService.AddIamsNetworkGeometriesAsync(iamsNetworkGeometries);

            _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + ASSETS_TEXT });

            // The assets come from the navigation parameters rather than from a download; they are
            // the assets selected for this package.
            var assets = parameters.GeotechnicalAssets;

            // Collects the ids of every entity whose documents are fetched in the last step. It
            // starts with the asset ids and is empty when assets is null.
            var entityGuids = assets?.Select(a => a.Id).ToList() ?? new List<Guid>();

            // Every step from here to the files depends on at least one asset. With none, only the
            // ASSETS_TEXT message is published and DisposeServices runs next.
            if (assets != null && assets.Any())
            {
                await _assetsService.AddAssetsAsync(assets);

                // Locations receive the whole asset objects, while the later steps are given only
                // their ids.
                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + LOCATION_TEXT });
                await _locationsService.DownloadAndPersistLocationsAsync(assets);

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + SLOPE_GEOMETRIES_TEXT });
                // The download-and-persist calls return the ids of the records they stored. Those
                // ids are appended so that the files step also fetches documents attached to them.
                // For example, 2 assets with 3 slope geometries give a list of 5 ids at this
                // point.
                entityGuids.AddRange(await _slopeGeometriesService.DownloadAndPersistSlopeGeometriesAsync(assets.Select(x => x.Id)));

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + INVENTORY_ITEM_TEXT });
                entityGuids.AddRange(await _inventoryItemsService.DownloadAndPersistInventoryItemsAsync(assets.Select(x => x.Id)));

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + INVENTORY_SETS_TEXT });

                // Sets are downloaded and stored in two calls, and their ids are taken from the
                // downloaded objects themselves.
                var inventorySets = await _inventorySetsService.DownloadInventorySetsAsync(assets.Select(x => x.Id));

                await _inventorySetsService.AddInventorySetsAsync(inventorySets);

                entityGuids.AddRange(inventorySets.Select(s => s.Id));

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + CONDITION_ITEMS_TEXT });
                entityGuids.AddRange(await _conditionItemsService.DownloadAndPersistConditionItemsAsync(assets.Select(x => x.Id)));

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + CONDITION_SETS_TEXT });

                var conditionSets = await _conditionSetsService.DownloadConditionSetsAsync(assets.Select(x => x.Id));

                await _conditionSetsService.AddConditionSetsAsync(conditionSets);

                entityGuids.AddRange(conditionSets.Select(s => s.Id));

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + NRMR_TEXT });

                // NRMRs are stored but add no ids, so the files step fetches no documents for
                // them.
                await _nrmrsService.DownloadAndPersistNrmrsAsync(assets.Select(x => x.Id));

                _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + FILES_TEXT });

                // Fetches documents for every id collected above: assets, slope geometries,
                // inventory items, inventory sets, condition items and condition sets.
                await _documentsService.DownloadAndPersistDocumentsAsync(entityGuids);
            }

            // Reached only when every step above completes; the services are then released.
            DisposeServices();
        }

        /// <summary>
        /// Pushes each closed asset in the package to the server, files first and then data. It
        /// returns the assets whose data sync reported success, in the order they were synced.
        /// </summary>
        public async Task<List<GeotechnicalAssetExtended>> SyncData(Package package)
        {
            // Creates the services that SyncService.SyncData needs, bound to this package. This
            // method does not call DisposeServices.
            _activitiesService = _activitiesServiceFactory.Create(package.Id);
            _assetsService = _assetsServiceFactory.Create(package.Id);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(package.Id);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(package.Id);
            _inventorySetsService = _inventorySetsServiceFactory.Create(package.Id);
            _conditionItemsService = _conditionItemsServiceFactory.Create(package.Id);
            _conditionSetsService = _conditionSetsServiceFactory.Create(package.Id);
            _nrmrsService = _nrmrsServiceFactory.Create(package.Id);
            _documentsService = _documentsServiceFactory.Create(package.Id);
            _filesService = _filesServiceFactory.Create(package.Id);
            _locationsService = _locationsServiceFactory.Create(package.Id);
            _picklistsService = _picklistsServiceFactory.Create(package.Id);

            var allAssets = await _assetsService.GetAssetsAsync();

            // Only assets whose inspection status is Closed are sent; all other assets stay local.
            var closedAssets = allAssets.Where(a => a.InspectionStatus == Cydaria.Cobalt.App.Models.InspectionStatus.Closed);

            var syncedAssets = new List<GeotechnicalAssetExtended>();

            // Starts at 1 because it is shown as the position of the asset being synced. For
            // example, the first message of three reads "Sync asset 1/3".
            int assetCount = 1;

            foreach (var asset in closedAssets)
            {
                // The total is the count of closed assets, recomputed on the filtered sequence at
                // each pass.
                _messenger.Publish(new UpdateTextMessage(this) { Text = SYNC_BASE_TEXT + "Sync asset " + assetCount + "/" + closedAssets.Count() });

                // Sends the asset's files first. A null result means there are no documents to
                // pass on, and the asset's data sync is then skipped.
                var documents = await _syncService.SyncFiles(asset, _documentsService, _filesService, _log, package.Id);

                // The counter is advanced only inside this branch. For example, with three assets
                // where the second returns null, the messages read 1/3, 2/3, 2/3.
                if (documents != null)
                {
                    try
                    {
                        var syncResponse = await _syncService.SyncData(asset,
                            documents,
                            _activitiesService,
                            _slopeGeometriesService,
                            _inventoryItemsService,
                            _inventorySetsService,
                            _conditionItemsService,
                            _conditionSetsService,
                            _nrmrsService,
                            _locationsService,
                            _picklistsService,
                            _log,
                            package.Id);

                        // Only a response with SyncStatus true adds the asset to the result. A
                        // false status logs the server message, and an exception is logged. In
                        // both cases the loop moves on to the next asset.
                        if (syncResponse.SyncStatus)
                        {
                            syncedAssets.Add(asset);
                        }

                        else
                        {
                            _log.Error(syncResponse.Message, "Package ID: " + package.Id + ". Failed to sync data for asset " + asset.Id);
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e, "Package ID: " + package.Id + ". Failed to sync data for asset " + asset.Id);
                    }

                    assetCount++;
                }
            }
            // Assets skipped for null documents or failed syncs are absent. An empty list means no
            // closed asset synced.
            return syncedAssets;
        }
        /// <summary>
        /// Writes the given documents into the package's database through a freshly created
        /// documents service.
        /// </summary>
        public async Task UpdateDocuments(Package package, List<SDK.Models.Documents.Document> documents)
        {
            _documentsService = _documentsServiceFactory.Create(package.Id);

            await _documentsService.UpdateDocumentsAsync(documents);
        }

        /// <summary>
        /// Refreshes a package from the server after a sync: it replaces both network segment sets
        /// for the package extents, then downloads and updates the given assets and their related
        /// records, documents and files. The given assets are normally the list returned by
        /// SyncData.
        /// </summary>
        public async Task DownloadSyncedData(Package package, IEnumerable<GeotechnicalAssetExtended> assets)
        {
            _osNetworkGeometriesService = _osNetworkGeometriesServiceFactory.Create(package.Id);
            _iamsNetworkGeometriesService = _iamsNetworkGeometriesServiceFactory.Create(package.Id);
            _activitiesService = _activitiesServiceFactory.Create(package.Id);
            _assetsService = _assetsServiceFactory.Create(package.Id);
            _slopeGeometriesService = _slopeGeometriesServiceFactory.Create(package.Id);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(package.Id);
            _inventorySetsService = _inventorySetsServiceFactory.Create(package.Id);
            _conditionItemsService = _conditionItemsServiceFactory.Create(package.Id);
            _conditionSetsService = _conditionSetsServiceFactory.Create(package.Id);
            _nrmrsService = _nrmrsServiceFactory.Create(package.Id);
            _documentsService = _documentsServiceFactory.Create(package.Id);
            _filesService = _filesServiceFactory.Create(package.Id);
            _locationsService = _locationsServiceFactory.Create(package.Id);
            _picklistsService = _picklistsServiceFactory.Create(package.Id);

            // The existing segments are read and deleted before the new download. If the download
            // returns null, the package is left with no OS segments, because the null becomes an
            // empty list.
            _messenger.Publish(new UpdateTextMessage(this) { Text = DOWNLOAD_SYNC_TEXT + DOWNLOAD_SYNCED_OS_SEGMENTS });

            var currentOsNetworkGeometries = await _osNetworkGeometriesService.GetOsNetworkGeometriesAsync();

            await _osNetworkGeometriesService.DeleteOsNetworkGeometriesAsync(currentOsNetworkGeometries);

            var roadSegments = await _osNetworkGeometriesService.DownloadOsNetworkGeometriesAsync(package.Extents) ?? new List<Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries.OsNetworkGeometry>();

            await _osNetworkGeometriesService.AddOsNetworkGeometriesAsync(roadSegments);

            _messenger.Publish(new UpdateTextMessage(this) { Text = DOWNLOAD_SYNC_TEXT + DOWNLOAD_SYNCED_IAMS_SEGMENTS });

            // Same delete-then-download order as the OS segments above, for the IAM-IS geometries.
            var currentIamsNetworkGeometries = await _iamsNetworkGeometriesService.GetIamsNetworkGeometriesAsync();

            await _iamsNetworkGeometriesService.DeleteIamsNetworkGeometriesAsync(currentIamsNetworkGeometries);

            var iamsNetworkGeometries = await _iamsNetworkGeometriesService.DownloadIamsNetworkGeometriesAsync(package.Extents) ?? new List<Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries.IamsNetworkGeometry>();

            await _iamsNetworkGeometriesService.AddIamsNetworkGeometriesAsync(iamsNetworkGeometries);

            _messenger.Publish(new UpdateTextMessage(this) { Text = DOWNLOAD_SYNC_TEXT + DOWNLOAD_SYNCED_ASSETS });
            // As in InitializePackage, the asset ids start the list that drives the document
            // download at the end.
            var entityGuids = assets.Select(a => a.Id).ToList();

            // Assets are downloaded again by id and then stored with update calls, so they must
            // already exist in the package.
            var updatedAssets = await _assetsService.DownloadAssetsAsync(assets.Select(a => a.Id));
            await _assetsService.UpdateAssetsAsync(updatedAssets);
            // Locations take the whole asset objects, as in InitializePackage.
            await _locationsService.DownloadAndUpdateLocationsAsync(assets);

            _messenger.Publish(new UpdateTextMessage(this) { Text = DOWNLOAD_SYNC_TEXT + DOWNLOAD_SYNCED_SLOPES });

            // Each call returns the ids of the records it updated, and these are appended for the
            // document step.
            entityGuids.AddRange(await _slopeGeometriesService.DownloadAndUpdateSlopeGeometriesAsync(assets.Select(x => x.Id)));

            _messenger.Publish(new UpdateTextMessage(this) { Text = DOWNLOAD_SYNC_TEXT + DOWNLOAD_SYNCED_INVENTORY_ITEMS });
            entityGuids.AddRange(await _inventoryItemsService.DownloadAndUpdateInventoryItemsAsync(assets.Select(x => x.Id)));

            _messenger.Publish(new UpdateTextMessage(this) { Text = DOWNLOAD_SYNC_TEXT + DOWNLOAD_SYNCED_CONDITION_ITEMS });
            entityGuids.AddRange(await _conditionItemsService.DownloadAndUpdateConditionItemsAsync(assets.Select(x => x.Id)));

            _messenger.Publish(new UpdateTextMessage(this) { Text = DOWNLOAD_SYNC_TEXT + DOWNLOAD_SYNCED_INVENTORY_SETS });

            // Sets are downloaded, stored with an update call, and their ids are appended, in the
            // same two-step pattern as InitializePackage.
            var inventorySets = await _inventorySetsService.DownloadInventorySetsAsync(assets.Select(x => x.Id));

            await _inventorySetsService.UpdateInventorySetsAsync(inventorySets);

            entityGuids.AddRange(inventorySets.Select(s => s.Id));

            _messenger.Publish(new UpdateTextMessage(this) { Text = DOWNLOAD_SYNC_TEXT + DOWNLOAD_SYNCED_CONDITION_SETS });

            var conditionSets = await _conditionSetsService.DownloadConditionSetsAsync(assets.Select(x => x.Id));

            await _conditionSetsService.UpdateConditionSetsAsync(conditionSets);

            entityGuids.AddRange(conditionSets.Select(s => s.Id));

            _messenger.Publish(new UpdateTextMessage(this) { Text = DOWNLOAD_SYNC_TEXT + DOWNLOAD_SYNCED_NRMRS });

            await _nrmrsService.DownloadAndUpdateNrmrsAsync(assets.Select(x => x.Id));

            // Reuses the InitializePackage files message, so the last step reads "14/14" instead
            // of a "/9" step.
            _messenger.Publish(new UpdateTextMessage(this) { Text = BASE_TEXT + FILES_TEXT });

            // Documents are refreshed for every collected id before orphaned files are removed.
            await _documentsService.DownloadAndUpdateDocumentsAsync(entityGuids);

            // Runs after the documents update so that the removal uses the refreshed document set.
            await _filesService.DeleteOrfanFilesAsync();

            // Releases the services; the files service is not among them.
            DisposeServices();
        }

        /// <summary>
        /// Removes a package completely: first its master row, then its own database, then its
        /// folder.
        /// </summary>
        public async Task DeleteDatabase(Package package)
        {
            // The master row is removed and saved before the package database is touched.
            _masterPersistenceService.Remove(package);
            await _masterPersistenceService.SaveChangesAsync();

            // A short-lived persistence service is created just to delete this package's database.
            // The using block disposes it before the folder is removed.
            using (var persistenceService = _packagePersistenceServiceFactory.Create(package.Id))
            {
                persistenceService.EnsureDatabaseDeleted();
            }

            // The folder is identified by the package id in string form.
            await _masterPersistenceService.DeletePackageFolder(package.Id.ToString());
        }

        /// <summary>
        /// Releases the per-package services created by the download workflows. It must run only
        /// after InitializePackage or DownloadSyncedData has assigned the services it disposes
        /// without checks.
        /// </summary>
        private void DisposeServices()
        {
            // These five are null-checked because InitializePackage never creates the activities
            // service. DownloadSyncedData also never creates the areas, off-network reasons,
            // feature grades or Uniclass code services, so on a first call those fields are still
            // null.
            if (_activitiesService != null)
            {
                _activitiesService.Dispose();
            }

            if (_areasService != null)
            {
                _areasService.Dispose();
            }

            if (_offNetworkReasonsService != null)
            {
                _offNetworkReasonsService.Dispose();
            }

            if (_featureGradesService != null)
            {
                _featureGradesService.Dispose();
            }

            if (_uniclassAdmmCodesService != null)
            {
                _uniclassAdmmCodesService.Dispose();
            }

            // Both InitializePackage and DownloadSyncedData create these twelve services before
            // calling this method, so they are disposed without null checks.
            _assetsService.Dispose();
            _slopeGeometriesService.Dispose();
            _inventoryItemsService.Dispose();
            _conditionItemsService.Dispose();
            _inventorySetsService.Dispose();
            _conditionSetsService.Dispose();
            _nrmrsService.Dispose();
            _picklistsService.Dispose();
            _locationsService.Dispose();
            _osNetworkGeometriesService.Dispose();
            _iamsNetworkGeometriesService.Dispose();
            _documentsService.Dispose();
        }
    }
}
