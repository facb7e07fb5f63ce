/*
 * Stores one offline package on disk and builds its map content from it. It is an Entity Framework
 * Core context over a SQLite file in the package folder, and it also manages tile packages and
 * mobile geodatabases exported from ArcGIS services into the same folder. The constructor creates
 * the folder and the database. The Generate methods then download tile caches and geodatabases for
 * an area given as a polygon string, each to a fixed file name. Later, GetBaseMap,
 * GetAerialPhotographyLayer and GetMapLayers reopen those files and add layers to a Map.
 * GenerateFeatureCollectionLayers turns rows read from the context into in-memory feature layers,
 * and the geodatabases opened for the map stay in properties until CloseMapLayersConnection closes
 * them.
 */
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Security;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.Tasks.Offline;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Constants;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.FeatureGrades;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.OffNetworkReasons;
using Cydaria.Cobalt.SDK.Models.Maps.Layers;
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using SpatialReference = Esri.ArcGISRuntime.Geometry.SpatialReference;

namespace Cydaria.Cobalt.App.Services.Persistence
{
    /// <summary>
    /// Each DbSet below maps to a table in Package.db. The ArcGIS layer and geodatabase properties
    /// hold whatever the last Generate or Get call produced, so they are null until one of those
    /// calls has run.
    /// </summary>
    public class PackagePersistenceService : DbContext
    {
        /// <summary>
        /// Receives every caught exception. Several methods log and carry on rather than rethrow,
        /// so the log is where those failures show up.
        /// </summary>
        private readonly IMvxLog _log;
        /// <summary>
        /// Root folder of the package. Every path property is built from it on each access, and
        /// OnConfiguring reads it through DatabasePath, so it must be set before the context's
        /// Database is first used.
        /// </summary>
        private readonly string _packagePath;
        /// <summary>
        /// Used only to tag log messages so that failures can be traced to a package.
        /// </summary>
        private readonly Guid _packageId;

        /// <summary>
        /// Names of the four text fields of each feature collection table.
        /// GetFeatureCollectionTable uses them as field names and aliases, and AssignToFeature uses
        /// them as attribute keys, so a feature's values land in the right fields only while both
        /// use these same constants.
        /// </summary>
        private const string ID = "Id";
        private const string VISIBLE_ID = "VisibleId";
        private const string STATUS = "Status";
        private const string TYPE = "Type";

        /// <summary>
        /// Local disk based SQLite database
        /// </summary>
        public string DatabasePath => Path.Combine(_packagePath, "Package.db");

        /// <summary>
        /// The path of the base layer
        /// </summary>
        public string BaseLayerPath => Path.Combine(_packagePath, "BaseMap.tpk");

        /// <summary>
        /// The path of the aerial photography layer
        /// </summary>
        public string AerialPhotographyLayerPath => Path.Combine(_packagePath, "AerialPhotography.tpk");

        /// <summary>
        /// The path of the os geodatabase
        /// </summary>
        public string OsGeodatabasePath => Path.Combine(_packagePath, "os.geodatabase");

        /// <summary>
        /// The path of the iams geodatabase
        /// </summary>
        public string IamsGeodatabasePath => Path.Combine(_packagePath, "iams.geodatabase");

        /// <summary>
        /// The path of the markerposts geodatabase
        /// </summary>
        public string MarkerPostsGeodatabasePath => Path.Combine(_packagePath, "markerposts.geodatabase");

        /// <summary>
        /// The path of the oslines geodatabase
        /// </summary>
        public string OsLinesGeodatabasePath => Path.Combine(_packagePath, "oslines.geodatabase");

        /// <summary>
        /// The path of the osareas geodatabase
        /// </summary>
        public string OsAreasGeodatabasePath => Path.Combine(_packagePath, "osareas.geodatabase");

        /// <summary>
        /// The path of the bgssuper geodatabase
        /// </summary>
        public string BgsSuperGeodatabasePath => Path.Combine(_packagePath, "bgssuper.geodatabase");

        /// <summary>
        /// The path of the bgsbedrock geodatabase
        /// </summary>
        public string BgsBedrockGeodatabasePath => Path.Combine(_packagePath, "bgsbedrock.geodatabase");

        /// <summary>
        /// The path of the package files on disk
        /// </summary>
        public string FilesPath => Path.Combine(_packagePath, "Files");

        /// <summary>
        /// GenerateFeatureCollectionLayer reads the Offset, Id, VisibleId, Status and Type of these
        /// rows to draw assets as lines.
        /// </summary>
        public DbSet<GeotechnicalAssetExtended> GeotechnicalAssets { get; set; }

        public DbSet<SlopeGeometryExtended> SlopeGeometries { get; set; }

        public DbSet<InventoryItem> InventoryItems { get; set; }

        /// <summary>
        /// These sets, like those from AnimalBurrowing to WedgeBlockFailure, are not queried in
        /// this class; they are exposed through the context for callers.
        /// </summary>
        public DbSet<AccessConstraint> AccessConstraint { get; set; }

        public DbSet<Drainage> Drainage { get; set; }

        public DbSet<GeologyMaterial> GeologyMaterial { get; set; }

        public DbSet<SGM> SGM { get; set; }

        public DbSet<Vegetation> Vegetation { get; set; }

        public DbSet<ConditionItem> ConditionItems { get; set; }

        public DbSet<AnimalBurrowing> AnimalBurrowing { get; set; }

        public DbSet<CableTrench> CableTrench { get; set; }

