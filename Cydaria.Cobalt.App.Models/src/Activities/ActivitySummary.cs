/*
 * Flat display row for one activity; each field is nullable or a reference, so any of them may be
 * absent.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Activities
{
    public class ActivitySummary
    {
        public int? ID { get; set; }
        public string Type { get; set; }
        public string User { get; set; }
        public string Description { get; set; }
        public DateTime? Date { get; set; }
    }
}
