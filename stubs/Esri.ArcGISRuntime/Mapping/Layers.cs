// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): map
// layers and their collections, which hold what they are given for drawing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Security;

namespace Esri.ArcGISRuntime.Mapping
{
    public abstract class Layer
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsVisible { get; set; } = true;

        public Task LoadAsync() => Task.CompletedTask;
    }

    public sealed class LayerCollection : Collection<Layer>
    {
        /// <summary>
        /// The first layer with this Id, or null.
        /// </summary>
        public Layer this[string id] => Items.FirstOrDefault(layer => layer.Id == id);
    }

    public sealed class GroupLayer : Layer
    {
        public LayerCollection Layers { get; } = new LayerCollection();
    }

    /// <summary>
    /// A tile package file. It is not read when made, so a missing file does not fail here.
    /// </summary>
    public sealed class TileCache
    {
        public TileCache(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public sealed class ArcGISTiledLayer : Layer
    {
        public ArcGISTiledLayer(TileCache tileCache)
        {
            TileCache = tileCache;
        }

        public ArcGISTiledLayer(Uri uri)
        {
            Source = uri;
        }

        public TileCache TileCache { get; }
        public Uri Source { get; }
    }

    public sealed class FeatureLayer : Layer
    {
        private readonly HashSet<Feature> _selectedFeatures = new HashSet<Feature>();

        public FeatureLayer(FeatureTable featureTable)
        {
            FeatureTable = featureTable;
        }

        /// <summary>
        /// A layer of an online feature service; no table is held for it.
        /// </summary>
        public FeatureLayer(Uri uri, Credential credential)
        {
            Source = uri;
            Credential = credential;
        }

        public FeatureTable FeatureTable { get; }
        public Uri Source { get; }
        public Credential Credential { get; }

        public void SelectFeature(Feature feature) => _selectedFeatures.Add(feature);

        public void UnselectFeatures(IEnumerable<Feature> features) => _selectedFeatures.ExceptWith(features);
    }

    public sealed class FeatureCollectionLayer : Layer
    {
        /// <summary>
        /// One feature layer per table of the collection, made at once.
        /// </summary>
        public FeatureCollectionLayer(FeatureCollection featureCollection)
        {
            FeatureCollection = featureCollection;
            Layers = featureCollection.Tables.Select(table => new FeatureLayer(table)).ToList().AsReadOnly();
        }

        public FeatureCollection FeatureCollection { get; }
        public IReadOnlyList<FeatureLayer> Layers { get; }
    }
}