        public DbSet<CrackedPavement> CrackedPavement { get; set; }

        public DbSet<Desiccation> Desiccation { get; set; }

        public DbSet<DislocatedBarrier> DislocatedBarrier { get; set; }

        public DbSet<DislocatedTrees> DislocatedTrees { get; set; }

        public DbSet<DistortedStructure> DistortedStructure { get; set; }

        public DbSet<Erosion> Erosion { get; set; }

        public DbSet<GeneralDefect> GeneralDefect { get; set; }

        public DbSet<GeneralHazard> GeneralHazard { get; set; }

        public DbSet<HighMoistureContent> HighMoistureContent { get; set; }

        public DbSet<HydrophilicVegetation> HydrophilicVegetation { get; set; }

        public DbSet<LandfillProximity> LandfillProximity { get; set; }

        public DbSet<Leachate> Leachate { get; set; }

        public DbSet<Marshy> Marshy { get; set; }

        public DbSet<PlanarFailure> PlanarFailure { get; set; }

        public DbSet<Ponding> Ponding { get; set; }

        public DbSet<PoorBackfilledExcavation> PoorBackfilledExcavation { get; set; }

        public DbSet<Ravelling> Ravelling { get; set; }

        public DbSet<Repair> Repair { get; set; }

        public DbSet<Seepage> Seepage { get; set; }

        public DbSet<Slip> Slip { get; set; }

        public DbSet<SlopeBulge> SlopeBulge { get; set; }

        public DbSet<Subsidence> Subsidence { get; set; }

        public DbSet<TensionCracks> TensionCracks { get; set; }

        public DbSet<Terracing> Terracing { get; set; }

        public DbSet<ToeDebris> ToeDebris { get; set; }

        public DbSet<UnbackfilledExcavation> UnbackfilledExcavation { get; set; }

        public DbSet<WedgeBlockFailure> WedgeBlockFailure { get; set; }

        /// <summary>
        /// Inventory and condition sets are drawn with a null Type, because only their Id,
        /// VisibleId, Status and Offset are read.
        /// </summary>
        public DbSet<InventorySetExtended> InventorySets { get; set; }

        public DbSet<ConditionSetExtended> ConditionSets { get; set; }

        /// <summary>
        /// Keyed on Class plus LocationIndex, as set in OnModelCreating, so two grades may share a
        /// Class as long as their LocationIndex differs.
        /// </summary>
        public DbSet<FeatureGrade> FeatureGrades { get; set; }

        public DbSet<NrmrExtended> Nrmrs { get; set; }

        public DbSet<Activity> Activities { get; set; }

        public DbSet<DataCapture> DataCaptures { get; set; }

        public DbSet<Inspection> Inspections { get; set; }

        public DbSet<Monitoring> Monitorings { get; set; }

        /// <summary>
        /// This set and the other Activity link sets use a composite key of Activity and Entity,
        /// configured in OnModelCreating, so a second row with the same pair cannot be saved.
        /// </summary>
        public DbSet<ActivityAsset> ActivityAssets { get; set; }

        public DbSet<ActivitySlopeGeometry> ActivitySlopeGeometries { get; set; }

        public DbSet<ActivityInventoryItem> ActivityInventoryItems { get; set; }

        public DbSet<ActivityInventorySet> ActivityInventorySets { get; set; }

        public DbSet<ActivityConditionItem> ActivityConditionItems { get; set; }

        public DbSet<ActivityConditionSet> ActivityConditionSets { get; set; }

        public DbSet<Picklist> Picklists { get; set; }

        public DbSet<PicklistGroup> PicklistGroups { get; set; }

        public DbSet<OffNetworkReason> OffNetworkReasons { get; set; }

        public DbSet<Cydaria.Cobalt.SDK.Models.Geotechnical.UniclassAdmmCodes.UniclassAdmm> UniclassAdmmCodes { get; set; }

        public DbSet<DocumentExtended> Documents { get; set; }

        /// <summary>
        /// File records in the database, separate from the Files folder on disk that FilesPath
        /// points to.
        /// </summary>
        public DbSet<Cydaria.Cobalt.SDK.Models.Files.File> Files { get; set; }

        public DbSet<Area> Areas { get; set; }

        /// <summary>
        /// Searched by id for each slope in GenerateFeatureCollectionLayer to find that slope's GPS
        /// easting and northing.
        /// </summary>
        public DbSet<LocationExtended> Locations { get; set; }

        public DbSet<OsNetworkGeometry> OsNetworkGeometries { get; set; }

        public DbSet<IamsNetworkGeometry> IamsNetworkGeometries { get; set; }

        /// <summary>
        /// Set by GenerateBaseMapLayer or GetBaseMap; each of those calls replaces it with a new
        /// layer over the tile package.
        /// </summary>
        public ArcGISTiledLayer BaseMapLayer { get; set; }

        public ArcGISTiledLayer AerialPhotographyLayer { get; set; }

        /// <summary>
        /// These are opened by GetMapLayers when their files exist and closed by
        /// CloseMapLayersConnection. GenerateGeodatabase writes the files but does not set these
        /// properties.
        /// </summary>
        public Geodatabase IamsGeodatabase { get; set; }

        public Geodatabase OsGeodatabase { get; set; }

        public Geodatabase MarkerPostsGeodatabase { get; set; }

        public Geodatabase OsLinesGeodatabase { get; set; }

