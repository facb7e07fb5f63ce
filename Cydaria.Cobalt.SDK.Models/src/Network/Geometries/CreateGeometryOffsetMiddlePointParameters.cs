using Cydaria.Cobalt.SDK.Models.Network.Points;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;

namespace Cydaria.Cobalt.SDK.Models.Network.Geometries
{
    /// <summary>
    /// This class holds the parameters used when calling CreateGeometryOffsetMiddlePoint against the API
    /// </summary>
    public class CreateGeometryOffsetMiddlePointParameters
    {
        /// <summary>
        /// Geometry to create offset to
        /// </summary>
        public Offset Geometry { get; set; }

        /// <summary>
        /// Mid reference point selected by user
        /// </summary>
        public SimplePoint PickedMidPoint { get; set; }

        /// <summary>
        /// Estimated snap location for new middle point
        /// </summary>
        public SimplePoint SnappedMidPoint { get; set; }

        /// <summary>
        /// Allowed own length from middle point
        /// </summary>
        public double? Length { get; set; }

        /// <summary>
        /// Radius for the buffer around the points which will be used to limit the
        /// offset search ranger.
        /// </summary>
        public double? BufferDistance { get; set; }
    }
}
