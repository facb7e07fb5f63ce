using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Users;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Filters
{
    /// <summary>
    /// Geotechnical NRMRs filter result
    /// </summary>
    public class NRMRsFilterResult
    {
        /// <summary>
        /// Available actions for the NRMRs
        /// </summary>
        public List<string> Actions { get; set; }

        /// <summary>
        /// Types of the NRMRs
        /// </summary>
        public List<Picklist> Types { get; set; }

        /// <summary>
        /// Frequencies of the NRMRs
        /// </summary>
        public List<Picklist> Frequencies { get; set; }

        /// <summary>
        /// Frequency units of the NRMRs
        /// </summary>
        public List<Picklist> FrequencyUnits { get; set; }

        /// <summary>
        /// Users of the NRMRs
        /// </summary>
        public List<TrimmedUser> Users { get; set; }
    }
}