        public Geodatabase OsAreasGeodatabase { get; set; }

        public Geodatabase BgsSuperGeodatabase { get; set; }

        public Geodatabase BgsBedrockGeodatabase { get; set; }

        /// <summary>
        /// The first six of these layers are filled by GenerateFeatureCollectionLayers, one for
        /// each entity type.
        /// </summary>
        public FeatureCollectionLayer AssetsFeatureCollectionLayer { get; set; }

        public FeatureCollectionLayer InventoryItemsFeatureCollectionLayer { get; set; }

        public FeatureCollectionLayer ConditionItemsFeatureCollectionLayer { get; set; }

        public FeatureCollectionLayer InventorySetsFeatureCollectionLayer { get; set; }

        public FeatureCollectionLayer ConditionSetsFeatureCollectionLayer { get; set; }

        public FeatureCollectionLayer SlopesFeatureCollectionLayer { get; set; }

        public FeatureCollectionLayer OsFeatureCollectionLayer { get; set; }

        public FeatureCollectionLayer IamsFeatureCollectionLayer { get; set; }

        /// <summary>
        /// This is mandatory so the SqlLite connection is made.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            // Runs when the context is first used, which happens during the constructor's
            // EnsureCreated call. DatabasePath depends on _packagePath, so that field must already
            // be assigned.
            options.UseSqlite($"Data Source={DatabasePath}");
        }

        /// <summary>
        /// This is mandatory so the composite keys are established when the database is created.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Link rows are identified by the Activity and Entity pair rather than a single id.
            // The same entity can join many activities and each activity many entities, but each
            // pair only once.
            modelBuilder.Entity<ActivityAsset>().HasKey(x => new { x.Activity, x.Entity });

            modelBuilder.Entity<ActivityInventoryItem>().HasKey(x => new { x.Activity, x.Entity });

            modelBuilder.Entity<ActivityInventorySet>().HasKey(x => new { x.Activity, x.Entity });

            modelBuilder.Entity<ActivityConditionItem>().HasKey(x => new { x.Activity, x.Entity });

            modelBuilder.Entity<ActivityConditionSet>().HasKey(x => new { x.Activity, x.Entity });

            modelBuilder.Entity<ActivitySlopeGeometry>().HasKey(x => new { x.Activity, x.Entity });

