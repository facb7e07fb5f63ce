using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Network.Areas

{
    /// <summary>
    /// Geotechnical Area
    /// </summary>
    public class Area
    {
        /// <summary>
        /// Unique Identifier for Area
        /// </summary>
        [Key]
        public Guid Id { get; set; }

        /// <summary>
        /// Area Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Area Code
        /// </summary>
        public string Code { get; set; }
    }
}
