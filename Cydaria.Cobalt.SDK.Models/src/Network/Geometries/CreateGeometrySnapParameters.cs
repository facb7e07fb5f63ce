using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;

namespace Cydaria.Cobalt.SDK.Models.Network.Geometries
{
    /// <summary>
    /// This class holds the parameters used when calling CreateGeometrySnap against the API
    /// </summary>
    public class CreateGeometrySnapParameters
    {
        /// <summary>
        /// Point to snap to the geometry
        /// </summary>
        public SimplePoint PickedPoint { get; set; }

        /// <summary>
        /// Geometry to snap to
        /// </summary>
        public Offset Geometry { get; set; }
    }
}
