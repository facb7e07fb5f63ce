/*
 * Update values for a geotechnical certificate: an optional status Guid, comments, and an
 * included-in-records flag that defaults to false.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Reports.Certificates
{
    public class UpdateCertificateParameters
    {
        public Guid? GeotechnicalCertificateStatus { get; set; }
        public string GeotechnicalCertificateComments { get; set; }
        public bool GeotechnicalCertificateIncludedInRecords { get; set; } = false;
    }
}
