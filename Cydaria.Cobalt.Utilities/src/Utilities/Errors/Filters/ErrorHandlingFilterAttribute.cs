/*
 * Exception filter that turns any unhandled exception into an ExceptionInfo body and returns it
 * with that info's status code, adding the raw exception in development.
 */
using Cydaria.Cobalt.Utilties.Errors.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Cydaria.Cobalt.Utilities.Errors.Filters
{
    public class ErrorHandlingFilterAttribute : ExceptionFilterAttribute
    {
        public bool IsDevelopment { get; private set; }

        public ErrorHandlingFilterAttribute(bool isDevelopment = false)
        {
            this.IsDevelopment = isDevelopment;
        }

        public override void OnException(ExceptionContext context)
        {
            var exceptionInfo = context.Exception.AsExceptionInfo();

            if (this.IsDevelopment)
            {
                // Replaces whatever detail AsExceptionInfo copied with the thrown exception
                // itself, so that exception is serialized into the response.
                exceptionInfo.Exception = context.Exception;
            }

            context.Result = new ObjectResult(exceptionInfo) { StatusCode = exceptionInfo.StatusCode };
        }
    }
}
