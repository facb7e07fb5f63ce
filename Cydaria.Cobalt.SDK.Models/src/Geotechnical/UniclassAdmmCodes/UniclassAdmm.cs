using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.UniclassAdmmCodes

{
    /// <summary>
    /// Geotechnical UniclassAdmm
    /// </summary>

    public class UniclassAdmm
    {
        /// <summary>
        /// Unique Identifier for Drainage Type
        /// </summary>
        [Key]
        public Guid Picklist { get; set; }

        /// <summary>
        /// UniclassCode2015 code
        /// </summary>
        public string UniclassCode2015 { get; set; }

        /// <summary>
        /// Admm code
        /// </summary>
        public string AdmmCode { get; set; }
    }
}
