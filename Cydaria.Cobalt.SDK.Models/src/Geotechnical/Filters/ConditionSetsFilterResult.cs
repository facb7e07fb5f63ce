using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Users;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Filters
{
    /// <summary>
    /// Geotechnical Condition Sets filter result
    /// </summary>
    public class ConditionSetsFilterResult
    {
        /// <summary>
        /// Available actions for the Condition Sets
        /// </summary>
        public List<string> Actions { get; set; }

        /// <summary>
        /// Statuses of the Condition Sets
        /// </summary>
        public List<Picklist> Statuses { get; set; }

        /// <summary>
        /// Users of the Condition Sets
        /// </summary>
        public List<TrimmedUser> Users { get; set; }
    }
}
