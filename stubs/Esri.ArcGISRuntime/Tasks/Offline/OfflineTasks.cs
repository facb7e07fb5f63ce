// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): the
// offline tasks that export tile caches and generate geodatabases. They need an ArcGIS map server,
// which this stand-in is not, so creating a task fails as it does when the service cannot be reached.
using System;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Security;

namespace Esri.ArcGISRuntime.Tasks.Offline
{
    internal static class MapServer
    {
        internal static NotSupportedException Missing(string job, Uri serviceUri = null) =>
            new NotSupportedException($"Cannot {job}{(serviceUri == null ? "" : $" from {serviceUri}")}: it needs an ArcGIS map server, and this stand-in of the ArcGIS Runtime has none.");
    }

    public sealed class ExportTileCacheParameters
    {
    }

    public sealed class GenerateGeodatabaseParameters
    {
    }

    public sealed class ExportTileCacheTask
    {
        private readonly Uri _serviceUri;

        private ExportTileCacheTask(Uri serviceUri)
        {
            _serviceUri = serviceUri;
        }

        /// <summary>
        /// The credential is ignored and no request is made, whereas the Runtime's CreateAsync uses
        /// it to load the service's metadata and returns a usable task;
        /// GeodatabaseSyncTask.CreateAsync below differs from the Runtime in the same way.
        /// </summary>
        public static Task<ExportTileCacheTask> CreateAsync(Uri serviceUri, Credential credential) =>
            Task.FromException<ExportTileCacheTask>(MapServer.Missing("export a tile cache", serviceUri));

        public Task<ExportTileCacheParameters> CreateDefaultExportTileCacheParametersAsync(Geometry.Geometry areaOfInterest, double minScale, double maxScale) =>
            Task.FromException<ExportTileCacheParameters>(MapServer.Missing("export a tile cache", _serviceUri));

        public ExportTileCacheJob ExportTileCache(ExportTileCacheParameters parameters, string tileCachePath) =>
            throw MapServer.Missing("export a tile cache", _serviceUri);
    }

    public sealed class ExportTileCacheJob
    {
        private ExportTileCacheJob()
        {
        }

        /// <summary>
        /// Start does nothing here, whereas a Runtime job submits its work to the service and
        /// reports progress.
        /// </summary>
        public void Start()
        {
        }

        public Task<TileCache> GetResultAsync() =>
            Task.FromException<TileCache>(MapServer.Missing("export a tile cache"));
    }

    public sealed class GeodatabaseSyncTask
    {
        private readonly Uri _serviceUri;

        private GeodatabaseSyncTask(Uri serviceUri)
        {
            _serviceUri = serviceUri;
        }

        public static Task<GeodatabaseSyncTask> CreateAsync(Uri serviceUri, Credential credential) =>
            Task.FromException<GeodatabaseSyncTask>(MapServer.Missing("generate a geodatabase", serviceUri));

        public Task<GenerateGeodatabaseParameters> CreateDefaultGenerateGeodatabaseParametersAsync(Geometry.Geometry extent) =>
            Task.FromException<GenerateGeodatabaseParameters>(MapServer.Missing("generate a geodatabase", _serviceUri));

        public GenerateGeodatabaseJob GenerateGeodatabase(GenerateGeodatabaseParameters parameters, string geodatabasePath) =>
            throw MapServer.Missing("generate a geodatabase", _serviceUri);
    }

    public sealed class GenerateGeodatabaseJob
    {
        private GenerateGeodatabaseJob()
        {
        }

        public void Start()
        {
        }

        public Task<Geodatabase> GetResultAsync() =>
            Task.FromException<Geodatabase>(MapServer.Missing("generate a geodatabase"));
    }
}
