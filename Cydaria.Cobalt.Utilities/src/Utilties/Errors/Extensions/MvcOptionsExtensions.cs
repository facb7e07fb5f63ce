/*
 * Extension methods that register the model-validation and error-handling filters globally on
 * MvcOptions. Each returns the same options for chaining and throws InvalidOperationException on
 * null.
 */
using System;
using Cydaria.Cobalt.Utilities.Errors.Filters;
using Microsoft.AspNetCore.Mvc;

namespace Cydaria.Cobalt.Utilties.Errors.Extensions
{
    public static class MvcOptionsExtensions
    {
        public static MvcOptions AddGlobalModelValidation(this MvcOptions options)
        {
            if (options == null)
            {
                throw new InvalidOperationException("Parameter options is null");
            }

            // Registering here applies the filter to every controller action, with no per-action
            // attribute needed.
            options.Filters.Add(new ValidateModelFilterAttribute());

            return options;
        }

        public static MvcOptions AddGlobalErrorHandling(this MvcOptions options, bool isDevelopment = false)
        {
            if (options == null)
            {
                throw new InvalidOperationException("Parameter options is null");
            }

            // isDevelopment decides whether error responses include the thrown exception object.
            options.Filters.Add(new ErrorHandlingFilterAttribute(isDevelopment));

            return options;
        }
    }
}
