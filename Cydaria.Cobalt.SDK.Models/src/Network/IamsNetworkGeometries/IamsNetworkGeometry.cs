using NetTopologySuite.Geometries;
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries
{
    /// <summary>
    /// Geotechnical Iams Network Geometry
    /// </summary>
    public class IamsNetworkGeometry
    {
        /// <summary>
        /// Network segment IAMS
        /// </summary>
        [Key]
        public string NetworkSegmentIAMS { get; set; }

        /// <summary>
        /// Area
        /// </summary>
        public string Area { get; set; }

        /// <summary>
        /// Carriageway Length
        /// </summary>
        public string CarriagewayLength { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Road
        /// </summary>
        public string Road { get; set; }

        /// <summary>
        /// Carriageway Direction
        /// </summary>
        public string CarriagewayDirection { get; set; }

        /// <summary>
        /// Number of lanes
        /// </summary>
        public int? NumOfLanes { get; set; }

        /// <summary>
        /// Road Class
        /// </summary>
        public string RoadClass { get; set; }

        /// <summary>
        /// Road Sub Class
        /// </summary>
        public string RoadSubClass { get; set; }

        /// <summary>
        /// Carriageway Type
        /// </summary>
        public string CarriagewayType { get; set; }

        /// <summary>
        /// Single/Dual
        /// </summary>
        public string SingleDual { get; set; }

        /// <summary>
        /// Geometry as WKT string
        /// </summary>
        public string Geometry { get; set; }
    }
}
