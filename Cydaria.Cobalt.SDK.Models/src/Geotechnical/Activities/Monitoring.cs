/*
 * Activity subtype with the same extra fields as Inspection except InspectionType. The two share
 * no base beyond Activity, so a shared field must be changed in both.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Activities
{
    public class Monitoring : Activity
    {
        #region Fields
        public string? LegacyInspectionId { get; set; }

        public Guid? Method { get; set; }

        public string? Equipment { get; set; }

        public decimal? Accuracy { get; set; }

        public string? InspectorsInitials { get; set; }

        public Guid? Weather { get; set; }
        #endregion
    }
}
