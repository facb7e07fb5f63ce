using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.SDK.Models.Network.Offsets
{
    /// <summary>
    /// Values returned from an create offset request.
    /// </summary>
    public class CreateOffsetsResult
    {
        /// <summary>
        /// Offset geometry between the points
        /// </summary>
        public Offset CenterOffset { get; set; }

        /// <summary>
        /// Offset geometry between the 2, buffered by the buffer distance.
        /// </summary>
        public Offset BufferOffset { get; set; }

        /// <summary>
        /// Alternative offset geometry between the points.
        /// This will be null if <see cref="CreateNetworkOffsetsParameters.BufferDistance"/>
        /// was not provided.
        /// </summary>
        public Offset AlternativeCenterOffset { get; set; } = null;

        /// <summary>
        /// Alternative buffered offset geometry, buffered by the buffer distance.
        /// This will be null if <see cref="CreateNetworkOffsetsParameters.BufferDistance"/>
        /// was not provided.
        /// </summary>
        public Offset AlternativeBufferOffset { get; set; } = null;
    }
}
