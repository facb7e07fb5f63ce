/*
 * Declares one asynchronous call that creates network offsets from a parameter object and returns
 * a result object.
 */
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Offsets
{
    public interface IOffsetsService
    {
        Task<CreateOffsetsResult> CreateNetworkOffsetsAsync(CreateNetworkOffsetsParameters parameters);
    }
}
