// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): the
// geometry types the app builds, their Esri JSON form, and their NetTopologySuite equivalent
// that feature queries test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace Esri.ArcGISRuntime.Geometry
{
    public class SpatialReference
    {
        public SpatialReference(int wkid)
        {
            Wkid = wkid;
        }

        public int Wkid { get; }
    }

    /// <summary>
    /// Only Point and Polyline are listed in this stub, unlike the ArcGIS Runtime enum, which also
    /// has Envelope, Polygon and Multipoint.
    /// </summary>
    public enum GeometryType
    {
        Point,
        Polyline
    }

    /// <summary>
    /// This stub's Geometry gives no GeometryType, Extent or IsEmpty, which the ArcGIS Runtime
    /// class offers.
    /// </summary>
    public abstract class Geometry
    {
        protected Geometry(SpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
        }

        public SpatialReference SpatialReference { get; }

        /// <summary>
        /// Esri JSON, e.g. {"paths":[[[x,y],[x,y]]],"spatialReference":{"wkid":27700}}.
        /// </summary>
        public string ToJson()
        {
            var json = ToJsonObject();
            if (SpatialReference != null)
            {
                json["spatialReference"] = new JObject { ["wkid"] = SpatialReference.Wkid };
            }
            return json.ToString(Formatting.None);
        }

        /// <summary>
        /// Reads Esri JSON: a point (x/y), polyline (paths), polygon (rings), multipoint (points) or
        /// envelope (xmin...). Keys are matched case-insensitively and the wkid may be a number or
        /// text; a missing spatial reference is allowed.
        /// </summary>
        public static Geometry FromJson(string json)
        {
            var geometry = JObject.Parse(json);
            var spatialReference = ReadSpatialReference(Get(geometry, "spatialReference"));

            if (Get(geometry, "x") != null)
                return new MapPoint((double)Get(geometry, "x"), (double)Get(geometry, "y"), spatialReference);
            if (Get(geometry, "paths") is JArray paths)
                return new Polyline(ReadParts(paths, spatialReference), spatialReference);
            if (Get(geometry, "rings") is JArray rings)
                return new Polygon(ReadParts(rings, spatialReference), spatialReference);
            if (Get(geometry, "points") is JArray points)
                return new Multipoint(ReadPoints(points, spatialReference), spatialReference);
            if (Get(geometry, "xmin") != null)
                return new Envelope((double)Get(geometry, "xmin"), (double)Get(geometry, "ymin"),
                    (double)Get(geometry, "xmax"), (double)Get(geometry, "ymax"), spatialReference);

            throw new ArgumentException($"Not an Esri JSON geometry: {json}", nameof(json));
        }

        internal NtsGeometry ToNts() =>
            ToNts(new GeometryFactory(new PrecisionModel(), SpatialReference?.Wkid ?? 0));

        internal abstract JObject ToJsonObject();

        internal abstract NtsGeometry ToNts(GeometryFactory factory);

        private static JToken Get(JObject json, string name)
        {
            var token = json.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return token == null || token.Type == JTokenType.Null ? null : token;
        }

        private static SpatialReference ReadSpatialReference(JToken token)
        {
            var wkid = token is JObject spatialReference ? Get(spatialReference, "wkid") : null;
            return wkid == null ? null : new SpatialReference((int)wkid);
        }

        private static List<IReadOnlyList<MapPoint>> ReadParts(JArray parts, SpatialReference spatialReference) =>
            parts.Select(part => (IReadOnlyList<MapPoint>)ReadPoints((JArray)part, spatialReference)).ToList();

        private static List<MapPoint> ReadPoints(JArray points, SpatialReference spatialReference) =>
            points.Select(point => new MapPoint((double)point[0], (double)point[1], spatialReference)).ToList();
    }

    public sealed class MapPoint : Geometry
    {
        public MapPoint(double x, double y, SpatialReference spatialReference) : base(spatialReference)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }

        internal Coordinate ToCoordinate() => new Coordinate(X, Y);

        internal JArray ToJsonArray() => new JArray(X, Y);

        internal override JObject ToJsonObject() => new JObject { ["x"] = X, ["y"] = Y };

        internal override NtsGeometry ToNts(GeometryFactory factory) => factory.CreatePoint(ToCoordinate());
    }

    /// <summary>
    /// Only adding and enumerating points work in this stub, whereas the ArcGIS Runtime
    /// PointCollection is a full list with a count, an indexer and removal.
    /// </summary>
    public sealed class PointCollection : IEnumerable<MapPoint>
    {
        private readonly List<MapPoint> _points = new List<MapPoint>();

        public PointCollection(SpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
        }

        public SpatialReference SpatialReference { get; }

        public void Add(MapPoint point) => _points.Add(point);

        public IEnumerator<MapPoint> GetEnumerator() => _points.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A geometry of one or more parts (paths of a polyline, rings of a polygon).
    /// </summary>
    public abstract class Multipart : Geometry
    {
        internal Multipart(IEnumerable<IReadOnlyList<MapPoint>> parts, SpatialReference spatialReference) : base(spatialReference)
        {
            Parts = parts.ToList();
        }

        /// <summary>
        /// Parts is internal in this stub, while the ArcGIS Runtime exposes a public Parts
        /// collection on Multipart.
        /// </summary>
        internal IReadOnlyList<IReadOnlyList<MapPoint>> Parts { get; }

        internal static SpatialReference SpatialReferenceOf(IEnumerable<MapPoint> points) =>
            (points as PointCollection)?.SpatialReference ?? points.FirstOrDefault()?.SpatialReference;

        internal JArray PartsToJson(bool closed) =>
            new JArray(Parts.Select(part => new JArray(Close(part, closed).Select(point => point.ToJsonArray()))));

        internal static IEnumerable<MapPoint> Close(IReadOnlyList<MapPoint> part, bool closed)
        {
            var isOpen = part.Count > 0 && (part[0].X != part[part.Count - 1].X || part[0].Y != part[part.Count - 1].Y);
            return closed && isOpen ? part.Append(part[0]) : part;
        }

        /// <summary>
        /// A part too short for a line is kept as its points, so it can still be tested.
        /// </summary>
        internal static NtsGeometry PartToLine(GeometryFactory factory, IEnumerable<MapPoint> part)
        {
            var coordinates = part.Select(point => point.ToCoordinate()).ToArray();
            return coordinates.Length == 1 ? factory.CreatePoint(coordinates[0])
                : coordinates.Length == 0 ? factory.CreateLineString()
                : factory.CreateLineString(coordinates);
        }
    }

    public sealed class Polyline : Multipart
    {
        public Polyline(IEnumerable<MapPoint> points) : this(new[] { points.ToList() }, SpatialReferenceOf(points))
        {
        }

        internal Polyline(IEnumerable<IReadOnlyList<MapPoint>> paths, SpatialReference spatialReference) : base(paths, spatialReference)
        {
        }

        internal override JObject ToJsonObject() => new JObject { ["paths"] = PartsToJson(false) };

        internal override NtsGeometry ToNts(GeometryFactory factory) =>
            factory.BuildGeometry(Parts.Select(path => PartToLine(factory, path)).ToList());
    }

    public sealed class Polygon : Multipart
    {
        /// <summary>
        /// One ring; it is closed if the last point is not the first.
        /// </summary>
        public Polygon(IEnumerable<MapPoint> points) : this(new[] { points.ToList() }, SpatialReferenceOf(points))
        {
        }

        internal Polygon(IEnumerable<IReadOnlyList<MapPoint>> rings, SpatialReference spatialReference) : base(rings, spatialReference)
        {
        }

        internal override JObject ToJsonObject() => new JObject { ["rings"] = PartsToJson(true) };

        /// <summary>
        /// Rings combine even-odd, as Esri rings do: a ring inside another is a hole.
        /// </summary>
        internal override NtsGeometry ToNts(GeometryFactory factory)
        {
            var rings = Parts.Select(ring => Close(ring, true).ToList()).Select(ring => ring.Count < 4
                ? PartToLine(factory, ring)
                : factory.CreatePolygon(ring.Select(point => point.ToCoordinate()).ToArray()));
            return rings.Aggregate((NtsGeometry)factory.CreatePolygon(), (area, ring) => area.SymmetricDifference(ring));
        }
    }

    public sealed class Multipoint : Geometry
    {
        /// <summary>
        /// The points stay private in this stub, whereas the ArcGIS Runtime Multipoint exposes them
        /// through a public Points property.
        /// </summary>
        private readonly List<MapPoint> _points;

        public Multipoint(IEnumerable<MapPoint> points) : this(points, Multipart.SpatialReferenceOf(points))
        {
        }

        internal Multipoint(IEnumerable<MapPoint> points, SpatialReference spatialReference) : base(spatialReference)
        {
            _points = points.ToList();
        }

        internal override JObject ToJsonObject() => new JObject { ["points"] = new JArray(_points.Select(point => point.ToJsonArray())) };

        internal override NtsGeometry ToNts(GeometryFactory factory) =>
            factory.CreateMultiPointFromCoords(_points.Select(point => point.ToCoordinate()).ToArray());
    }

    public sealed class Envelope : Geometry
    {
        public Envelope(double xMin, double yMin, double xMax, double yMax, SpatialReference spatialReference) : base(spatialReference)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        public double XMin { get; }
        public double YMin { get; }
        public double XMax { get; }
        public double YMax { get; }

        internal override JObject ToJsonObject() => new JObject { ["xmin"] = XMin, ["ymin"] = YMin, ["xmax"] = XMax, ["ymax"] = YMax };

        internal override NtsGeometry ToNts(GeometryFactory factory) =>
            factory.ToGeometry(new NetTopologySuite.Geometries.Envelope(XMin, XMax, YMin, YMax));
    }
}
