/*
 * Action filter that rejects a request before the action runs if a parameter with no default value
 * is missing or null, or if model binding left errors. Problems are gathered into ModelState and
 * thrown as one ExpectedException with status 400, whose context lists every error message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Linq;
using System.Reflection;

namespace Cydaria.Cobalt.Utilities.Errors.Filters
{
    public class ValidateModelFilterAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var actionDescriptor = (ControllerActionDescriptor)context.ActionDescriptor;
            var requiredArguments = actionDescriptor.MethodInfo.GetParameters().Where(p => !p.HasDefaultValue).Select(p => p.Name);
            foreach (var requiredArgument in requiredArguments)
            {
                if (!context.ActionArguments.TryGetValue(requiredArgument, out var argument) || argument == null)
                {
                    context.ModelState.AddModelError(requiredArgument, "Parameter " + requiredArgument + " was missing.");
                }
            }
            // This also catches binding and validation errors that were recorded before this
            // filter ran, not only the ones added above.
            if (!context.ModelState.IsValid)
            {
                var errors = context.ModelState.Values.SelectMany(v => v.Errors, (v, e) => e.ErrorMessage);

                throw new ExpectedException("Expected model was missing or invalid.", 400, errors);
            }
        }
    }
}
