/*
 * Declares the contract for OS network geometries. It can build a bounding box around one picked
 * point or between a start and an end location, and fetch geometries for a geometry passed as a
 * string. It also reads all stored geometries or only those inside a box, and adds or deletes them
 * in batches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.App.Services.NetworkGeometries
{
    public interface IOsNetworkGeometriesService
    {
        Geometry GetBoundingBox(Geometry pickedPoint);
        /// <summary>
        /// The two-point overload builds a box that spans both the start and the end geometry.
        /// </summary>
        Geometry GetBoundingBox(Geometry startLocation, Geometry endLocation);
        Task<IEnumerable<OsNetworkGeometry>> DownloadOsNetworkGeometriesAsync(string geometry);
        Task<IEnumerable<OsNetworkGeometry>> GetOsNetworkGeometriesAsync();
        Task<IEnumerable<OsNetworkGeometry>> GetOsNetworkGeometriesAsync(Geometry boundingBox);
        Task AddOsNetworkGeometriesAsync(IEnumerable<OsNetworkGeometry> osNetworkGeometries);
        Task DeleteOsNetworkGeometriesAsync(IEnumerable<OsNetworkGeometry> osNetworkGeometries);
    }
}
