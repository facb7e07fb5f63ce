namespace Cydaria.Cobalt.Utilities.Http.Forwarding
{
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface for forwarding service, responsible for forwarding requests to external
    /// services with a uri and http request.
    /// </summary>
    public interface IForwardingService
    {
        /// <summary>
        /// Asynchronously performs a request to the uri depending on the http request received
        /// and returns the received response as a <see cref="IActionResult"/>
        /// </summary>
        /// <param name="uri">The external service to call.</param>
        /// <param name="httpRequest">The request received so far</param>
        /// <returns>A <see cref="Task"/> containing the <see cref="IActionResult"/> response received by the external service.</returns>
        Task<IActionResult> ForwardRequestAsync(string uri, HttpRequest httpRequest);
    }
}
