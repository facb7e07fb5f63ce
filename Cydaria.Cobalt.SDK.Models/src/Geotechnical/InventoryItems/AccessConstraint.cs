using System;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems

{
    /// <summary>
    /// Geotechnical Access Constraint
    /// </summary>
    public class AccessConstraint : InventoryItem
    {
        /// <summary>
        /// Unique Identifier for Reason
        /// </summary>
        public Guid? Reason { get; set; }

        /// <summary>
        /// Additional Reason
        /// </summary>
        public string AdditionalReason { get; set; }
    }
}
