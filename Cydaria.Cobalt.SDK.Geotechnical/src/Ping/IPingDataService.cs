using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Cydaria.Cobalt.SDK.Geotechnical.Ping
{
    /// <summary>
    /// Geotechnical data Service for Ping
    /// </summary>
    public interface IPingDataService
    {
        /// <summary>
        /// Ping the API
        /// </summary>
        [PublicAPI]
        Task GetPing();    
    }
}
