using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Network.Locations
{
    /// <summary>
    /// Params for Get Locations for Location endpoint.
    /// </summary>
    public class GetLocationsParameters : PagedResultParameters<Location>
    {
        /// <summary>
        /// Specify Locations to include.
        /// </summary>
        public IEnumerable<Guid> LocationsIds { get; set; }
    }
}
