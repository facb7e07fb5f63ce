namespace Cydaria.Cobalt.Utilities.Http.Extensions
{
    using Cydaria.Cobalt.Utilities.Errors;
    using Cydaria.Cobalt.Utilities.Http.Models;
    using Cydaria.Cobalt.Utilties.Errors.Extensions;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for <see cref="HttpResponseMessage"/>
    /// </summary>
    public static class HttpResponseMessageExtensions
    {
        /// <summary>
        /// Ensures that the response is of a valid exception if the response was unsuccessful
        /// </summary>
        /// <param name="response">The response being checked.</param>
        /// <returns><see cref="Task"/> for async awaiting.</returns>
        internal static async Task ValidateContentAsync(this HttpResponseMessage response)
        {
            // Successful responses return without reading the body, so the caller can still
            // consume it.
            if(!response.IsSuccessStatusCode)
            {
                var contentLength = response.Content.Headers.ContentLength;
                var minimumContentLength = 1;
                // An unknown length (null, as with chunked replies) still attempts to parse. Only
                // a declared length of 0 falls back to the status-code error.
                if (contentLength.HasValue && contentLength < minimumContentLength)
                {
                    // No content for response, cannot find exception type so default to status code
                    throw new ExpectedException(response.StatusCode.ToString(), (int) response.StatusCode, null);
                }
                ExceptionInfo info;
                try
                {
                    // The error body must deserialise as ExceptionInfo. Any other shape, including
                    // HTML error pages, reaches the catch.
                    info = await response.Content.ReadAsAsync<ExceptionInfo>();
                }
                catch
                {
                    // The original parse failure is discarded, and the inner exception names only
                    // the type that was expected.
                    throw new Exception(HttpExceptions.InternalServerError, new Exception(string.Format(HttpExceptions.ServerExceptionTypeError, typeof(ExceptionInfo))));
                }

                throw info.AsExpectedException();
            }
        }

        /// <summary>
        /// Returns the content of the request dynamically.
        /// </summary>
        /// <typeparam name="T">The type that will be deserialised into.</typeparam>
        /// <param name="response">The response being deserialised.</param>
        /// <returns>The deserialised object.</returns>
        internal static async Task<T> GetContentAsync<T>(this HttpResponseMessage response)
        {
            // Validation runs first, so a failed status always throws before any attempt to
            // deserialise into T.
            await ValidateContentAsync(response);
            return await response.Content.ReadAsAnyAsync<T>();
        }
    }
}
