/*
 * Feature grade row keyed by Class then LocationIndex, both Guids. It holds initial, subsequent
 * and forecast grades as ints, while RIS2FeatureGrade is a Guid, so it cannot be compared
 * numerically with them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.FeatureGrades
{
    public class FeatureGrade
    {
        [Key]
        [Column(Order = 0)]
        public Guid Class { get; set; }

        [Key]
        [Column(Order = 1)]
        public Guid LocationIndex { get; set; }

        public int InitialFeatureGrade { get; set; }

        public int SubsequentFeatureGrade { get; set; }

        public int ForecastFeatureGrade { get; set; }

        public Guid RIS2FeatureGrade { get; set; }
    }
}
