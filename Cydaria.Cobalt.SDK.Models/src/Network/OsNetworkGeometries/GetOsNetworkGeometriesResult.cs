/*
 * Wraps the list of OsNetworkGeometry items returned by a geometries request, exposed as a public
 * field rather than a property.
 */
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries
{
    public class GetOsNetworkGeometriesResult
    {
        public List<OsNetworkGeometry> OsNetworkGeometries;
    }
}
