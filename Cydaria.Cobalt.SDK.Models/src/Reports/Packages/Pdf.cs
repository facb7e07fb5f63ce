/*
 * A report's PDF: its Id, the owning report's Guid, a name and an optional file Guid.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Reports.Packages
{
    public class Pdf
    {
        public Guid Id { get; set; }
        public Guid? File { get; set; }
        public string FullName { get; set; }
        public Guid Report { get; set; }
    }
}
