using Cydaria.Cobalt.SDK.Models.Network.Offsets;

namespace Cydaria.Cobalt.SDK.Models.Network.Geometries
{
    /// <summary>
    /// Results of a successful geometry offset request.
    /// The main geometry can be found on the base object under CenterOffset.
    /// </summary>
    public class CreateGeometryOffsetResult : CreateOffsetsResult
    {
        /// <summary>
        /// Estimated start chainage of the created geometry.
        /// </summary>
        /// <remarks>
        /// We currently have no way of calculating the chainage of the start and end point,
        /// as its based on database geometries create through the stored procedures.
        /// The SP will return these values for now.
        /// </remarks>
        public decimal StartChainage;

        /// <summary>
        /// Estimated end chainage of the created geometry.
        /// </summary>
        /// <remarks>
        /// We currently have no way of calculating the chainage of the start and end point,
        /// as its based on database geometries create through the stored procedures.
        /// The SP will return these values for now.
        /// </remarks>
        public decimal EndChainage;
    }
}
