using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements

{
    /// <summary>
    /// Geotechnical NRMR
    /// </summary>
    public class NonRoutineMaintenanceRequirement
    {
        /// <summary>
        /// Unique Identifier for NRMR
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Unique Visible Identifier for NRMR
        /// </summary>
        public int VisibleId { get; set; }

        /// <summary>
        /// Unique Identifier for Inventory Item
        /// </summary>
        public Guid? InventoryItem { get; set; }

        /// <summary>
        /// Unique Identifier for Condition Item
        /// </summary>
        public Guid? ConditionItem { get; set; }

        /// <summary>
        /// Unique Identifier for Condition Set
        /// </summary>
        public Guid? ConditionSet { get; set; }

        /// <summary>
        /// Unique Identifier for NRMR Type
        /// </summary>
        public Guid? Type { get; set; }

        /// <summary>
        /// Details
        /// </summary>
        public string Details { get; set; }

        /// <summary>
        /// Unique Identifier for NRMR Frequency
        /// </summary>
        public Guid? Frequency { get; set; }

        /// <summary>
        /// Unique Identifier for NRMR Frequency Unit
        /// </summary>
        public Guid? FrequencyUnit { get; set; }

        /// <summary>
        /// Is to be Confirmed
        /// </summary>
        public bool? IsToBeConfirmed { get; set; }
    }
}
