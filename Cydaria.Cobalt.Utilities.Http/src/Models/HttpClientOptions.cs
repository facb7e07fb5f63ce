/*
 * Holds a client timeout expressed in whole minutes.
 */
namespace Cydaria.Cobalt.Utilities.Http.Models
{
    public class HttpClientOptions
    {
        public int TimeoutMinutes { get; set; }
    }
}
