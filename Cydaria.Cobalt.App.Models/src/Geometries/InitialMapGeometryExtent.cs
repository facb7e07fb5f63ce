/*
 * Builds a three-point WKT LINESTRING from an asset's start and end coordinates. The third point
 * is the end moved one unit up in both easting and northing, so the line has a non-zero extent
 * even when the start equals the end.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;

namespace Cydaria.Cobalt.App.Models.Geometries
{
    public class InitialMapGeometryExtent
    {
        public string GeometryExtent { get; set; }
        public InitialMapGeometryExtent(GeotechnicalAsset geotechnicalAsset)
        {
            int buffer = 1;
            GeometryExtent = "LINESTRING ("
            + geotechnicalAsset.StartEasting + " "
            + geotechnicalAsset.StartNorthing + ", "
            + geotechnicalAsset.EndEasting + " "
            + geotechnicalAsset.EndNorthing + ", "
            + (geotechnicalAsset.EndEasting + buffer) + " "
            + (geotechnicalAsset.EndNorthing + buffer) + ")";
        }
    }
}
