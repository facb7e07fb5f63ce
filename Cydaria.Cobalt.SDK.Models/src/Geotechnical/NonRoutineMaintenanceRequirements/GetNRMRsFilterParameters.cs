using Cydaria.Cobalt.SDK.Models.Querying.Filtering;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements
{
    /// <summary>
    /// Params for GetNRMRsFilter for NonRoutineMaintenanceRequirement endpoint.
    /// </summary>
    public class GetNRMRsFilterParameters : FilterResultParameters<NonRoutineMaintenanceRequirement>
    { }
}
