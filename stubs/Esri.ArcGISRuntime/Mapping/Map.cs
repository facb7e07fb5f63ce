// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): the map,
// its basemap and viewpoint, which hold what they are given for drawing.
using Esri.ArcGISRuntime.Geometry;

namespace Esri.ArcGISRuntime.Mapping
{
    public sealed class Basemap
    {
        public Basemap(Layer baseLayer)
        {
            BaseLayers.Add(baseLayer);
        }

        public LayerCollection BaseLayers { get; } = new LayerCollection();
    }

    public sealed class Viewpoint
    {
        public Viewpoint(Geometry.Geometry targetExtent)
        {
            TargetGeometry = targetExtent;
            TargetScale = double.NaN;
        }

        /// <summary>
        /// A centre in WGS 84 (EPSG 4326) at a map scale.
        /// </summary>
        public Viewpoint(double latitude, double longitude, double scale)
        {
            TargetGeometry = new MapPoint(longitude, latitude, new SpatialReference(4326));
            TargetScale = scale;
        }

        public Geometry.Geometry TargetGeometry { get; }
        public double TargetScale { get; }
    }

    public sealed class Map
    {
        public Map(Basemap basemap)
        {
            Basemap = basemap;
        }

        public Basemap Basemap { get; }
        public Viewpoint InitialViewpoint { get; set; }
        public LayerCollection OperationalLayers { get; } = new LayerCollection();
    }
}
