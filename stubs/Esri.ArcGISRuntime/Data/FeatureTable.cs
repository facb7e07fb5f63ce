// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): feature
// tables held in memory, whose queries test geometry with NetTopologySuite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using NetTopologySuite.Geometries.Prepared;

namespace Esri.ArcGISRuntime.Data
{
    public enum FieldType
    {
        Text
    }

    public enum SpatialRelationship
    {
        Intersects
    }

    public sealed class Field
    {
        public Field(FieldType fieldType, string name, string alias, int length)
        {
            FieldType = fieldType;
            Name = name;
            Alias = alias;
            Length = length;
        }

        public FieldType FieldType { get; }
        public string Name { get; }
        public string Alias { get; }
        public int Length { get; }
    }

    public sealed class Feature
    {
        internal Feature(FeatureTable featureTable)
        {
            FeatureTable = featureTable;
            foreach (var field in featureTable.Fields)
            {
                Attributes[field.Name] = null;
            }
        }

        /// <summary>
        /// Field names match case-insensitively, as in a geodatabase.
        /// </summary>
        public IDictionary<string, object> Attributes { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public Geometry.Geometry Geometry { get; set; }

        public FeatureTable FeatureTable { get; }
    }

    public sealed class QueryParameters
    {
        public Geometry.Geometry Geometry { get; set; }

        public SpatialRelationship SpatialRelationship { get; set; }
    }

    public sealed class FeatureQueryResult : IEnumerable<Feature>
    {
        private readonly List<Feature> _features;

        internal FeatureQueryResult(List<Feature> features)
        {
            _features = features;
        }

        public IEnumerator<Feature> GetEnumerator() => _features.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class FeatureTable
    {
        private readonly List<Feature> _features = new List<Feature>();

        internal FeatureTable(IEnumerable<Field> fields)
        {
            Fields = fields.ToList();
        }

        internal IReadOnlyList<Field> Fields { get; }

        public string DisplayName { get; set; }

        /// <summary>
        /// A new feature of this table, its fields set to null. It is stored by AddFeatureAsync.
        /// </summary>
        public Feature CreateFeature() => new Feature(this);

        public Task AddFeatureAsync(Feature feature)
        {
            _features.Add(feature);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The stored features whose geometry intersects the query geometry (all of them when the
        /// query has no geometry).
        /// </summary>
        public Task<FeatureQueryResult> QueryFeaturesAsync(QueryParameters parameters)
        {
            var area = parameters.Geometry == null ? null : PreparedGeometryFactory.Prepare(parameters.Geometry.ToNts());
            var found = _features.Where(feature => area == null || (feature.Geometry != null && area.Intersects(feature.Geometry.ToNts()))).ToList();
            return Task.FromResult(new FeatureQueryResult(found));
        }

        /// <summary>
        /// LoadAsync finishes at once and loads nothing in this stub, unlike ArcGIS Runtime, where
        /// loading a table fetches its metadata and can fail.
        /// </summary>
        public Task LoadAsync() => Task.CompletedTask;
    }

    public sealed class FeatureCollectionTable : FeatureTable
    {
        public FeatureCollectionTable(IEnumerable<Field> fields, GeometryType geometryType, SpatialReference spatialReference) : base(fields)
        {
            GeometryType = geometryType;
            SpatialReference = spatialReference;
        }

        public GeometryType GeometryType { get; }

        public SpatialReference SpatialReference { get; }

        public Renderer Renderer { get; set; }
    }

    public sealed class FeatureCollection
    {
        public IList<FeatureCollectionTable> Tables { get; } = new List<FeatureCollectionTable>();
    }
}
