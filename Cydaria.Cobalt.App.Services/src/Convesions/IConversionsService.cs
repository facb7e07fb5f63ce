/*
 * Contract for converting between geometry forms: parsing strings into NetTopologySuite
 * geometries, turning SimplePoint into Point and geometries back into point lists, mapping network
 * geometries to extended SQL geometries, and merging and reversing line strings.
 */
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using NetTopologySuite.Geometries;
using System.Collections.Generic;

namespace Cydaria.Cobalt.App.Services.Convesions
{
    public interface IConversionsService
    {
        Geometry GetGeometryFromString(string geometryString);
        Point GetPointGeometryFromSimplePoint(SimplePoint pickedPoint);
        List<ExtendedSqlGeometry> GetExtendedSqlGeometriesFromOSNetworkGeometries(List<OsNetworkGeometry> geometries, ExtendedSqlGeometry startGeometry, ExtendedSqlGeometry endGeometry);
        List<SimplePoint> GetPointListFromGeometry(Geometry geometry);
        /// <summary>
        /// When omitted, buffer takes the value 0.02.
        /// </summary>
        LineString GetLineStringFromMultiLineString(Geometry multiLineString, double buffer = 0.02);
        LineString ReverseLineString(LineString initialLineString);
    }
}
