using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries
{
    /// <summary>
    /// Params for Get for SlopeGeometries endpoint.
    /// </summary>
    public class GetSlopeGeometriesParameters : PagedResultParameters<SlopeGeometry>
    {
        /// <summary>
        /// Specify SlopeGeometries Ids to include.
        /// </summary>
        public IEnumerable<Guid> SlopeGeometriesIds { get; set; }

        /// <summary>
        /// Geotechnical Asset Id
        /// </summary>
        public Guid? GeotechnicalAssetId { get; set; }

        /// <summary>
        /// Include archived slope geometries
        /// </summary>
        public bool IncludeArchived { get; set; } = false;
    }
}
