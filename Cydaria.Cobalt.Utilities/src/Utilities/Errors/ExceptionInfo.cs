/*
 * Response body for errors: message and status code default to a generic server-error text and
 * 500, while context, exception detail and log id are left out of the JSON when null.
 */
using Newtonsoft.Json;

namespace Cydaria.Cobalt.Utilities.Errors
{
    public class ExceptionInfo
    {
        public string Message { get; set; } = "An unexpected internal server error has occurred.";

        public int StatusCode { get; set; } = 500;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object Context { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object Exception { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public System.Guid? LogId { get; set; }
    }
}
