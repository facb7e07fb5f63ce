using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries
{
    /// <summary>
    /// This class holds the result of sending a request of GetIamsNetworkGeometries to the API
    /// </summary>
    public class GetIamsNetworkGeometriesResult
    {
        /// <summary>
        /// The IAMS Area
        /// </summary>
        public List<IamsNetworkGeometry> IamsNetworkGeometries;
    }
}
