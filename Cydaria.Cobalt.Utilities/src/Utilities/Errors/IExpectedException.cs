/*
 * Contract for exceptions that carry status, message, context and log id into an error response.
 */
using System;

namespace Cydaria.Cobalt.Utilities.Errors
{
    public interface IExpectedException
    {
        int StatusCode { get; }

        string Message { get; }

        object Context { get; }

        Exception Exception { get; set; }

        Guid? LogId { get; set; }
    }
}
