/*
 * Holds the start and end geometries of a right angle on a ring.
 */
using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.SDK.Models.Network.Points
{
    public class RightAnglePointsOnRing
    {
        public Geometry RightAngleStart { get; set; }

        public Geometry RightAngleEnd { get; set; }
    }
}
