/*
 * Converts between text, NetTopologySuite geometries and SimplePoint easting/northing pairs. WKT
 * strings are parsed into geometries, and parsed network line strings are marked as start or end
 * by comparing them with the given geometries. Geometries are flattened into SimplePoint lists,
 * and multi-line strings are joined into a single line string, which can be reversed. No state is
 * kept between calls.
 */
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using System.Collections.Generic;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using System.Linq;
using Cydaria.Cobalt.SDK.Models.Network.Points;

namespace Cydaria.Cobalt.App.Services.Convesions
{
    public class ConversionsService : IConversionsService
    {
        /// <summary>
        /// A new WKTReader is created on each call, so calls do not share a reader.
        /// </summary>
        public Geometry GetGeometryFromString(string geometryString)
        {
            WKTReader reader = new WKTReader();
            return reader.Read(geometryString);
        }

        public Point GetPointGeometryFromSimplePoint(SimplePoint pickedPoint)
        {
            // Both values are read with .Value, so a point with a null easting or northing throws
            // instead of producing a geometry.
            return new Point((double)pickedPoint.GpsEasting.Value, (double)pickedPoint.GpsNorthing.Value) { SRID = 27700 };
        }

        public List<ExtendedSqlGeometry> GetExtendedSqlGeometriesFromOSNetworkGeometries(List<OsNetworkGeometry> geometries, ExtendedSqlGeometry startGeometry, ExtendedSqlGeometry endGeometry)
        {
            List<ExtendedSqlGeometry> extendedSqlGeometries = new List<ExtendedSqlGeometry>();

            foreach (OsNetworkGeometry geometry in geometries)
            {
                Geometry networkExtendedSqlGeometry = GetGeometryFromString(geometry.Geometry);

                ExtendedSqlGeometry extendedGeometry = new ExtendedSqlGeometry
                {
                    Geometry = (LineString)networkExtendedSqlGeometry
                };

                // Each parsed geometry is compared with the == operator, and one item can be
                // marked as both start and end.
                if (networkExtendedSqlGeometry == startGeometry.Geometry)
                {
                    extendedGeometry.IsStartGeometry = true;
                }
                if (networkExtendedSqlGeometry == endGeometry.Geometry)
                {
                    extendedGeometry.IsEndGeometry = true;
                }

                extendedSqlGeometries.Add(extendedGeometry);
            }

            return extendedSqlGeometries;
        }

        public List<SimplePoint> GetPointListFromGeometry(Geometry geometry)
        {
            List<SimplePoint> pointList = new List<SimplePoint>();

            // Only the exact Point type takes this path, and only its first coordinate is used.
            if (geometry.GetType() == typeof(Point))
            {
                pointList.Add(new SimplePoint { GpsEasting = (decimal)geometry.Coordinates[0].X, GpsNorthing = (decimal)geometry.Coordinates[0].Y });

                return pointList;
            }

            // Every other geometry is flattened into one line string of all its coordinates, so a
            // polygon yields its ring points in order.
            LineString lineString = geometry.Factory.CreateLineString(geometry.Coordinates);

            for (int i = 0; i < lineString.NumPoints; i++)
            {
                pointList.Add(new SimplePoint { GpsEasting = (decimal)lineString.CoordinateSequence.GetCoordinate(i).X, GpsNorthing = (decimal)lineString.CoordinateSequence.GetCoordinate(i).Y });
            }

            return pointList;
        }

        public LineString GetLineStringFromMultiLineString(Geometry multiLineString, double buffer = 0.02)
        {

            List<LineString> lineStringList = new List<LineString>();

            // The cast throws if any part is not a LineString.
            for (int i = 0; i < multiLineString.NumGeometries; i++)
            {
                lineStringList.Add((LineString)multiLineString.GetGeometryN(i));
            }

            // if the starting point of first LineString is within a given buffer of the ending point of second LineString, swap them
            for (int i = 0; i < lineStringList.Count - 1; i++)
            {
                // This is a single left-to-right pass, so a swapped part can keep moving right.
                // For example, with parts A and B where A's start lies within 0.02 of B's end, the
                // order becomes B, A so that B ends where A begins.
                if (lineStringList[i].StartPoint.Buffer(buffer).Intersects(lineStringList[i + 1].EndPoint))
                {
                    LineString temp = lineStringList[i];
                    lineStringList[i] = lineStringList[i + 1];
                    lineStringList[i + 1] = temp;
                }
            }

            // Collate the points into a single coordinate array
            List<Coordinate> coordinateList = new List<Coordinate>();
            foreach (LineString l in lineStringList)
            {
                for (int i = 0; i < l.NumPoints; i++)
                {
                    coordinateList.Add(l.GetPointN(i).Coordinate);
                }
            }

            // Distinct drops every repeated coordinate, not only the shared joint between parts,
            // so a line that crosses back over one of its own vertices loses that repeated vertex.
            return new LineString(coordinateList.Distinct().ToArray());
        }

        public LineString ReverseLineString(LineString initialLineString)
        {
            List<Coordinate> coords = new List<Coordinate>();

            for (int i = initialLineString.NumPoints - 1; i >= 0; i--)
            {
                var point = initialLineString.GetPointN(i);
                // Only X and Y are copied, so any Z value is dropped from the reversed line.
                coords.Add(new Coordinate(point.X, point.Y));
            }

            return new LineString(coords.ToArray());
        }
    }
}
