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
        /// Values are joined without URL encoding; a key with several values is repeated, e.g.
        /// a={1,2}, b=3 gives "a=1&amp;a=2&amp;b=3".
        /// </summary>
        public static string ToQueryString(this IDictionary<string, StringValues> parameters)
        {
            if (parameters == null)
            {
                throw new InvalidOperationException("Cannot build query string when parameters are null.");
            }

            StringBuilder builder = new StringBuilder();
            // Separator is empty before the first pair and "&" after.
            string separator = string.Empty;

            foreach (KeyValuePair<string, StringValues> parameter in parameters)
            {
                foreach (string value in parameter.Value)
                {
                    builder.Append(separator + parameter.Key + "=" + value);
                    separator = "&";
                }
            }

            return builder.ToString();
        }
    }
}
