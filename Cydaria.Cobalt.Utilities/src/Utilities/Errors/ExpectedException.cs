/*
 * Exception that carries an HTTP status code (default 500) and optional context for error
 * responses; the inner Exception and LogId can only be set after construction.
 */
using System;

namespace Cydaria.Cobalt.Utilities.Errors
{
    public class ExpectedException : Exception, IExpectedException
    {
        public int StatusCode { get; set; }

        public object Context { get; set; }

        public Exception Exception { get; set; }

        public System.Guid? LogId { get; set; }

        public ExpectedException(string message, int statusCode = 500, object context = null) : base(message)
        {
            this.StatusCode = statusCode;
            this.Context = context;
        }
    }
}
