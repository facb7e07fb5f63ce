using System;
using System.Collections.Generic;

using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements
{
    /// <summary>
    /// Params for Get for NRMRs endpoint.
    /// </summary>
    public class GetNRMRsParameters : PagedResultParameters<NonRoutineMaintenanceRequirement>
    {
        /// <summary>
        /// Specify NonRoutineMaintenanceRequirements Ids to include.
        /// </summary>
        public IEnumerable<Guid> NonRoutineMaintenanceRequirementsIds { get; set; }

        /// <summary>
        /// Inventory Item Id
        /// </summary>
        public Guid? InventoryItemId { get; set; }

        /// <summary>
        /// Condition Item Id
        /// </summary>
        public Guid? ConditionItemId { get; set; }

        /// <summary>
        /// Condition set
        /// </summary>
        public Guid? ConditionSetId { get; set; }
    }
}
