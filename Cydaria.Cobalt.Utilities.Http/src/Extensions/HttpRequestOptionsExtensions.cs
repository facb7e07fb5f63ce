namespace Cydaria.Cobalt.Utilities.Http.Extensions
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Extensions.Primitives;
    using Cydaria.Cobalt.Utilities.Http.Models;

    /// <summary>
    /// Extension methods for <see cref="IHttpRequestOptions"/>
    /// </summary>
    public static class HttpRequestOptionsExtensions
    {
        /// <summary>
        /// Add header as key / value pair.
        /// </summary>
        /// <param name="options">The request options.</param>
        /// <param name="key">The key.</param>
        /// <param name="values">The headers value/s.</param>
        /// <returns>The same options that the method was called upon.</returns>
        public static IHttpRequestOptions AddHeader(this IHttpRequestOptions options, string key, StringValues values)
        {
            ((IDictionary<string, StringValues>)options.Headers).Add(key, values);
            // Add throws on a duplicate key, which makes this differ from SetHeader, which
            // overwrites.
            return options;
        }

        /// <summary>
        /// Assign / override a header.
        /// </summary>
        /// <param name="options">The request options.</param>
        /// <param name="key">The key.</param>
        /// <param name="values">The header value/s.</param>
        /// <returns>The same options that the method was called upon.</returns>
        public static IHttpRequestOptions SetHeader(this IHttpRequestOptions options, string key, StringValues values)
        {
            // The indexer replaces any existing values for the key instead of throwing.
            options.Headers[key] = values;
            return options;
        }

        /// <summary>
        /// Add a parameter as a key / value pair.
        /// </summary>
        /// <param name="options">The request options.</param>
        /// <param name="key">The key.</param>
        /// <param name="values">The parameters value/s.</param>
        /// <returns>The same options that the method was called upon.</returns>
        public static IHttpRequestOptions AddParameter(this IHttpRequestOptions options, string key, StringValues values)
        {
            // Add follows the dictionary's rules, so adding an existing key throws rather than
            // merging values.
            options.Parameters.Add(key, values);
            return options;
        }

        /// <summary>
        /// Add a parameter as a key / value pair.
        /// </summary>
        /// <param name="options">The request options.</param>
        /// <param name="key">The key.</param>
        /// <param name="values">The parameters value/s.</param>
        /// <returns>The same options that the method was called upon.</returns>
        public static IHttpRequestOptions AddParameter(this IHttpRequestOptions options, string key, params int[] values)
        {
            // Numbers use ToString() with the current culture. For the numeric overloads that use
            // this pattern, the output may carry culture-specific characters. Several values
            // become one multi-valued parameter.
            StringValues aggregation = values.Select(value => value.ToString()).ToArray();
            return AddParameter(options, key, aggregation);
        }

        /// <summary>
        /// Add a parameter as a key / value pair.
        /// </summary>
        /// <param name="options">The request options.</param>
        /// <param name="key">The key.</param>
        /// <param name="values">The parameters value/s.</param>
        /// <returns>The same options that the method was called upon.</returns>
        public static IHttpRequestOptions AddParameter(this IHttpRequestOptions options, string key, params long[] values)
        {
            StringValues aggregation = values.Select(value => value.ToString()).ToArray();
            return AddParameter(options, key, aggregation);
        }

        /// <summary>
        /// Add a parameter as a key / value pair.
        /// </summary>
        /// <param name="options">The request options.</param>
        /// <param name="key">The key.</param>
        /// <param name="values">The parameters value/s.</param>
        /// <returns>The same options that the method was called upon.</returns>
        public static IHttpRequestOptions AddParameter(this IHttpRequestOptions options, string key, params double[] values)
        {
            // Even under a culture such as de-DE, 1.5 formats as "1.5", so the receiving service
            // parses it the same way.
            StringValues aggregation = values.Select(value => value.ToString(CultureInfo.InvariantCulture)).ToArray();
            return AddParameter(options, key, aggregation);
        }

        /// <summary>
        /// Add a parameter as a key / value pair.
        /// </summary>
        /// <param name="options">The request options.</param>
        /// <param name="key">The key.</param>
        /// <param name="values">The parameters value/s.</param>
        /// <returns>The same options that the method was called upon.</returns>
        public static IHttpRequestOptions AddParameter(this IHttpRequestOptions options, string key, params decimal[] values)
        {
            StringValues aggregation = values.Select(value => value.ToString(CultureInfo.InvariantCulture)).ToArray();
            return AddParameter(options, key, aggregation);
        }

        /// <summary>
        /// Add a parameter as a key / value pair.
        /// </summary>
        /// <param name="options">The request options.</param>
        /// <param name="key">The key.</param>
        /// <param name="values">The parameters value/s.</param>
        /// <returns>The same options that the method was called upon.</returns>
        public static IHttpRequestOptions AddParameter(this IHttpRequestOptions options, string key, params System.Guid[] values)
        {
            StringValues aggregation = values.Select(value => value.ToString()).ToArray();
            return AddParameter(options, key, aggregation);
        }

        /// <summary>
        /// Add a parameter as a key / value pair.
        /// </summary>
        /// <param name="options">The request options.</param>
        /// <param name="key">The key.</param>
        /// <param name="values">The parameters value/s.</param>
        /// <returns>The same options that the method was called upon.</returns>
        public static IHttpRequestOptions AddParameter(this IHttpRequestOptions options, string key, params System.DateTime[] values)
        {
            // "O" is the round-trip format, for example 2000-01-02T03:04:05.0000000Z, so Kind and
            // precision survive the trip.
            StringValues aggregation = values.Select(value => value.ToString("O")).ToArray();
            return AddParameter(options, key, aggregation);
        }
    }
}
