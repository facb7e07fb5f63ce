/*
 * Declares two async operations that each take a picked SimplePoint and return a list of snapped
 * points, one of SnappedPointOs and one of SnappedPointIams.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.SDK.Models.Network.Points;

namespace Cydaria.Cobalt.App.Services.Snaps
{
    public interface ISnapsService
    {
        Task<List<SnappedPointOs>> CreateSnapsOsAsync(SimplePoint pickedLocation);
        Task<List<SnappedPointIams>> CreateSnapsIamsAsync(SimplePoint pickedLocation);
    }
}
