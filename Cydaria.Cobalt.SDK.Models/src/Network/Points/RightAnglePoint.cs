/*
 * Pairs a point geometry with a multiplied slope value, set together through the constructor or
 * separately through the properties.
 */
using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.SDK.Models.Network.Points
{
    public class RightAnglePoint
    {
        public Geometry PointGeometry { get; set; }

        public double SlopeValuesMultiplied{ get; set; }

        public RightAnglePoint(Geometry pointGeometry, double slopeValuesMultiplied)
        {
            PointGeometry = pointGeometry;
            SlopeValuesMultiplied = slopeValuesMultiplied;
        }
    }
}
