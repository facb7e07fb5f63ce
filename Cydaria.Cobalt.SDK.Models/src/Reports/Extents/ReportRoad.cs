/*
 * Links a road name to a report through the report's Guid.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Reports.Extents
{
    public class ReportRoad
    {
        public Guid Report { get; set; }
        public string Name { get; set; }
    }
}
