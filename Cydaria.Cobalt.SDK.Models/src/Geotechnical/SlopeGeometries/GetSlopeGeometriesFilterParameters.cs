using Cydaria.Cobalt.SDK.Models.Querying.Filtering;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries
{
    /// <summary>
    /// Params for GetSlopeGeometriesFilter for SlopeGeometry endpoint.
    /// </summary>
    public class GetSlopeGeometriesFilterParameters : FilterResultParameters<SlopeGeometry>
    { }
}
