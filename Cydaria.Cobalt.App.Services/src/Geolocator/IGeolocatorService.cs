/*
 * Contract for device position: a one-off query plus push updates to listeners registered under
 * string identifiers.
 */
using Cydaria.Cobalt.SDK.Models.Network.Points;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Geolocator
{
    public delegate void PositionChangeListener(SimplePoint currentPosition);

    public interface IGeolocatorService
    {
        Task<SimplePoint> GetCurrentPosition();
        /// <summary>
        /// Unsubscribe needs only the identifier used here.
        /// </summary>
        void Subscribe(string identifier, PositionChangeListener listener);
        void Unsubscribe(string identifier);
    }
}
