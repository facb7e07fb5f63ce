/*
 * Two flat asset summaries that keep inspection status as text, not as the enum. The full one also
 * has the sync time, length and last partial inspection date.
 */
using System;

namespace Cydaria.Cobalt.App.Models.GeotechnicalAssets
{
    public class GeotechnicalAssetSummary
    {
        public int ID { get; set; }
        public string InspectionStatus { get; set; }
        public DateTime? LastSynced { get; set; } = null;
        public string Area { get; set; }
        public string Road { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public double Length { get; set; }
        public DateTime? LastPartialInspectionDate { get; set; }
        public DateTime? LastCompleteInspectionDate { get; set; }
    }

    /// <summary>
    /// The trimmed copy drops inspection status, sync time, length and the partial inspection date,
    /// and keeps ID, area, road, type, status and last complete inspection.
    /// </summary>
    public class GeotechnicalAssetSummaryTrimmed
    {
        public int ID { get; set; }
        public string Area { get; set; }
        public string Road { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public DateTime? LastCompleteInspectionDate { get; set; }
    }
}
