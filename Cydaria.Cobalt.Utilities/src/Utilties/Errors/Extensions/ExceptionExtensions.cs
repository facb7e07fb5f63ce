/*
 * Converts between exceptions, the ExceptionInfo response body and ExpectedException. Only
 * exceptions that implement IExpectedException keep their message and details; any other exception
 * becomes a default ExceptionInfo, so its own message is not copied into the response.
 */
using System;
using Cydaria.Cobalt.Utilities.Errors;

namespace Cydaria.Cobalt.Utilties.Errors.Extensions
{
    public static class ExceptionExtensions
    {
        public static ExceptionInfo AsExceptionInfo(this IExpectedException exception)
        {
            // Each conversion throws InvalidOperationException on null input.
            if (exception == null)
            {
                throw new InvalidOperationException("The exception argument provided is null. Cannot convert to exception info.");
            }

            return new ExceptionInfo()
            {
                Message = exception.Message,
                StatusCode = exception.StatusCode,
                Context = exception.Context,
                LogId = exception.LogId,
                Exception = exception.Exception
            };
        }

        public static ExceptionInfo AsExceptionInfo(this Exception exception)
        {
            if (exception == null)
            {
                throw new InvalidOperationException("The exception argument provided is null. Cannot convert to exception info.");
            }

            if (exception is IExpectedException expectedException)
            {
                return expectedException.AsExceptionInfo();
            }

            // For example, a NullReferenceException yields the generic server-error message and
            // status 500.
            return new ExceptionInfo();
        }

        public static ExpectedException AsExpectedException(this ExceptionInfo info)
        {
            if (info == null)
            {
                throw new InvalidOperationException("The info argument provided is null. Cannot convert to exception.");
            }

            // Status, context and log id are set after construction, which overrides the
            // constructor's default 500; an Exception value that is not an Exception object
            // becomes null.
            return new ExpectedException(info.Message)
            {
                StatusCode = info.StatusCode,
                Context = info.Context,
                LogId = info.LogId,
                Exception = info.Exception as Exception
            };
        }
    }
}
