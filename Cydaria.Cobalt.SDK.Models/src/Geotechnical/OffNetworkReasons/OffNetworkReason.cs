using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.OffNetworkReasons

{
    /// <summary>
    /// Geotechnical Picklist
    /// </summary>
    public class OffNetworkReason
    {
        /// <summary>
        /// Unique Identifier for Picklist
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// CanSnap
        /// </summary>
        public bool CanSnap { get; set; }

        /// <summary>
        /// IsAssignable
        /// </summary>
        public bool IsAssignable { get; set; }
    }
}
