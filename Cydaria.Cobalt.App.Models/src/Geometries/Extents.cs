/*
 * Holds polygon rings with a spatial reference and writes the first ring out as WKT POLYGON text.
 */
namespace Cydaria.Cobalt.App.Models.Geometries
{
    public class Extents
    {
        public decimal[,,] Rings { get; set; }
        public SpatialReference SpatialReference { get; set; }
        public string GetWktPolygonStringFromRings()
        {
            var wkt = "POLYGON ((";
            // Length counts every element, so halving it gives the point count; a [1,4,2] array
            // yields four pairs.
            for (int a = 0; a < Rings.Length / 2; a++)
            {
                wkt += Rings[0, a, 0].ToString() + " " + Rings[0, a, 1].ToString();
                wkt += a == (Rings.Length / 2) - 1 ? "" : ", ";
            }
            wkt += "))";
            return wkt;
        }
    }
}
