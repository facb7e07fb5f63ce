/*
 * Passes a whole extended slope geometry object with the package identifier.
 */
namespace Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry
{
    public class SlopeGeometryDetailsNavParam : BaseNavParam
    {
        public SlopeGeometryExtended SlopeGeometry { get; set; }
    }
}
