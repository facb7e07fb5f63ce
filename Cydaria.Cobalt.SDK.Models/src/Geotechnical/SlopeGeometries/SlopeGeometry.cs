using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries

{
    /// <summary>
    /// Geotechnical Slope Geometry
    /// </summary>
    public class SlopeGeometry
    {
        /// <summary>
        /// Unique Identifier for Slope Geometry
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Unique Visible Identifier for Slope Geometry
        /// </summary>
        public int VisibleId { get; set; }

        /// <summary>
        /// Unique Identifier for Geotechnical Asset
        /// </summary>
        public Guid? GeotechnicalAsset { get; set; }

        /// <summary>
        /// Unique Identifier for Slope Geometry Type
        /// </summary>
        public Guid? Type { get; set; }

        /// <summary>
        /// Unique Identifier for Slope Geometry Status
        /// </summary>
        public Guid? Status { get; set; }

        /// <summary>
        /// Chainage
        /// </summary>
        public decimal? Chainage { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Unique Identifier for Location
        /// </summary>
        public Guid? Location { get; set; }

        /// <summary>
        /// Unique Identifier for Review Required
        /// </summary>
        public Guid? ReviewRequired { get; set; }

        /// <summary>
        /// Angle
        /// </summary>
        public decimal? Angle { get; set; }

        /// <summary>
        /// Length
        /// </summary>
        public decimal? Length { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public decimal? Height { get; set; }

        /// <summary>
        /// Morphology Factor
        /// </summary>
        public decimal? MorphologyFactor { get; set; }

        /// <summary>
        /// Bearing
        /// </summary>
        public int? Bearing { get; set; }

        /// <summary>
        /// Legacy Observation Id
        /// </summary>
        public int? LegacyObservationId { get; set; }

        /// <summary>
        /// Legacy Observation Number
        /// </summary>
        public int? LegacyObservationNumber { get; set; }

        /// <summary>
        /// Legacy Observation Reference
        /// </summary>
        public string LegacyObservationReference { get; set; }

        /// <summary>
        /// Has Been Approved
        /// </summary>
        public bool HasBeenApproved { get; set; }

        /// <summary>
        /// Archived Date
        /// </summary>
        public DateTime? ArchivedDate { get; set; }
    }
}
