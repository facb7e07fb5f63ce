/*
 * Parses WKT POLYGON text into map points in spatial reference 27700, then builds a polygon, a
 * multipoint and a bounding envelope from those points.
 */
using Esri.ArcGISRuntime.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cydaria.Cobalt.App.Models.Geometries
{
    public class SimplePolygonStringGeometry
    {
        public Envelope Envelope { get; set; }
        public Polygon Polygon { get; set; }
        public Multipoint Multipoint { get; set; }
        public List<MapPoint> Points { get; set; }
        public SimplePolygonStringGeometry(string wktLineString)
        {
            Points = new List<MapPoint>();
            var wktPoints = wktLineString.Trim(new[] { 'P', 'O', 'L', 'Y', 'G', 'N', ' ', '(', ')' }).Trim().Split(',');
            foreach (var point in wktPoints)
            {
                var trimmedPoint = point.Trim();
                Points.Add(new MapPoint(Convert.ToDouble(trimmedPoint.Split(' ')[0]), Convert.ToDouble(trimmedPoint.Split(' ')[1]), new Esri.ArcGISRuntime.Geometry.SpatialReference(27700)));
            }
            Polygon = new Polygon(Points);
            Multipoint = new Multipoint(Points);

            var x = Points.Select(p => p.X).ToList();
            var y = Points.Select(p => p.Y).ToList();
            // The envelope spans the smallest and largest coordinates, so "POLYGON ((0 0, 10 0, 10
            // 5, 0 0))" gives corners (0,0) and (10,5).
            Envelope = new Envelope(x.Min(), y.Min(), x.Max(), y.Max(), new Esri.ArcGISRuntime.Geometry.SpatialReference(27700));
        }
    }
}
