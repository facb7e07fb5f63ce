/*
 * Contract for reading network areas: a single area by Guid, or a paged query whose parameters may
 * be omitted.
 */
using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Network.Areas
{
    public interface IAreasDataService
    {
        Task<Area> GetAreaAsync(Guid locationId);

        Task<PagedResult<Area>> GetAreasAsync(GetAreasParameters parameters = null);
    }
}
