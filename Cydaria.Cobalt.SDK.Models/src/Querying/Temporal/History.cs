/*
 * Holds temporal query options: an as-of time, a between range and an all flag that is off by
 * default.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Querying.Temporal
{
    public class History
    {
        public DateTime? AsOf { get; set; }
        public DateRange Between { get; set; }
        public bool All { get; set; } = false;
    }
}
