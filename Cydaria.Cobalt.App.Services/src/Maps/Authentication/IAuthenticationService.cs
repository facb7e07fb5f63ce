/*
 * Declares an asynchronous call that yields a token string for map access.
 */
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Maps.Authentication
{
    public interface IAuthenticationService
    {
        Task<string> GetTokenAsync();
    }
}
