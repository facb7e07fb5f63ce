/*
 * Wraps the SDK ConditionSet with an IsLocal flag. The parameterless constructor marks a set as
 * local, while the copying constructor takes each field from an existing set and marks the copy
 * not local. Fields are assigned directly, apart from the four easting and northing values, which
 * are rounded as they are copied.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using System;
using System.Linq;

namespace Cydaria.Cobalt.App.Models.ConditionSets
{
    /// <summary>
    /// Class to hold a standard ConditionSet and let us be able to tell if it has come from the server or is local
    /// </summary>
    public class ConditionSetExtended : ConditionSet
    {
        /// <summary>
        /// Is this ConditionSet local and not yet uploaded to the server, or was it from the server
        /// </summary>
        public bool IsLocal { get; set; }

        /// <summary>
        /// Generic Constructor
        /// </summary>
        public ConditionSetExtended()
        {
            // Default to local
            this.IsLocal = true;
        }

        /// <summary>
        /// Construtor from existing ConditionSet
        /// </summary>
        /// <param name="conditionSet"></param>
        public ConditionSetExtended(ConditionSet conditionSet)
        {
            // The source must be non-null. Any property added to ConditionSet must also be added
            // to this list, or the copy leaves it at its default value.
            this.Id = conditionSet.Id;
            this.GeotechnicalAsset = conditionSet.GeotechnicalAsset;
            this.VisibleId = conditionSet.VisibleId;
            this.Status = conditionSet.Status;
            this.Description = conditionSet.Description;
            this.StartLocation = conditionSet.StartLocation;
            this.StartChainage = conditionSet.StartChainage;
            // Coordinates are converted to decimal and rounded to 12 places, so
            // 451234.1234567890123 becomes 451234.123456789012. decimal.Round sends midpoints to
            // the even digit, and Convert.ToDecimal throws OverflowException for values outside
            // decimal's range. A null coordinate is skipped and keeps the property's default.
            if (conditionSet.StartEasting != null) { this.StartEasting = decimal.Round(Convert.ToDecimal(conditionSet.StartEasting), 12); }
            if (conditionSet.StartNorthing != null) { this.StartNorthing = decimal.Round(Convert.ToDecimal(conditionSet.StartNorthing), 12); }
            this.EndLocation = conditionSet.EndLocation;
            this.EndChainage = conditionSet.EndChainage;
            if (conditionSet.EndEasting != null) { this.EndEasting = decimal.Round(Convert.ToDecimal(conditionSet.EndEasting), 12); }
            if (conditionSet.EndNorthing != null) { this.EndNorthing = decimal.Round(Convert.ToDecimal(conditionSet.EndNorthing), 12); }
            this.Geometry = conditionSet.Geometry;
            this.Offset = conditionSet.Offset;
            this.ReviewRequired = conditionSet.ReviewRequired;
            this.CausalHazardPrimary = conditionSet.CausalHazardPrimary;
            this.CausalHazardSecondary = conditionSet.CausalHazardSecondary;
            this.CausalHazardTertiary = conditionSet.CausalHazardTertiary;
            this.DefectTriggerPrimary = conditionSet.DefectTriggerPrimary;
            this.DefectTriggerSecondary = conditionSet.DefectTriggerSecondary;
            this.DefectTriggerTertiary = conditionSet.DefectTriggerTertiary;
            this.InitialClass = conditionSet.InitialClass;
            this.InitialLocationIndex = conditionSet.InitialLocationIndex;
            this.InitialFeatureGrade = conditionSet.InitialFeatureGrade;
            this.SubsequentClass = conditionSet.SubsequentClass;
            this.SubsequentLocationIndex = conditionSet.SubsequentLocationIndex;
            this.SubsequentFeatureGrade = conditionSet.SubsequentFeatureGrade;
            this.CS641FeatureGrade = conditionSet.CS641FeatureGrade;
            this.ForecastFeatureGrade = conditionSet.ForecastFeatureGrade;
            this.RIS2FeatureGrade = conditionSet.RIS2FeatureGrade;
            this.LegacyClassNow = conditionSet.LegacyClassNow;
            this.LegacyClassFive = conditionSet.LegacyClassFive;
            this.LegacyObservationId = conditionSet.LegacyObservationId;
            this.LegacyObservationNumber = conditionSet.LegacyObservationNumber;
            this.LegacyObservationReference = conditionSet.LegacyObservationReference;
            this.HasBeenApproved = conditionSet.HasBeenApproved;
            this.ArchivedDate = conditionSet.ArchivedDate;
            // Default to not local
            this.IsLocal = false;
        }
    }
}
