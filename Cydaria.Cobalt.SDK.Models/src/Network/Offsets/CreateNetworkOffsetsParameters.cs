using Cydaria.Cobalt.SDK.Models.Network.Points;

namespace Cydaria.Cobalt.SDK.Models.Network.Offsets
{
    /// <summary>
    /// Params used when calling CreateNetworkOffsets against the API
    /// </summary>
    public class CreateNetworkOffsetsParameters
    {
        /// <summary>
        /// Point clicked by the user
        /// </summary>
        public SimplePoint PickedStartPoint { get; set; }
         
        /// <summary>
        /// Point clicked by the user
        /// </summary>
        public SimplePoint PickedEndPoint { get; set; }

        /// <summary>
        /// Estimated start point snap location
        /// </summary>
        public SimplePoint SnappedStartPoint { get; set; }

        /// <summary>
        /// Estimated end point snap location
        /// </summary>
        public SimplePoint SnappedEndPoint { get; set; }

        /// <summary>
        /// Radius for the buffer around the points which will be used to limit the
        /// offset search ranger.
        /// </summary>
        public double? BufferDistance { get; set; }
    }
}
