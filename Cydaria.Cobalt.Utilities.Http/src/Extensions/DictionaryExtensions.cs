/*
 * Builds a URL query string from a dictionary whose keys may each hold several values.
 */
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cydaria.Cobalt.Utilities.Http.Extensions
{
    internal static class DictionaryExtensions
    {
        /// <summary>
        /// Keys and values are URL-encoded; a key with several values is repeated, e.g.
        /// a={1,2}, b="x y" gives "a=1&amp;a=2&amp;b=x%20y".
        /// </summary>
        public static string ToQueryString(this IDictionary<string, StringValues> parameters)
        {
            // A null dictionary throws, but an empty one returns "".
            if (parameters == null)
            {
                throw new InvalidOperationException("Cannot build query string when parameters are null.");
            }

            StringBuilder builder = new StringBuilder();
            // The separator is empty for the first pair so the result has no leading "&"; a key
            // whose value list is empty adds nothing.
            string separator = string.Empty;

            foreach (KeyValuePair<string, StringValues> parameter in parameters)
            {
                foreach (string value in parameter.Value)
                {
                    builder.Append(separator + Uri.EscapeDataString(parameter.Key) + "=" + Uri.EscapeDataString(value));
                    separator = "&";
                }
            }

            return builder.ToString();
        }
    }
}
