using Cydaria.Cobalt.SDK.Models;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;

namespace Cydaria.Cobalt.SDK.Models.Network.Geometries
{
    /// <summary>
    /// Results from a request to create offset to a geometry middle point.
    /// </summary>
    public class CreateGeometryMidPointOffsetResult : CreateOffsetsResult
    {
        /// <summary>
        /// Snapped location at the network for the geometry start point. 
        /// </summary>
        /// <remarks>
        /// Not a Geotechnical Location as this is not resolved through using the geotechnical Location SP
        /// </remarks>
        public Location StartLocation;

        /// <summary>
        /// Geotechnical Location, starting on the network and replacing the geometry middle point.
        /// </summary>
        public Location MidLocation;

        /// <summary>
        /// Snapped location at the network for the geometry end point.
        /// </summary>
        /// <remarks>
        /// Not a Geotechnical Location as this is not resolved through using the geotechnical Location SP
        /// </remarks>
        public Location EndLocation;
    }
}
