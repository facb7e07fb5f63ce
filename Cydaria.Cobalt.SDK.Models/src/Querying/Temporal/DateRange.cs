/*
 * An optional date span in which either end may be left null.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Querying.Temporal
{
    public class DateRange
    {
        public DateTime? From { get; set; }

        public DateTime? To { get; set; }
    }
}
