/*
 * Reads HTTP content into the type a caller asks for, using the raw string, stream or byte readers
 * before falling back to formatter deserialisation.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.Utilities.Http.Extensions
{
    public static class HttpContentExtensions
    {
        private static readonly Type STRING_TYPE = typeof(string);
        private static readonly Type STREAM_TYPE = typeof(System.IO.Stream);
        private static readonly Type BYTE_ARRAY_TYPE = typeof(byte[]);
        private static readonly Type HTTP_RESPONSE_MESSAGE_TYPE = typeof(HttpResponseMessage);

        internal static async Task<T> ReadAsAnyAsync<T>(this HttpContent content)
        {
            Type type = typeof(T);
            // Only an exact string type takes this branch.
            if (type == STRING_TYPE)
            {
                return (T)(object)await content.ReadAsStringAsync();
            }
            else if (type.IsAssignableFrom(STREAM_TYPE))
            {
                return (T)(object)await content.ReadAsStreamAsync();
            }
            else if (type.IsAssignableFrom(BYTE_ARRAY_TYPE))
            {
                return (T)(object)await content.ReadAsByteArrayAsync();
            }
            else if (type.IsAssignableFrom(HTTP_RESPONSE_MESSAGE_TYPE))
            {
                // Parses the content itself as an HTTP response message.
                return (T)(object)await content.ReadAsHttpResponseMessageAsync();
            }
            else
            {
                // Any other type is deserialised by the System.Net.Http.Formatting formatters.
                return await content.ReadAsAsync<T>();
            }
        }
    }
}
