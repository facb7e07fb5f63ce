/*
 * Per-request headers and query parameters, both created empty so callers can add entries without
 * a null check.
 */
using Microsoft.AspNetCore.Http;

namespace Cydaria.Cobalt.Utilities.Http.Models
{
    public class HttpRequestOptions : IHttpRequestOptions
    {
        public IHeaderDictionary Headers { get; set; } = new HeaderDictionary();
        public IParameterDictionary Parameters { get; set; } = new ParameterDictionary();
    }
}
