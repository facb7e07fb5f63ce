/*
 * Activity subtype that adds inspection type, method and weather Guids, plus equipment, accuracy,
 * inspector initials and a string legacy id.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Activities
{
    public class Inspection : Activity
    {
        #region Fields
        public string? LegacyInspectionId { get; set; }

        public Guid? InspectionType { get; set; }

        public Guid? Method { get; set; }

        public string? Equipment { get; set; }

        public decimal? Accuracy { get; set; }

        public Guid? Weather { get; set; }

        public string? InspectorsInitials { get; set; }
        #endregion
    }
}
