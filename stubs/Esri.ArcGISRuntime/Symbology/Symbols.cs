// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): symbols
// and renderers, which hold what they are given for drawing.
using System.Drawing;

namespace Esri.ArcGISRuntime.Symbology
{
    public abstract class Symbol
    {
    }

    public enum SimpleLineSymbolStyle
    {
        Solid
    }

    public enum SimpleMarkerSymbolStyle
    {
        Diamond
    }

    public sealed class SimpleLineSymbol : Symbol
    {
        public SimpleLineSymbol(SimpleLineSymbolStyle style, Color color, double width)
        {
            Style = style;
            Color = color;
            Width = width;
        }

        public SimpleLineSymbolStyle Style { get; set; }
        public Color Color { get; set; }
        public double Width { get; set; }
    }

    public sealed class SimpleMarkerSymbol : Symbol
    {
        public SimpleMarkerSymbol(SimpleMarkerSymbolStyle style, Color color, double size)
        {
            Style = style;
            Color = color;
            Size = size;
        }

        public SimpleMarkerSymbolStyle Style { get; set; }
        public Color Color { get; set; }
        public double Size { get; set; }
    }

    public abstract class Renderer
    {
    }

    public sealed class UniqueValueRenderer : Renderer
    {
        public string DefaultLabel { get; set; }
        public Symbol DefaultSymbol { get; set; }
    }
}
