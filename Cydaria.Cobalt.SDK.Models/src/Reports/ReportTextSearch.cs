/*
 * A report extended with a first PDF Guid and a first page number.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Reports
{
    public class ReportTextSearch : Report
    {
        public Guid FirstPdf { get; set; }
        public int FirstPage { get; set; }
    }
}
