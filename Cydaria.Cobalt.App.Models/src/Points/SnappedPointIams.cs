/*
 * Snapped point that adds segment, road, carriageway direction and type strings, the area, and a
 * second geometry separate from the inherited line point geometry.
 */
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.App.Models.Points
{
    public class SnappedPointIams : SnappedPoint
    {
        public string NetworkSegmentIAMS { get; set; }
        public string Road { get; set; }
        public string CarriagewayDirection { get; set; }
        public string CarriagewayType { get; set; }
        public Area Area { get; set; }
        public Geometry Geometry { get; set; }
    }
}
