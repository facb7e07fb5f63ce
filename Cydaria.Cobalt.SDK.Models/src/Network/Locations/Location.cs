using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Network.Locations

{
    /// <summary>
    /// Geotechnical Location
    /// </summary>
    public class Location
    {
        /// <summary>
        /// Unique Identifier for Location
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Location description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// GPS Easting
        /// </summary>
        public decimal? GpsEasting { get; set; }

        /// <summary>
        /// GPS Northing
        /// </summary>
        public decimal? GpsNorthing { get; set; }

        /// <summary>
        /// Snap Easting OS
        /// </summary>
        public decimal? SnapEastingOS { get; set; }

        /// <summary>
        /// Snap Northing OS
        /// </summary>
        public decimal? SnapNorthingOS { get; set; }

        /// <summary>
        /// Snap Easting IAMS
        /// </summary>
        public decimal? SnapEastingIAMS { get; set; }

        /// <summary>
        /// Snap Northing IAMS
        /// </summary>
        public decimal? SnapNorthingIAMS { get; set; }

        /// <summary>
        /// Manual override OS
        /// </summary>
        public bool ManualOverrideOS { get; set; }

        /// <summary>
        /// Manual override IAMS
        /// </summary>
        public bool ManualOverrideIAMS { get; set; }

        /// <summary>
        /// Road link OS
        /// </summary>
        public string NetworkSegmentOS { get; set; }

        /// <summary>
        /// Road link IAMS
        /// </summary>
        public string NetworkSegmentIAMS { get; set; }

        /// <summary>
        /// Non GPS Reference
        /// </summary>
        public string ReferenceNonGps { get; set; }

        /// <summary>
        /// Non GPS Reference direction
        /// </summary>
        public Guid? ReferenceDirection { get; set; }

        /// <summary>
        /// Non GPS Reference distance
        /// </summary>
        public decimal? ReferenceDistance { get; set; }

        /// <summary>
        /// Road Chainage
        /// </summary>
        public decimal? RoadChainage { get; set; }

        /// <summary>
        /// Chainage on road link
        /// </summary>
        public decimal? Chainage { get; set; }

        /// <summary>
        /// Carriage Type
        /// </summary>
        public string CarriagewayType { get; set; }
    }
}
