/*
 * Describes one failed upload with error text, message, stack trace and an optional inner
 * exception.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Files
{
    public class UploadError
    {
        public string Error { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public Exception InnerException { get; set; }

        /// <summary>
        /// This form leaves InnerException null.
        /// </summary>
        public UploadError(string error, string message, string stackTrace) {
            Error = error;
            Message = message;
            StackTrace = stackTrace;
        }

        /// <summary>
        /// Same as the three-argument form, but also keeps the inner exception.
        /// </summary>
        public UploadError(string error, string message, string stackTrace, Exception innerException)
        {
            Error = error;
            Message = message;
            StackTrace = stackTrace;
            InnerException = innerException;
        }
    }
}
