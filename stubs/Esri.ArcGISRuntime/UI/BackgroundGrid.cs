// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): the grid
// drawn behind a map, which holds its colours for drawing.
using System.Drawing;

namespace Esri.ArcGISRuntime.UI
{
    public sealed class BackgroundGrid
    {
        public Color Color { get; set; }
        public Color GridLineColor { get; set; }
        public double GridLineWidth { get; set; }
    }
}
