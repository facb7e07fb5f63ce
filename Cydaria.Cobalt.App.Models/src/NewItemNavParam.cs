/*
 * Base parameter for creating new items, carrying start, mid and end locations and slope
 * geometries, each null unless set. Five flags, all false by default, say whether to create each
 * of the three slope geometries, whether to create an end, and whether the item is located by its
 * mid point.
 */
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.SlopeGeometries;

namespace Cydaria.Cobalt.App.Models
{
    public class NewItemNavParam : BaseNavParam
    {
        public LocationExtended StartLocation { get; set; }
        public LocationExtended MidLocation { get; set; }
        public LocationExtended EndLocation { get; set; }
        public SlopeGeometryExtended StartSlopeGeometry { get; set; }
        public SlopeGeometryExtended MidSlopeGeometry { get; set; }
        public SlopeGeometryExtended EndSlopeGeometry { get; set; }
        public bool CreateStartSlopeGeometry { get; set; } = false;
        public bool CreateMidSlopeGeometry { get; set; } = false;
        public bool CreateEndSlopeGeometry { get; set; } = false;
        public bool CreateEnd { get; set; } = false;
        public bool IsLocatedByMidPoint { get; set; } = false;
    }
}
