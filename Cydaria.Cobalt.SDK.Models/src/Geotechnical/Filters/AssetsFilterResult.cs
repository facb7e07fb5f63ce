using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Users;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Filters
{
    /// <summary>
    /// Geotechnical Assets filter result
    /// </summary>
    public class AssetsFilterResult
    {
        /// <summary>
        /// Available actions for the assets
        /// </summary>
        public List<string> Actions { get; set; }

        /// <summary>
        /// Areas of the assets
        /// </summary>
        public List<Area> Areas { get; set; }

        /// <summary>
        /// Status of the assets
        /// </summary>
        public List<Picklist> Statuses { get; set; }

        /// <summary>
        /// Users of the assets
        /// </summary>
        public List<TrimmedUser> Users { get; set; }
    }
}
