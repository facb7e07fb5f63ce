using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Users;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Filters
{
    /// <summary>
    /// Geotechnical Inventory Sets filter result
    /// </summary>
    public class InventorySetsFilterResult
    {
        /// <summary>
        /// Available actions for the Inventory Sets
        /// </summary>
        public List<string> Actions { get; set; }

        /// <summary>
        /// Statuses of the Inventory Sets
        /// </summary>
        public List<Picklist> Statuses { get; set; }

        /// <summary>
        /// Users of the Inventory Sets
        /// </summary>
        public List<TrimmedUser> Users { get; set; }
    }
}
