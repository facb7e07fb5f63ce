/*
 * Declares the contract for Iams network geometries. It can build a bounding box around a picked
 * point, fetch geometries for a geometry passed as a string, and read all stored geometries or
 * only those inside a box. It also adds or deletes geometries in batches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries;
using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.App.Services.NetworkGeometries
{
    public interface IIamsNetworkGeometriesService
    {
        /// <summary>
        /// Synchronous, and its result has the type that the filtered read overload accepts.
        /// </summary>
        Geometry GetBoundingBox(Geometry pickedPoint);
        Task<IEnumerable<IamsNetworkGeometry>> DownloadIamsNetworkGeometriesAsync(string geometry);
        Task<IEnumerable<IamsNetworkGeometry>> GetIamsNetworkGeometriesAsync();
        Task<IEnumerable<IamsNetworkGeometry>> GetIamsNetworkGeometriesAsync(Geometry boundingBox);
        Task AddIamsNetworkGeometriesAsync(IEnumerable<IamsNetworkGeometry> iamsNetworkGeometries);
        Task DeleteIamsNetworkGeometriesAsync(IEnumerable<IamsNetworkGeometry> iamsNetworkGeometries);
    }
}
