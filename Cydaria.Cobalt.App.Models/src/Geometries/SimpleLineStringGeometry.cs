/*
 * Parses WKT LINESTRING text into map points in spatial reference 27700, then builds a polyline
 * and a multipoint from that one point collection.
 */
using Esri.ArcGISRuntime.Geometry;
using System;

namespace Cydaria.Cobalt.App.Models.Geometries
{
    public class SimpleLineStringGeometry
    {
        public Polyline Polyline { get; set; }
        public Multipoint Multipoint { get; set; }
        public PointCollection Points { get; set; }
        public SimpleLineStringGeometry(string wktLineString)
        {
            Points = new PointCollection(new Esri.ArcGISRuntime.Geometry.SpatialReference(27700));
            // Trim removes the keyword letters, spaces and brackets only from the ends, so
            // "LINESTRING (1 2, 3 4)" becomes "1 2, 3 4" and yields two points.
            var wktPoints = wktLineString.Trim(new[] { 'L', 'I', 'N', 'E', 'S', 'T', 'R', 'G', ' ', '(', ')' }).Trim().Split(',');
            foreach (var point in wktPoints)
            {
                var trimmedPoint = point.Trim();
                Points.Add(new MapPoint(Convert.ToDouble(trimmedPoint.Split(' ')[0]), Convert.ToDouble(trimmedPoint.Split(' ')[1]), new Esri.ArcGISRuntime.Geometry.SpatialReference(27700)));
            }
            Polyline = new Polyline(Points);
            Multipoint = new Multipoint(Points);
        }
    }
}
