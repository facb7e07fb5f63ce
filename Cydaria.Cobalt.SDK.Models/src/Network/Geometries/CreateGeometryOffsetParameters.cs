using Cydaria.Cobalt.SDK.Models.Network.Offsets;

namespace Cydaria.Cobalt.SDK.Models.Network.Geometries
{
    /// <summary>
    /// This class holds the parameters used when calling CreateGeometryOffset against the API
    /// </summary>
    public class CreateGeometryOffsetParameters : CreateNetworkOffsetsParameters
    {
        /// <summary>
        /// Geometry to snap to
        /// </summary>
        public Offset Geometry { get; set; }
    }
}
