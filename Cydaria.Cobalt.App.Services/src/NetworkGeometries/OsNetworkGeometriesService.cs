/*
 * Downloads OS network sections for a geometry string, stores them in one package's persistence
 * context and reads them back, either all of them or only those intersecting a search area. Search
 * areas come from GetBoundingBox: a snap buffer around one picked point, or a corridor buffered
 * around the shortest line between a start and an end location. The filtered read parses each
 * stored geometry string and tests it against the area. The instance owns its persistence service
 * and disposes it in Dispose; download and add failures are logged and rethrown, while delete
 * failures are only logged.
 */
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using Cydaria.Cobalt.SDK.Network.NetworkGeometries;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation.Distance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.NetworkGeometries
{
    public class OsNetworkGeometriesService : IOsNetworkGeometriesService, IDisposable
    {
        private readonly IOsNetworkGeometriesDataService _osNetworkGeometriesDataService;
        private readonly IConversionsService _conversionsService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only in log messages to identify the package.
        /// </summary>
        private readonly Guid _packageId;

        public OsNetworkGeometriesService(IOsNetworkGeometriesDataService osNetworkGeometriesDataService, IConversionsService conversionsService, PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _osNetworkGeometriesDataService = osNetworkGeometriesDataService;
            _conversionsService = conversionsService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        public Geometry GetBoundingBox(Geometry pickedPoint)
        {
            double distance = Models.Constants.BoundingBox.OS_SNAP_BUFFER;

            // The result is the area within the snap buffer of the picked point, measured in the
            // point's coordinate units.
            return pickedPoint.Buffer(distance);
        }

        public Geometry GetBoundingBox(Geometry startLocation, Geometry endLocation)
        {
            // NearestPoints gives one point on each geometry at the shortest distance between
            // them; for two plain points these are the points themselves.
            Coordinate[] nearestPoints = DistanceOp.NearestPoints(startLocation, endLocation);

            var line = new LineString(nearestPoints);

            double meters = Models.Constants.BoundingBox.CRAWL_BUFFER;

            // For a start at (0,0) and an end at (100,0), the line runs from (0,0) to (100,0), and
            // the buffer gives a rounded corridor around that segment that extends CRAWL_BUFFER
            // units beyond it on every side.
            return line.Buffer(meters);
        }

		public async Task<IEnumerable<OsNetworkGeometry>> DownloadOsNetworkGeometriesAsync(string geometry)
		{
			try
			{
				var osNetworkGeometriesParameters = new GetOsNetworkGeometriesParameters { Geometry = geometry };
				var osNetworkGeometries = await _osNetworkGeometriesDataService.GetOsNetworkGeometriesAsync(osNetworkGeometriesParameters);
				// Only the list of sections is returned from the response.
				return osNetworkGeometries.OsNetworkGeometries;
			}
			catch (Exception ex)
			{
				_log.Error(ex, $"Package ID: { _packageId }. Failed to download OS sections: {ex.Message}");
				throw;
			}
		}

        public async Task<IEnumerable<OsNetworkGeometry>> GetOsNetworkGeometriesAsync()
        {
            return await _persistenceService.OsNetworkGeometries.ToListAsync(); 
        }

        public async Task<IEnumerable<OsNetworkGeometry>> GetOsNetworkGeometriesAsync(Geometry boundingBox)
        {
            // Every stored section is loaded before filtering, since intersection can only be
            // tested on parsed geometries.
            var osNetworkGeometries = await _persistenceService.OsNetworkGeometries.ToListAsync();
            // The filter is deferred, so each geometry string is parsed whenever the returned
            // sequence is enumerated.
            return osNetworkGeometries.Where(g =>
            {
                Geometry geo = _conversionsService.GetGeometryFromString(g.Geometry);
                return boundingBox.Intersects(geo);
            });
        }

        /// <summary>
        /// Failures are logged and rethrown, so a caller can tell the sections were not stored.
        /// </summary>
        public async Task AddOsNetworkGeometriesAsync(IEnumerable<OsNetworkGeometry> osNetworkGeometries)
        {
            try
            {
                _persistenceService.OsNetworkGeometries.AddRange(osNetworkGeometries);
                // A single save writes the whole range; on failure the added entities remain
                // tracked by this context.
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: { _packageId }. Failed to add OS sections: {ex.Message}");
                throw;
            }
        }

        public async Task DeleteOsNetworkGeometriesAsync(IEnumerable<OsNetworkGeometry> osNetworkGeometries)
        {
            try
            {
                _persistenceService.OsNetworkGeometries.RemoveRange(osNetworkGeometries);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // Failures end here without rethrowing, so callers cannot tell from the returned
                // task whether the delete succeeded.
                _log.Error(ex, $"Package ID: { _packageId }. Failed to delete OS sections: {ex.Message}");
            }
        }

        public void Dispose()
        {
            // Releases the package persistence context; the service cannot query or save
            // afterwards.
            _persistenceService.Dispose();
        }
    }
}
