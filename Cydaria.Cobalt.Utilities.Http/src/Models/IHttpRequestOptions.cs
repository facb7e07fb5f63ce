namespace Cydaria.Cobalt.Utilities.Http.Models
{
    using Microsoft.AspNetCore.Http;

    /// <summary>
    /// Interface for storing http request options for headers and parameters.
    /// </summary>
    public interface IHttpRequestOptions
    {
        /// <summary>
        /// Gets the header dictionary.
        /// </summary>
        IHeaderDictionary Headers { get; }

        /// <summary>
        /// Gets the parameters dictionary.
        /// </summary>
        IParameterDictionary Parameters { get; }
    }
}
