using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Users;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Filters
{
    /// <summary>
    /// Geotechnical Slope Geometries filter result
    /// </summary>
    public class SlopeGeometriesFilterResult
    {
        /// <summary>
        /// Available actions for the Slope Geometries
        /// </summary>
        public List<string> Actions { get; set; }

        /// <summary>
        /// Status of the Slope Geometries
        /// </summary>
        public List<Picklist> Statuses { get; set; }

        /// <summary>
        /// Users of the Slope Geometries
        /// </summary>
        public List<TrimmedUser> Users { get; set; }
    }
}
