using System;
using System.ComponentModel.DataAnnotations;


namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems

{
    /// <summary>
    /// Geotechnical Geology Material
    /// </summary>
    public class GeologyMaterial : InventoryItem
    {
        /// <summary>
        /// Unique Identifier for Information Technique
        /// </summary>
        public Guid? InformationSource { get; set; }

        /// <summary>
        /// Unique Identifier for Insitu Geology
        /// </summary>
        public Guid? InsituGeology { get; set; }

        /// <summary>
        /// Embankment Geology
        /// </summary>
        public Guid? EmbankmentGeology { get; set; }

        /// <summary>
        /// Unique Identifier for Fill Class
        /// </summary>
        public Guid? ShwFillClass { get; set; }
    }
}
