using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets

{
    /// <summary>
    /// Geotechnical Condition Set
    /// </summary>
    public class ConditionSet
    {
        /// <summary>
        /// Unique Identifier for Condition Set
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Unique Identifier for Geotechnical Asset
        /// </summary>
        public Guid? GeotechnicalAsset { get; set; }

        /// <summary>
        /// Unique Visible Identifier for Condition Item
        /// </summary>
        public int VisibleId { get; set; }

        /// <summary>
        /// Unique Identifier for Condition set Status
        /// </summary>
        public Guid? Status { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Start Location
        /// </summary>
        public Guid? StartLocation { get; set; }

        /// <summary>
        /// Start Chainage
        /// </summary>
        public decimal? StartChainage { get; set; }

        /// <summary>
        /// Start Easting
        /// </summary>
        public decimal? StartEasting { get; set; }

        /// <summary>
        /// Start Northing
        /// </summary>
        public decimal? StartNorthing { get; set; }

        /// <summary>
        /// End Location
        /// </summary>
        public Guid? EndLocation { get; set; }

        /// <summary>
        /// End Chainage
        /// </summary>
        public decimal? EndChainage { get; set; }

        /// <summary>
        /// End Easting
        /// </summary>
        public decimal? EndEasting { get; set; }

        /// <summary>
        /// End Northing
        /// </summary>
        public decimal? EndNorthing { get; set; }

        /// <summary>
        /// Geometry
        /// </summary>
        public string Geometry { get; set; }

        /// <summary>
        /// Offset
        /// </summary>
        public string Offset { get; set; }

        /// <summary>
        /// Unique Identifier for Review Required
        /// </summary>
        public Guid? ReviewRequired { get; set; }

        /// <summary>
        /// Unique Identifier for Causal Hazard Primary
        /// </summary>
        public Guid? CausalHazardPrimary { get; set; }

        /// <summary>
        /// Unique Identifier for Causal Hazard Secondary
        /// </summary>
        public Guid? CausalHazardSecondary { get; set; }

        /// <summary>
        /// Unique Identifier for Causal Hazard Tertiary
        /// </summary>
        public Guid? CausalHazardTertiary { get; set; }

        /// <summary>
        /// Unique Identifier for Defect Trigger Primary
        /// </summary>
        public Guid? DefectTriggerPrimary { get; set; }

        /// <summary>
        /// Unique Identifier for Defect Trigger Secondary
        /// </summary>
        public Guid? DefectTriggerSecondary { get; set; }

        /// <summary>
        /// Unique Identifier for Defect Trigger Tertiary
        /// </summary>
        public Guid? DefectTriggerTertiary { get; set; }

        /// <summary>
        /// Unique Identifier for Initial Class
        /// </summary>
        public Guid? InitialClass { get; set; }

        /// <summary>
        /// Unique Identifier for Initial Location Index
        /// </summary>
        public Guid? InitialLocationIndex { get; set; }

        /// <summary>
        /// Initial Feature Grade
        /// </summary>
        public int? InitialFeatureGrade { get; set; }

        /// <summary>
        /// Unique Identifier for Subsequent Class
        /// </summary>
        public Guid? SubsequentClass { get; set; }

        /// <summary>
        /// Unique Identifier for Subsequent Location Index
        /// </summary>
        public Guid? SubsequentLocationIndex { get; set; }

        /// <summary>
        /// Subsequent Feature Grade
        /// </summary>
        public int? SubsequentFeatureGrade { get; set; }

        /// <summary>
        /// CS641 Feature Grade
        /// </summary>
        public int? CS641FeatureGrade { get; set; }

        /// <summary>
        /// Forecast Feature Grade
        /// </summary>
        public int? ForecastFeatureGrade { get; set; }

        /// <summary>
        /// RIS2 Feature Grade
        /// </summary>
        public Guid? RIS2FeatureGrade { get; set; }

        /// <summary>
        /// Legacy Class now
        /// </summary>
        public string LegacyClassNow { get; set; }

        /// <summary>
        /// Legacy Class five
        /// </summary>
        public string LegacyClassFive { get; set; }

        /// <summary>
        /// Legacy Observation Id
        /// </summary>
        public int? LegacyObservationId { get; set; }

        /// <summary>
        /// Legacy Observation Number
        /// </summary>
        public int? LegacyObservationNumber { get; set; }

        /// <summary>
        /// ILegacy Observation Reference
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
