/*
 * Downloads IAM-IS network sections for a geometry string, stores them in one package's
 * persistence context and reads them back, either all of them or only those touching a search
 * area. GetBoundingBox turns a picked point into that search area, and the filtered read parses
 * each stored geometry string and keeps the sections that intersect it. The instance owns its
 * persistence service and releases it in Dispose, so each instance serves one package and is not
 * used after disposal. Download and add failures are logged with the package ID and rethrown,
 * while delete failures are only logged.
 */
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries;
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
    public class IamsNetworkGeometriesService : IIamsNetworkGeometriesService, IDisposable
    {
        private readonly IIamsNetworkGeometriesDataService _iamsNetworkGeometriesDataService;
        private readonly IConversionsService _conversionsService;
        /// <summary>
        /// Owned by this instance; it is disposed together with the service.
        /// </summary>
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Appears only in log messages, to tie failures to a package.
        /// </summary>
        private readonly Guid _packageId;

        public IamsNetworkGeometriesService(IIamsNetworkGeometriesDataService iamsNetworkGeometriesDataService, IConversionsService conversionsService, PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _iamsNetworkGeometriesDataService = iamsNetworkGeometriesDataService;
            _conversionsService = conversionsService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        public Geometry GetBoundingBox(Geometry pickedPoint)
        {
			double distance = Models.Constants.BoundingBox.IAMS_SNAP_BUFFER;

			// Buffer returns a polygon covering every point within distance of the picked point,
			// in the units of its coordinate system; a point with a buffer of 5 gives a roughly
			// circular area of radius 5 around it.
			return pickedPoint.Buffer(distance);
        }

		public async Task<IEnumerable<IamsNetworkGeometry>> DownloadIamsNetworkGeometriesAsync(string geometry)
		{
			try
			{
				var iamsNetworkGeometriesParameters = new GetIamsNetworkGeometriesParameters { Geometry = geometry };
				var iamsNetworkGeometries = await _iamsNetworkGeometriesDataService.GetIamsNetworkGeometriesAsync(iamsNetworkGeometriesParameters);
				// Only the list of sections is returned from the response; the rest of the wrapper
				// is dropped.
				return iamsNetworkGeometries.IamsNetworkGeometries;
			}
			catch (Exception ex)
			{
				_log.Error(ex, $"Package ID: {_packageId}. Failed to download IAM-IS sections: {ex.Message}");
				throw;
			}
		}

        public async Task<IEnumerable<IamsNetworkGeometry>> GetIamsNetworkGeometriesAsync()
        {
            // Materialises every stored section for this package into a list.
            return await _persistenceService.IamsNetworkGeometries.ToListAsync();
        }

        public async Task<IEnumerable<IamsNetworkGeometry>> GetIamsNetworkGeometriesAsync(Geometry boundingBox)
        {
            // All rows are loaded first, because the intersection test needs each geometry string
            // parsed in memory.
            var iamsNetworkGeometries = await _persistenceService.IamsNetworkGeometries.ToListAsync();
            // The Where is lazy, so strings are parsed only when the result is enumerated, and
            // again on each further enumeration.
            return iamsNetworkGeometries.Where(g =>
            {
                Geometry geo = _conversionsService.GetGeometryFromString(g.Geometry);
                return boundingBox.Intersects(geo);
            });
        }

        /// <summary>
        /// Failures are logged and rethrown, so callers can tell that nothing was saved.
        /// </summary>
        public async Task AddIamsNetworkGeometriesAsync(IEnumerable<IamsNetworkGeometry> iamsNetworkGeometries)
        {
            try
            {
                // The whole range is written by one SaveChangesAsync call; if that call throws,
                // the added entities stay tracked by this context.
                _persistenceService.IamsNetworkGeometries.AddRange(iamsNetworkGeometries);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId}. Failed to add IAM-IS sections: {ex.Message}");
                throw;
            }
        }

        public async Task DeleteIamsNetworkGeometriesAsync(IEnumerable<IamsNetworkGeometry> iamsNetworkGeometries)
        {
            try
            {
                _persistenceService.IamsNetworkGeometries.RemoveRange(iamsNetworkGeometries);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so awaiting this method completes normally even
                // when nothing was removed.
                _log.Error(ex, $"Package ID: {_packageId}. Failed to delete IAM-IS sections: {ex.Message}");
            }
        }

        public void Dispose()
        {
            _persistenceService.Dispose();
        }
    }
}
