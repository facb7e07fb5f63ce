using System;
using System.ComponentModel.DataAnnotations;


namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems

{
    /// <summary>
    /// Geotechnical SGM
    /// </summary>
    public class SGM : InventoryItem
    {
        /// <summary>
        /// Unique Identifier for SGM Type
        /// </summary>
        public Guid? SgmType { get; set; }

        /// <summary>
        /// Unique Identifier for vertical extent
        /// </summary>
        public Guid? VerticalExtent { get; set; }

        /// <summary>
        /// UniclassCode2015 code
        /// </summary>
        public string UniclassCode2015 { get; set; }

        /// <summary>
        /// ADMM Code
        /// </summary>
        public string AdmmCode { get; set; }

        /// <summary>
        /// Temporary Repair
        /// </summary>
        public bool? TemporaryRepair { get; set; } = false;
    }
}
