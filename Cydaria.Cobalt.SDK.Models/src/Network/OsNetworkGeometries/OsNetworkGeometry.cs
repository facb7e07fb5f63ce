/*
 * Pairs an identifier key with a geometry kept as WKT text, and computes the shortest segment from
 * that geometry to another one, parsing the text again on every call.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.Operation.Distance;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries
{
    public class OsNetworkGeometry
    {
        [Key]
        public string ToId { get; set; }
        public string Geometry { get; set; }

        public LineString ShortestLineTo(Geometry geometryToTouch)
        {
            WKTReader reader = new WKTReader();

            // DistanceOp.NearestPoints gives one coordinate on each geometry, so the LineString
            // joins the closest pair; malformed WKT makes reader.Read throw.
            return new LineString(DistanceOp.NearestPoints(reader.Read(Geometry), geometryToTouch));
        }
    }
}
