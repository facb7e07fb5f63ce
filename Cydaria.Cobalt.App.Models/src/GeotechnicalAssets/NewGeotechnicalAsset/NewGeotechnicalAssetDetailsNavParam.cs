/*
 * Navigation parameter for a new asset: start and end locations, start slope geometry, and an
 * asset that defaults to a new, local, Open instance.
 */
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.SlopeGeometries;

namespace Cydaria.Cobalt.App.Models.GeotechnicalAssets.NewGeotechnicalAsset
{
    public class NewGeotechnicalAssetDetailsNavParam : BaseNavParam
    {
        public LocationExtended StartLocation { get; set; }
        public LocationExtended EndLocation { get; set; }
        public SlopeGeometryExtended StartSlopeGeometry { get; set; }
        public GeotechnicalAssetExtended GeotechnicalAsset { get; set; } = new GeotechnicalAssetExtended();
    }
}
