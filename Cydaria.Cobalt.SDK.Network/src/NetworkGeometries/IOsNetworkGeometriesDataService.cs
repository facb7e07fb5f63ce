/*
 * Contract for querying Os network geometries; parameters are optional and one result object is
 * returned.
 */
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;

namespace Cydaria.Cobalt.SDK.Network.NetworkGeometries
{
    public interface IOsNetworkGeometriesDataService
    {
        Task<GetOsNetworkGeometriesResult> GetOsNetworkGeometriesAsync(GetOsNetworkGeometriesParameters parameters = null);
    }
}
