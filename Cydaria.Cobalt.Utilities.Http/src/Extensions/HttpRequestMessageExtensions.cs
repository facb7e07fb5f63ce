namespace Cydaria.Cobalt.Utilities.Http.Extensions
{
    using Cydaria.Cobalt.Utilities.Http.Models;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using Microsoft.AspNetCore.Http;
    using Newtonsoft.Json;

    /// <summary>
    /// Extension methods for <see cref="HttpRequestMessage"/>.
    /// </summary>
    public static class HttpRequestMessageExtensions
    {
        /// <summary>
        /// Update the uri of the request and optionally append a query string.
        /// </summary>
        /// <param name="request">The request being sent.</param>
        /// <param name="uri">The uri to send the request.</param>
        /// <param name="query">An optional query string.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage UseUri(this HttpRequestMessage request, Uri uri, string query = null) =>
            UseUri(request, uri.OriginalString, query);

        /// <summary>
        /// Update the uri of the request and optionally append a query string.
        /// </summary>
        /// <param name="request">The request being sent.</param>
        /// <param name="uri">The uri to send the request.</param>
        /// <param name="query">An optional query string.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage UseUri(this HttpRequestMessage request, string uri, string query = null)
        {
            // UriBuilder keeps any query already present in uri, so a query here is merged with it
            // rather than replacing it.
            var uriBuilder = new UriBuilder(uri);
            // UriBuilder.Query includes the leading '?', so a length of 1 or less means there is
            // no real query to keep.
            if (uriBuilder.Query != null && uriBuilder.Query.Length > 1)
            {
                // The '?' is stripped before reassigning because on .NET Framework the Query
                // setter adds its own '?' and would double it. If query is null, the result ends
                // in a trailing '&', for example "a=1&".
                uriBuilder.Query = uriBuilder.Query.Substring(1) + "&" + query;
            }
            else
            {
                // A null or empty query leaves the address with no query string.
                uriBuilder.Query = query;
            }

            // The request URI is replaced, so any query merged here is carried into later calls
            // such as AddQueryString.
            request.RequestUri = uriBuilder.Uri;
            return request;
        }

        /// <summary>
        /// Update the http method that will be used when performing the http request.
        /// </summary>
        /// <param name="request">The request being sent.</param>
        /// <param name="method">The http method.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage UseHttpMethod(this HttpRequestMessage request, string method)
        {
            // The method string is used as given, so custom verbs pass through unchanged.
            request.Method = new HttpMethod(method);
            return request;
        }

        /// <summary>
        /// Add a collection of headers to the request message.
        /// </summary>
        /// <param name="request">The request being sent.</param>
        /// <param name="headers">The headers that will appended to the request being sent.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage AddHeaders(this HttpRequestMessage request, IHeaderDictionary headers)
        {
            // A null header collection is rejected here rather than being treated as empty.
            if (headers == null)
            {
                throw new InvalidOperationException("Headers parameter was null, cannot add null headers.");
            }

            foreach (var header in headers)
            {
                // Headers are added without validation, so values the typed header collection
                // would reject are still sent. If a name belongs to content headers, TryAdd
                // returns false and that header is silently dropped.
                request.Headers.TryAddWithoutValidation(header.Key, (IEnumerable<string>)header.Value);
            }

            return request;
        }

        /// <summary>
        /// Adds a URL-encoded query string to the request.
        /// </summary>
        /// <param name="request">The request being sent.</param>
        /// <param name="queryString">The URL-encoded query string.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage AddQueryString(this HttpRequestMessage request, string queryString) =>
            UseUri(request, request.RequestUri, queryString);

        /// <summary>
        /// Add a collection of query parameters to the request.
        /// </summary>
        /// <param name="request">The request being sent.</param>
        /// <param name="queryParameters">The parameters that will be converted into a query string and appended to the request being sent.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage AddQueryParameters(this HttpRequestMessage request, IParameterDictionary queryParameters)
        {
            // A null dictionary throws, but an empty one produces an empty query string, and
            // UseUri then keeps only the existing query.
            if(queryParameters == null)
            {
                throw new InvalidOperationException("No parameters were given.");
            }

            // The encoding rules of ToQueryString decide how keys and values appear on the wire.
            var queryString = queryParameters.ToQueryString();
            // The new parameters are appended after any query the request URI already has, so
            // repeating a key sends it twice.
            return AddQueryString(request, queryString);
        }

        /// <summary>
        /// Add a stream of content to the request.
        /// </summary>
        /// <param name="request">The request being sent.</param>
        /// <param name="content">The content that will be appended to the request being sent.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage AddContent(this HttpRequestMessage request, Stream content)
        {
            // The stream is sent as the request body from its current position.
            request.Content = new StreamContent(content);
            return request;
        }

        /// <summary>
        /// Add an object as the content to the request
        /// </summary>
        /// <remarks>
        /// This method determines whether the object will be serialised into JSON or
        /// a Multiippart content type.
        /// </remarks>
        /// <param name="request">The request being sent.</param>
        /// <param name="content">The content that will be added to the request being sent.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage AddContent(this HttpRequestMessage request, object content)
        {
            // Case order matters: a single ApiFileStream must be matched before the collection
            // case, and anything else, including null, falls through to JSON.
            return content switch
            {
                ApiFileStream apiFileStream => AddContent(request, new ApiFileStream[] { apiFileStream }),
                IEnumerable<ApiFileStream> apiFileStreams => AddMultipartContent(request, apiFileStreams),
                _ => AddJsonContent(request, content)
            };
        }

        /// <summary>
        /// Add an array of multipart content to the request.
        /// </summary>
        /// <param name="request">The request being sent.</param>
        /// <param name="files">The array of multipart content that will be appended to the request being sent.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        private static HttpRequestMessage AddMultipartContent(this HttpRequestMessage request, IEnumerable<ApiFileStream> files)
        {
            var content = new MultipartFormDataContent();

            // Count() and ElementAt() may enumerate files again on each pass, so a lazy sequence
            // should be materialised before it is passed in.
            for (int i = 0; i < files.Count(); i++)
            {
                var file = files.ElementAt(i);
                // Each file becomes its own part, with its content type set from
                // ApiFileStream.ContentType.
                var stream = new StreamContent(file)
                {
                    Headers =
                    {
                        ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(file.ContentType)
                    }
                };

                // Part names follow upload order, so two files become File_0 and File_1. A
                // receiving service that binds by name depends on this order.
                content.Add(stream, $"File_{i}", file.FileName);
            }

            request.Content = content;
            return request;
        }

        /// <summary>
        /// Add a content object as JSON to the request.
        /// </summary>
        /// <param name="request">The request being sent.</param>
        /// <param name="content">The content that will be seralised into JSON and appended to the request being sent.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        private static HttpRequestMessage AddJsonContent(this HttpRequestMessage request, object content)
        {
            // Default Json.NET settings are used, so property names keep their C# casing, and a
            // null content serialises to the literal "null".
            var serialisedContent = JsonConvert.SerializeObject(content);
            request.Content = new StringContent(serialisedContent, Encoding.UTF8, "application/json");
            return request;
        }

        /// <summary>
        /// Update the content type of the data being sent in the request.
        /// </summary>
        /// <param name="request">The request that will be sent.</param>
        /// <param name="contentType">The content type of data being sent.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage UseContentType(this HttpRequestMessage request, string contentType)
        {
            // Content must already be set, otherwise this throws a NullReferenceException. Parse
            // throws on a malformed media type.
            request.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(contentType);
            return request;
        }

        /// <summary>
        /// Update the content length of the data being sent in the request.
        /// </summary>
        /// <param name="request">The request that will be sent.</param>
        /// <param name="contentLength">The length of the data.</param>
        /// <returns>The same request message that the method was called upon.</returns>
        public static HttpRequestMessage UseContentLength(this HttpRequestMessage request, long? contentLength)
        {
            // Content must already be set. Passing null clears the explicit length so it can be
            // computed again.
            request.Content.Headers.ContentLength = contentLength;
            return request;
        }
    }
}
