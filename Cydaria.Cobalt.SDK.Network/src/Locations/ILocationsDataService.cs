using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Microsoft.AspNetCore.JsonPatch;
using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Network.Locations;

namespace Cydaria.Cobalt.SDK.Network.Locations
{
    /// <summary>
    /// Contract for location CRUD and paged queries.
    /// </summary>
    public interface ILocationsDataService
    {
        /// <returns>The Location matching the parameter.</returns>
        Task<Location> GetLocationAsync(Guid locationId, DateTime? asOfDate = null);

        /// <returns>The Locations matching the parameters.</returns>
        Task<PagedResult<Location>> GetLocationsAsync(GetLocationsParameters parameters = null);

        /// <returns>The Location that has been created.</returns>
        Task<Location> CreateLocationAsync(Location location);

        /// <returns>The updated Location matching the parameters.</returns>
        Task<Location> UpdateLocationAsync(JsonPatchDocument<Location> patchDocument, Guid locationId);

        /// <summary>
        /// Deletes the location with the given id and returns no body.
        /// </summary>
        Task DeleteLocationAsync(Guid locationId);
    }
}
