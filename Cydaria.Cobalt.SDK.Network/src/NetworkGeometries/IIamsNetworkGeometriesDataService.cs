/*
 * Contract for querying Iams network geometries, with optional parameters and one result object
 * rather than a paged list.
 */
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries;

namespace Cydaria.Cobalt.SDK.Network.NetworkGeometries
{
    public interface IIamsNetworkGeometriesDataService
    {
        Task<GetIamsNetworkGeometriesResult> GetIamsNetworkGeometriesAsync(GetIamsNetworkGeometriesParameters parameters = null);
    }
}
