/*
 * Extends a simple point with the snapped line geometry, an optional chainage, and flags for the
 * default and current snap.
 */
using Cydaria.Cobalt.SDK.Models.Network.Points;
using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.App.Models.Points
{
    public class SnappedPoint : SimplePoint
    {
        public Geometry LinePointGeometry { get; set; }
        public decimal? Chainage { get; set; }
        public bool DefaultSnapPoint { get; set; }
        public bool CurrentSnapPoint { get; set; }
    }
}
