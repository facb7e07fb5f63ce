using System;
using System.ComponentModel.DataAnnotations;


namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems

{
    /// <summary>
    /// Geotechnical Drainage
    /// </summary>
    public class Drainage : InventoryItem
    {
        /// <summary>
        /// Unique Identifier for Drainage Position
        /// </summary>
        public Guid? Position { get; set; }

        /// <summary>
        /// Unique Identifier for Drainage Type
        /// </summary>
        public Guid? DrainageType { get; set; }

        /// <summary>
        /// UniclassCode2015 Code
        /// </summary>
        public string UniclassCode2015 { get; set; }

        /// <summary>
        /// Admm Code
        /// </summary>
        public string AdmmCode { get; set; }
    }
}
