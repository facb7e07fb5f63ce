/*
 * Contract for getting a maps token asynchronously as a string.
 */
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Maps.Authentication
{
    public interface IAuthenticationDataService
    {
        Task<string> GetTokenAsync();
    }
}