            // FeatureGrade gets its own composite key of Class and LocationIndex.
            modelBuilder.Entity<FeatureGrade>().HasKey(x => new { x.Class, x.LocationIndex });
        }

        /// <summary>
        /// Builds the context for one package folder and makes sure the folder, its Files subfolder
        /// and the database schema exist before any other call.
        /// </summary>
        public PackagePersistenceService(string packagePath, IMvxLog log, Guid packageId)
        {
            // The fields are assigned first because every path property, and OnConfiguring through
            // DatabasePath, derives from _packagePath.
            _packagePath = packagePath;
            _log = log;
            _packageId = packageId;

            // CreateDirectory also creates missing parent folders, so this creates the package
            // folder itself, which must exist before SQLite can create Package.db inside it.
            if (!Directory.Exists(FilesPath))
            {
                Directory.CreateDirectory(FilesPath);
            }

            // Creates Package.db and all tables from the model when the database does not exist.
            // An existing database is left as it is, with no schema changes applied, so model
            // changes do not reach a package created earlier.
            Database.EnsureCreated();
        }

        /// <summary>
        /// Delete the database if it exists.
        /// </summary>
        public void EnsureDatabaseDeleted()
        {
            // Removes only the SQLite database; the tile packages, geodatabases and Files folder
            // in the package folder are not touched here.
            Database.EnsureDeleted();
        }

        /// <summary>
        /// Generate the feature collection layer that will be then displayed on the Map View.
        /// </summary>
        public async Task GenerateFeatureCollectionLayers()
        {
            // Layers are built one after another, each from a fresh query. Each assignment
            // replaces the previous layer of that type, so a caller holding the old layer keeps a
            // stale copy.
            AssetsFeatureCollectionLayer = await GenerateFeatureCollectionLayer(EntityType.Asset);
            InventoryItemsFeatureCollectionLayer = await GenerateFeatureCollectionLayer(EntityType.InventoryItem);
            ConditionItemsFeatureCollectionLayer = await GenerateFeatureCollectionLayer(EntityType.ConditionItem);
            InventorySetsFeatureCollectionLayer = await GenerateFeatureCollectionLayer(EntityType.InventorySet);
            ConditionSetsFeatureCollectionLayer = await GenerateFeatureCollectionLayer(EntityType.ConditionSet);
            SlopesFeatureCollectionLayer = await GenerateFeatureCollectionLayer(EntityType.SlopeGeometry);
        }

        /// <summary>
        /// Generate the feature collection layer based on the entity type
        /// </summary>
        public async Task<FeatureCollectionLayer> GenerateFeatureCollectionLayer(EntityType entityType)
        {
            // The renderer is built first because the table carries it, and the default colour is
            // read back from the renderer's symbol.
            UniqueValueRenderer uniqueValueRenderer = GetStatusRenderer(entityType);
            FeatureCollectionTable table = GetFeatureCollectionTable(entityType, uniqueValueRenderer);
            string name = null;

            // entityType must be one of the six types that GetStatusRenderer gives a symbol to.
            // Slopes get a marker symbol and the other five get line symbols, so the cast is
            // chosen to match.
            string defaultColor;
            if (entityType == EntityType.SlopeGeometry)
            {
                var symbol = uniqueValueRenderer.DefaultSymbol as SimpleMarkerSymbol;
                defaultColor = symbol.Color.Name;
            }
            else
            {
                var symbol = uniqueValueRenderer.DefaultSymbol as SimpleLineSymbol;
                defaultColor = symbol.Color.Name;
            }

            // In each case the rows are loaded in full, filtered in memory, and added as features
            // one at a time with awaited AddFeatureAsync calls.
            switch (entityType)
            {
                case EntityType.Asset:
                    // Every asset is loaded before filtering, since the Offset test below runs in
                    // C# rather than in the SQL query.
                    var assets = await GeotechnicalAssets.ToListAsync();
                    foreach (var asset in assets)
                    {
                        // Only offsets that look like a line string are drawn. A null Offset, the
                        // literal "LINESTRING EMPTY", or any text not starting with 'L' (such as
                        // "POINT (1 2)") is skipped before SimpleLineStringGeometry turns the text
                        // into a polyline.
                        if (asset.Offset != null && asset.Offset != "LINESTRING EMPTY" && asset.Offset[0] == 'L')
                        {
                            Feature feature = table.CreateFeature();
                            // Id, VisibleId, Status and Type are stored as strings through
                            // ToString, matching the four text fields of the table.
                            feature = AssignToFeature(feature, new SimpleLineStringGeometry(asset.Offset).Polyline, asset.Id.ToString(), asset.VisibleId.ToString(), asset.Status.ToString(), asset.Type.ToString());
                            await table.AddFeatureAsync(feature);
                        }
                    }
                    name = "Assets";
                    break;

                case EntityType.InventoryItem:
                    var inventoryItems = await InventoryItems.ToListAsync();
                    foreach (var inventoryItem in inventoryItems)
                    {
                        if (inventoryItem.Offset != null && inventoryItem.Offset != "LINESTRING EMPTY" && inventoryItem.Offset[0] == 'L')
                        {
                            Feature feature = table.CreateFeature();
                            feature = AssignToFeature(feature, new SimpleLineStringGeometry(inventoryItem.Offset).Polyline, inventoryItem.Id.ToString(), inventoryItem.VisibleId.ToString(), inventoryItem.Status.ToString(), inventoryItem.Type.ToString());
                            await table.AddFeatureAsync(feature);
                        }
                    }
                    name = "Inventory items";
                    break;

                case EntityType.ConditionItem:
                    var conditionItems = await ConditionItems.ToListAsync();
                    foreach (var conditionItem in conditionItems)
                    {
                        if (conditionItem.Offset != null && conditionItem.Offset != "LINESTRING EMPTY" && conditionItem.Offset[0] == 'L')
                        {
                            Feature feature = table.CreateFeature();
                            feature = AssignToFeature(feature, new SimpleLineStringGeometry(conditionItem.Offset).Polyline, conditionItem.Id.ToString(), conditionItem.VisibleId.ToString(), conditionItem.Status.ToString(), conditionItem.Type.ToString());
                            await table.AddFeatureAsync(feature);
                        }
                    }
                    name = "Condition items";
                    break;

                case EntityType.InventorySet:
                    var inventorySets = await InventorySets.ToListAsync();
                    foreach (var inventorySet in inventorySets)
                    {
                        if (inventorySet.Offset != null && inventorySet.Offset != "LINESTRING EMPTY" && inventorySet.Offset[0] == 'L')
                        {
                            Feature feature = table.CreateFeature();
                            // Inventory sets pass null for Type, so their Type attribute is left
                            // empty.
                            feature = AssignToFeature(feature, new SimpleLineStringGeometry(inventorySet.Offset).Polyline, inventorySet.Id.ToString(), inventorySet.VisibleId.ToString(), inventorySet.Status.ToString(), null);
                            await table.AddFeatureAsync(feature);
                        }
                    }
                    name = "Inventory sets";
                    break;

                case EntityType.ConditionSet:
                    var conditionSets = await ConditionSets.ToListAsync();
                    foreach (var conditionSet in conditionSets)
                    {
                        if (conditionSet.Offset != null && conditionSet.Offset != "LINESTRING EMPTY" && conditionSet.Offset[0] == 'L')
                        {
                            Feature feature = table.CreateFeature();
                            feature = AssignToFeature(feature, new SimpleLineStringGeometry(conditionSet.Offset).Polyline, conditionSet.Id.ToString(), conditionSet.VisibleId.ToString(), conditionSet.Status.ToString(), null);
                            await table.AddFeatureAsync(feature);
                        }
                    }
                    name = "Condition sets";
                    break;

                case EntityType.SlopeGeometry:
                    // The slope branch builds points instead of lines, which is why
                    // GetFeatureCollectionTable gave this type a point table.
                    var slopeGeometries = await SlopeGeometries.ToListAsync();
                    foreach (var slope in slopeGeometries)
                    {
                        // Slopes without a location are skipped. A slope whose location id matches
                        // no row, or whose location has no GPS easting or northing, is skipped
                        // too.
                        if (slope.Location.HasValue)
                        {
                            // Runs one synchronous query per slope, matching the slope's location
                            // id against each location's Id; for n slopes that is n separate
                            // lookups.
                            var location = Locations.FirstOrDefault(l => l.Id == slope.Location);
                            if (location == null || !location.GpsEasting.HasValue || !location.GpsNorthing.HasValue)
                            {
                                continue;
                            }

                            var feature = table.CreateFeature();
                            // The point is made from the location's easting and northing,
                            // serialised to JSON, and read back by Geometry.FromJson to get an
                            // ArcGIS geometry for the feature.
                            var geometry = new SimplePointGeometry(location.GpsEasting.Value, location.GpsNorthing.Value);
                            feature = AssignToFeature(feature, Geometry.FromJson(JsonConvert.SerializeObject(geometry)), slope.Id.ToString(), slope.VisibleId.ToString(), slope.Status.ToString(), slope.Type.ToString());
                            await table.AddFeatureAsync(feature);
                        }
                    }
                    name = "Slope geometries";
                    break;
            }

            // The one table is wrapped in a feature collection, and the layer shows it with the
            // renderer attached to the table.
            FeatureCollectionLayer featureCollectionLayer = new FeatureCollectionLayer(new FeatureCollection { Tables = { table } });

            // Id carries the display name, such as "Assets". Name carries "#" followed by the
            // default symbol colour's Name, so a caller reading Name gets a colour string for this
            // layer rather than a label.
            featureCollectionLayer.Id = name;
            featureCollectionLayer.Name = $"#{defaultColor}";

            return featureCollectionLayer;
        }

        /// <summary>
        /// Export a tile cache from the service and create the tiled layer used for base layer
        /// </summary>
        /// <param name="url">The url of the tiled service</param>
        /// <param name="extents">The extents of the area to export</param>
        /// <param name="token">The token used to access the service</param>
        public async Task GenerateBaseMapLayer(string url, string extents, string token)
        {
            // Any failure, from creating the task to finishing the export job, is logged and
            // rethrown, so the caller sees it and BaseMapLayer keeps its previous value.
            try
            {
                // Create a task to export a tile cache from the service
                OAuthTokenCredential credential = new OAuthTokenCredential
                {
                    Token = token
                };
                ExportTileCacheTask exportTileCacheTask = await ExportTileCacheTask.CreateAsync(new Uri(url), credential);
                // extents is parsed as a polygon string, and its Polygon bounds the export. The
                // tile package is written to BaseLayerPath, the same file GetBaseMap opens later.
                SimplePolygonStringGeometry polygon = new SimplePolygonStringGeometry(extents);
                // Methods on ExportTileCacheTask are used to create the parameters for the job
                // Get the default parameters for the selected area with min and max scale of 0
                ExportTileCacheParameters parameters = await exportTileCacheTask.CreateDefaultExportTileCacheParametersAsync(polygon.Polygon, 0, 0);

                // Create the export tile cache job
                ExportTileCacheJob job = exportTileCacheTask.ExportTileCache(parameters, BaseLayerPath);

                // Start the job
                job.Start();

                // Wait for the job to complete and get a reference to the result (tile cache)
                TileCache tileCache = await job.GetResultAsync();

                // Create a layer from the offline data
                BaseMapLayer = new ArcGISTiledLayer(tileCache);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Failed to generate base map layer: {e.Message}");
                // Rethrowing here, unlike in GenerateAerialPhotographyLayer, lets a base map
                // failure stop the caller's flow.
                throw;
            }
        }

        /// <summary>
        /// Export a tile cache from the service and create the tiled layer used for aerial photography
        /// </summary>
        /// <param name="url">The url of the tiled service</param>
        /// <param name="extents">The extents of the area to export</param>
        /// <param name="token">The token used to access the service</param>
        public async Task GenerateAerialPhotographyLayer(string url, string extents, string token)
        {
            // Follows the same steps as GenerateBaseMapLayer but writes to
            // AerialPhotographyLayerPath. A failure is logged and not rethrown, so the caller
            // continues and AerialPhotographyLayer keeps its previous value.
            try
            {
                // Create a task to export a tile cache from the service
                OAuthTokenCredential credential = new OAuthTokenCredential
                {
                    Token = token
                };
                ExportTileCacheTask exportTileCacheTask = await ExportTileCacheTask.CreateAsync(new Uri(url), credential);
                SimplePolygonStringGeometry polygon = new SimplePolygonStringGeometry(extents);
                // Methods on ExportTileCacheTask are used to create the parameters for the job
                // Get the default parameters for the selected area with min and max scale of 0
                ExportTileCacheParameters parameters = await exportTileCacheTask.CreateDefaultExportTileCacheParametersAsync(polygon.Polygon, 0, 0);

                // Create the export tile cache job
                ExportTileCacheJob job = exportTileCacheTask.ExportTileCache(parameters, AerialPhotographyLayerPath);

                // Start the job
                job.Start();

                // Wait for the job to complete and get a reference to the result (tile cache)
                TileCache tileCache = await job.GetResultAsync();

                // Create a layer from the offline data
                AerialPhotographyLayer = new ArcGISTiledLayer(tileCache);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Failed to generate aerial photography layer: {e.Message}");
            }
        }

        /// <summary>
        /// Generate the geodatabases of the operational layers found by their tags
        /// </summary>
        /// <param name="layers">The operational layers</param>
        /// <param name="extents">The extents of the area to export</param>
        /// <param name="token">The token used to access the services</param>
        public async Task GenerateGeodatabases(IEnumerable<OperationalLayer> layers, string extents, string token)
        {
            // For each tag, the first layer whose Tags contain it is used. Layers with other tags
            // are ignored, and a tag with no matching layer just skips that geodatabase.
            var iamsOperationalLayer = layers.FirstOrDefault(l => l.Tags.Contains("IAM-IS"));
            var osOperationalLayer = layers.FirstOrDefault(l => l.Tags.Contains("OS"));
            var markerPostsOperationalLayer = layers.FirstOrDefault(l => l.Tags.Contains("MARKER_POSTS"));
            var osLinesOperationalLayer = layers.FirstOrDefault(l => l.Tags.Contains("OS_LINES"));
            var osAreasOperationalLayer = layers.FirstOrDefault(l => l.Tags.Contains("OS_AREAS"));
            var bgsSuperOperationalLayer = layers.FirstOrDefault(l => l.Tags.Contains("BGS_SUPER"));
            var bgsBedrockOperationalLayer = layers.FirstOrDefault(l => l.Tags.Contains("BGS_BEDROCK"));

            // Geodatabases are generated one at a time in this fixed order. GenerateGeodatabase
            // logs its own failures, so one failed export does not stop the rest.
            if (iamsOperationalLayer != null)
            {
                // The last two characters of the layer URL are removed before it is used as the
                // feature service URL. A URL shorter than two characters makes Remove throw here,
                // outside GenerateGeodatabase's try block, so that exception reaches the caller.
                await GenerateGeodatabase(iamsOperationalLayer.Url.Remove(iamsOperationalLayer.Url.Length - 2), token, extents, IamsGeodatabasePath);
            }
            if (osOperationalLayer != null)
            {
                await GenerateGeodatabase(osOperationalLayer.Url.Remove(osOperationalLayer.Url.Length - 2), token, extents, OsGeodatabasePath);
            }
            if (markerPostsOperationalLayer != null)
            {
                await GenerateGeodatabase(markerPostsOperationalLayer.Url.Remove(markerPostsOperationalLayer.Url.Length - 2), token, extents, MarkerPostsGeodatabasePath);
            }
            if (osLinesOperationalLayer != null)
            {
                await GenerateGeodatabase(osLinesOperationalLayer.Url.Remove(osLinesOperationalLayer.Url.Length - 2), token, extents, OsLinesGeodatabasePath);
            }
            if (osAreasOperationalLayer != null)
            {
                await GenerateGeodatabase(osAreasOperationalLayer.Url.Remove(osAreasOperationalLayer.Url.Length - 2), token, extents, OsAreasGeodatabasePath);
            }
            if (bgsSuperOperationalLayer != null)
            {
                await GenerateGeodatabase(bgsSuperOperationalLayer.Url.Remove(bgsSuperOperationalLayer.Url.Length - 2), token, extents, BgsSuperGeodatabasePath);
            }
            if (bgsBedrockOperationalLayer != null)
            {
                await GenerateGeodatabase(bgsBedrockOperationalLayer.Url.Remove(bgsBedrockOperationalLayer.Url.Length - 2), token, extents, BgsBedrockGeodatabasePath);
            }
        }

        /// <summary>
        /// Generate a geodatabase from the feature service for the given extents
        /// </summary>
        /// <param name="uri">The url of the feature service</param>
        /// <param name="token">The token used to access the service</param>
        /// <param name="extents">The extents of the area to export</param>
        /// <param name="geodatabasePath">The path of the geodatabase file</param>
        public async Task GenerateGeodatabase(string uri, string token, string extents, string geodatabasePath)
        {
            // Errors from any step, including a bad uri or a failed job, are logged and not
            // rethrown. The returned task completes normally either way, so callers find out
            // whether the file was written by checking the disk, as GetMapLayers does with
            // File.Exists.
            try
            {
                // Create a task to generate a geodatabase from the service
                OAuthTokenCredential credential = new OAuthTokenCredential
                {
                    Token = token
                };
                GeodatabaseSyncTask gdbSyncTask = await GeodatabaseSyncTask.CreateAsync(new Uri(uri), credential);

                // The geodatabase request uses the Envelope of the parsed extents, while the tile
                // exports use its Polygon.
                SimplePolygonStringGeometry polygon = new SimplePolygonStringGeometry(extents);
                // Methods on GeodatabaseSyncTask are used to create the parameters for the job
                GenerateGeodatabaseParameters parameters = await gdbSyncTask.CreateDefaultGenerateGeodatabaseParametersAsync(polygon.Envelope);

                // Create the generate geodatabase job
                GenerateGeodatabaseJob job = gdbSyncTask.GenerateGeodatabase(parameters, geodatabasePath);

                // Start the job
                job.Start();

                // Wait for the job to complete
                await job.GetResultAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Failed to generate geodatabase layer: {ex.Message}");
            }
        }

        /// <summary>
        /// Get the base map
        /// </summary>
        /// <returns></returns>
        public ArcGISTiledLayer GetBaseMap()
        {
            // Create the tile cache from the TPK file
            var tileCache = new TileCache(BaseLayerPath);

            // Each call builds a new layer from the tile package on disk and replaces
            // BaseMapLayer. There is no try block, so any exception thrown here reaches the
            // caller.
            BaseMapLayer = new ArcGISTiledLayer(tileCache);

            return BaseMapLayer;
        }

        /// <summary>
        /// Add the aerial photography layer to the map
        /// </summary>
        /// <returns></returns>
        public Map GetAerialPhotographyLayer(Map map)
        {
            // Reads the aerial tile package written by GenerateAerialPhotographyLayer and adds it
            // to the given map. On failure the error is logged and the map is returned without
            // that layer.
            try
            {
                // Create the tile cache from the TPK file
                var tileCache = new TileCache(AerialPhotographyLayerPath);

                AerialPhotographyLayer = new ArcGISTiledLayer(tileCache);

                // Each call adds another layer, so calling this twice on one map adds the aerial
                // layer twice.
                map.OperationalLayers.Add(AerialPhotographyLayer);
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to get aerial photography layer: {ex.Message}");
            }

            // Returns the same Map instance that was passed in.
            return map;
        }

        /// <summary>
        /// Get the map layers
        /// </summary>
        /// <returns></returns>
        public async Task<Map> GetMapLayers(Map map)
        {
            // Only geodatabases whose files exist are opened, so a package whose exports failed or
            // never ran still loads the rest.
            try
            {
                // Layers are added in this order, and operational layers draw later ones above
                // earlier ones. The BGS layers therefore sit at the bottom and marker posts on
                // top.
                if (File.Exists(BgsBedrockGeodatabasePath))
                {
                    // If OpenAsync throws, control jumps to the catch below and the geodatabases
                    // after this one are not opened. Failures for a single table are caught inside
                    // AddLayerFromGeodatabaseTableToMapAsync and do not stop the loop.
                    BgsBedrockGeodatabase = await Geodatabase.OpenAsync(BgsBedrockGeodatabasePath);
                    foreach (var table in BgsBedrockGeodatabase.GeodatabaseFeatureTables)
                    {
                        // Each table in the geodatabase becomes its own layer, all with the same
                        // name. BGS layers start hidden through the default of isVisible.
                        map = await AddLayerFromGeodatabaseTableToMapAsync(map, table, "BGS 50k bedrock");
                    }
                }

                if (File.Exists(BgsSuperGeodatabasePath))
                {
                    BgsSuperGeodatabase = await Geodatabase.OpenAsync(BgsSuperGeodatabasePath);
                    foreach (var table in BgsSuperGeodatabase.GeodatabaseFeatureTables)
                    {
                        map = await AddLayerFromGeodatabaseTableToMapAsync(map, table, "BGS 50k superficial");
                    }
                }

                if (File.Exists(OsLinesGeodatabasePath))
                {
                    OsLinesGeodatabase = await Geodatabase.OpenAsync(OsLinesGeodatabasePath);
                    foreach (var table in OsLinesGeodatabase.GeodatabaseFeatureTables)
                    {
                        // OS lines and OS areas are the only layers here that are added as
                        // visible.
                        map = await AddLayerFromGeodatabaseTableToMapAsync(map, table, "OS lines", isVisible: true);
                    }
                }

                if (File.Exists(OsAreasGeodatabasePath))
                {
                    OsAreasGeodatabase = await Geodatabase.OpenAsync(OsAreasGeodatabasePath);
                    foreach (var table in OsAreasGeodatabase.GeodatabaseFeatureTables)
                    {
                        map = await AddLayerFromGeodatabaseTableToMapAsync(map, table, "OS areas", isVisible: true);
                    }
                }

                if (File.Exists(IamsGeodatabasePath))
                {
                    IamsGeodatabase = await Geodatabase.OpenAsync(IamsGeodatabasePath);
                    foreach (var table in IamsGeodatabase.GeodatabaseFeatureTables)
                    {
                        // Maintenance sections, road links and marker posts use the hidden
                        // default, so callers must switch them on.
                        map = await AddLayerFromGeodatabaseTableToMapAsync(map, table, "Maintenance sections");
                    }
                }

                if (File.Exists(OsGeodatabasePath))
                {
                    OsGeodatabase = await Geodatabase.OpenAsync(OsGeodatabasePath);
                    foreach (var table in OsGeodatabase.GeodatabaseFeatureTables)
                    {
                        map = await AddLayerFromGeodatabaseTableToMapAsync(map, table, "Road links");
                    }
                }

                if (File.Exists(MarkerPostsGeodatabasePath))
                {
                    MarkerPostsGeodatabase = await Geodatabase.OpenAsync(MarkerPostsGeodatabasePath);
                    foreach (var table in MarkerPostsGeodatabase.GeodatabaseFeatureTables)
                    {
                        map = await AddLayerFromGeodatabaseTableToMapAsync(map, table, "Marker posts");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to get geodatabase layer: {ex.Message}");
            }

            return map;
        }

        /// <summary>
        /// Close the geodatabases
        /// </summary>
        public void CloseMapLayersConnection()
        {
            // Expects GetMapLayers to have opened each geodatabase whose file exists, because a
            // property is closed whenever its file is present. An exception from any Close is
            // logged and the closes after it are skipped.
            try
            {
                if (File.Exists(IamsGeodatabasePath))
                {
                    IamsGeodatabase.Close();
                }

                if (File.Exists(OsGeodatabasePath))
                {
                    OsGeodatabase.Close();
                }

                if (File.Exists(MarkerPostsGeodatabasePath))
                {
                    MarkerPostsGeodatabase.Close();
                }

                if (File.Exists(OsLinesGeodatabasePath))
                {
                    OsLinesGeodatabase.Close();
                }

                if (File.Exists(OsAreasGeodatabasePath))
                {
                    OsAreasGeodatabase.Close();
                }

                if (File.Exists(BgsSuperGeodatabasePath))
                {
                    BgsSuperGeodatabase.Close();
                }

                if (File.Exists(BgsBedrockGeodatabasePath))
                {
                    BgsBedrockGeodatabase.Close();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to get geodatabase layer: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds a renderer with no unique values, so every feature of the type is drawn with the
        /// default symbol chosen for that type.
        /// </summary>
        private UniqueValueRenderer GetStatusRenderer(EntityType entityType)
        {
            // Asset lines are 5 wide and the other line types 3, while slopes use a size 10
            // diamond marker. Colours come from the Mapping constants.
            SimpleLineSymbol lineAssetsStatusSymbol = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, Mapping.ASSETS_COLOR, 5);
            SimpleLineSymbol lineInventoryItemsStatusSymbol = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, Mapping.INVENTORY_ITEMS_COLOR, 3);
            SimpleLineSymbol lineConditionItemsStatusSymbol = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, Mapping.CONDITION_ITEMS_COLOR, 3);
            SimpleLineSymbol lineInventorySetsStatusSymbol = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, Mapping.INVENTORY_SETS_COLOR, 3);
            SimpleLineSymbol lineConditionSetsStatusSymbol = new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, Mapping.CONDITION_SETS_COLOR, 3);

            SimpleMarkerSymbol pointStatusSymbol = new SimpleMarkerSymbol(SimpleMarkerSymbolStyle.Diamond, Mapping.LIGHT_GREEN_COLOR, 10);

            // The default label is the enum name, for example "SlopeGeometry" for slopes.
            UniqueValueRenderer uniqueValueRenderer = new UniqueValueRenderer
            {
                DefaultLabel = entityType.ToString()
            };

            switch (entityType)
            {
                case EntityType.Asset:
                    uniqueValueRenderer.DefaultSymbol = lineAssetsStatusSymbol;
                    break;
                case EntityType.InventoryItem:
                    uniqueValueRenderer.DefaultSymbol = lineInventoryItemsStatusSymbol;
                    break;
                case EntityType.ConditionItem:
                    uniqueValueRenderer.DefaultSymbol = lineConditionItemsStatusSymbol;
                    break;
                case EntityType.InventorySet:
                    uniqueValueRenderer.DefaultSymbol = lineInventorySetsStatusSymbol;
                    break;
                case EntityType.ConditionSet:
                    uniqueValueRenderer.DefaultSymbol = lineConditionSetsStatusSymbol;
                    break;
                case EntityType.SlopeGeometry:
                    uniqueValueRenderer.DefaultSymbol = pointStatusSymbol;
                    break;
                // Other types leave DefaultSymbol unset. GenerateFeatureCollectionLayer reads that
                // symbol's colour, so it must only be called with the six types above.
                default:
                    break;
            }

            return uniqueValueRenderer;
        }

        /// <summary>
        /// Every table has the same four text fields of length 150 in spatial reference 27700. Only
        /// the geometry type differs: points for slopes and polylines for every other type,
        /// matching the geometries built in GenerateFeatureCollectionLayer.
        /// </summary>
        private FeatureCollectionTable GetFeatureCollectionTable(EntityType entityType, UniqueValueRenderer uniqueValueRenderer)
        {
            var fields = new List<Field>
            {
                new Field(FieldType.Text, ID, ID, 150),
                new Field(FieldType.Text, VISIBLE_ID, VISIBLE_ID, 150),
                new Field(FieldType.Text, STATUS, STATUS, 150),
                new Field(FieldType.Text, TYPE, TYPE, 150)
            };

            if (entityType == EntityType.SlopeGeometry)
            {
                // The renderer is attached to the table, so features added to it later draw with
                // its default symbol.
                FeatureCollectionTable table = new FeatureCollectionTable(fields, GeometryType.Point, new SpatialReference(27700))
                {
                    DisplayName = entityType.ToString(),
                    Renderer = uniqueValueRenderer
                };
                return table;
            }
            else
            {
                FeatureCollectionTable table = new FeatureCollectionTable(fields, GeometryType.Polyline, new SpatialReference(27700))
                {
                    DisplayName = entityType.ToString(),
                    Renderer = uniqueValueRenderer
                };
                return table;
            }
        }

        /// <summary>
        /// Sets the geometry and all four attributes on the feature passed in and returns that same
        /// feature. A null value, such as the Type of a set, is stored as it is.
        /// </summary>
        private Feature AssignToFeature(Feature feature, Geometry geometry, string id, string visibleId, string status, string type)
        {
            feature.Geometry = geometry;
            feature.Attributes[ID] = id;
            feature.Attributes[VISIBLE_ID] = visibleId;
            feature.Attributes[STATUS] = status;
            feature.Attributes[TYPE] = type;

            return feature;
        }

        /// <summary>
        /// Loads the table, then a feature layer over it, and only then adds the layer, so a table
        /// or layer that fails to load is never added. The failure is logged with the package id.
        /// </summary>
        private async Task<Map> AddLayerFromGeodatabaseTableToMapAsync(Map map, GeodatabaseFeatureTable table, string name, bool isVisible = false)
        {
            try
            {
                await table.LoadAsync();

                var layer = new FeatureLayer(table)
                {
                    Name = name,
                    IsVisible = isVisible
                };

                // Load the feature layer to get the geometry type of the dataset in the geodatabase.
                await layer.LoadAsync();

                // Add the new feature layer to the map's operational layers.
                map.OperationalLayers.Add(layer);
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add geodatabase layer to map: {ex.Message}");
            }

            // Returns the same Map passed in, so GetMapLayers reassigning map keeps working on one
            // instance.
            return map;
        }
    }
}
