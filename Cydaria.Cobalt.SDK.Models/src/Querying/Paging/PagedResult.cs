/*
 * Holds one page of results with an optional count and total, and converts to and from its
 * object-typed form. Newtonsoft leaves Total out of the JSON when it is null. The conversions copy
 * Count and Total and wrap Results in a lazy Cast, so an element of the wrong type throws
 * InvalidCastException only when the converted results are enumerated.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Cydaria.Cobalt.SDK.Models.Querying.Paging
{

    public class PagedResult<T>
    {
        public IEnumerable<T> Results { get; set; }

        public int? Count { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Total { get; set; }

        public static implicit operator PagedResult<object>(PagedResult<T> result)
        {
            return new PagedResult<object>
            {
                Results = result.Results.Cast<object>(),
                Count = result.Count,
                Total = result.Total
            };
        }

        public static implicit operator PagedResult<T>(PagedResult<object> result)
        {
            return new PagedResult<T>
            {
                Results = result.Results.Cast<T>(),
                Count = result.Count,
                Total = result.Total
            };
        }
    }
}
