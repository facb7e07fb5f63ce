/*
 * Holds two point geometries, named as the minimum-value and maximum-value right-angle points.
 */
using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.SDK.Models.Network.Points
{
    public class RightAnglePointsOnExtremity
    {
        public Geometry MinValuePoint { get; set; }

        public Geometry MaxValuePoint { get; set; }
    }
}
