/*
 * Names the slope geometry type as a string and the owning geotechnical asset by Guid and visible
 * number.
 */
using System;

namespace Cydaria.Cobalt.App.Models.SlopeGeometries.NewSlopeGeometry
{
    public class NewSlopeGeometryNavParam : BaseNavParam
    {
        public string SlopeGeometryType { get; set; }
        public Guid GeotechnicalAssetId { get; set; }
        public int GeotechnicalAssetVisibleId { get; set; }
    }
}
