using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Geotechnical.Ping
{
    /// <summary>
    /// Represents a service that is used to test the availability of Cobalt.
    /// </summary>
    public interface IPingDataService
    {
        /// <summary>
        /// Pings the Cobalt API.
        /// </summary>
        /// <returns>A <see cref="Task"/> representing the operation.</returns>
        Task GetPing();
    }
}
