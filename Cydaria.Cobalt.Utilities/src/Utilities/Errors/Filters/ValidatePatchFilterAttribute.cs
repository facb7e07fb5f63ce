/*
 * Action filter that checks JSON Patch arguments before the action runs. Each patch-document
 * parameter is applied to a fresh instance of its model type; if no operation fails, the
 * properties the operations target are checked recursively for Editable and validation attributes.
 * Errors are grouped by parameter name and thrown as one ExpectedException with status 400.
 */
using Microsoft.AspNetCore.JsonPatch;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cydaria.Cobalt.Utilities.Errors.Filters
{
    public class ValidatePatchFilterAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var actionDescriptor = (ControllerActionDescriptor)context.ActionDescriptor;
            var patchParameters = actionDescriptor.MethodInfo.GetParameters()
                .Where(p => typeof(IJsonPatchDocument).IsAssignableFrom(p.ParameterType));

            var errorDictionary = new Dictionary<string, List<string>>();

            foreach (var patchParameter in patchParameters)
            {
                if (context.ActionArguments.TryGetValue(patchParameter.Name, out var value))
                {
                    // The model type is the document's first generic argument, for example
                    // Customer for JsonPatchDocument<Customer>.
                    var modelType = patchParameter.ParameterType.GenericTypeArguments.FirstOrDefault();
                    var errors = ValidatePatch(value as IJsonPatchDocument, modelType);

                    if (errors.Count > 0)
                    {
                        errorDictionary.Add(patchParameter.Name, errors);
                    }
                }
            }

            if (errorDictionary.Count > 0)
            {
                throw new ExpectedException("Patch model validation failed", 400, errorDictionary);
            }
        }

        /// <summary>
        /// Returns the messages for one document, and an empty list means it passed. Checks run on
        /// a newly constructed model, so they see only the values the operations set.
        /// </summary>
        public List<string> ValidatePatch(IJsonPatchDocument patchDocument, Type modelType)
        {
            var response = new List<string>();

            // Create an instance of the model to use as our validation sample
            var model = Activator.CreateInstance(modelType);

            // Get the patch operations and make a copy detached from the original document
            var operations = patchDocument.GetOperations().ToList();

            // Check that the patch doc isn't empty
            if (operations.Count == 0)
            {
                response.Add("Patch document must contain at least one operation");

                return response;
            }

            // The copy uses the non-generic type that ValidateProperties accepts and keeps the
            // original contract resolver, so paths resolve the same way.
            var patchDocumentCopy = new JsonPatchDocument(operations, patchDocument.ContractResolver);

            // Passing an error callback makes ApplyTo record each failing operation's message
            // instead of throwing.
            patchDocumentCopy.ApplyTo(model, (JsonPatchError patchError) => response.Add(patchError.ErrorMessage));

            // Property checks are skipped once any operation fails to apply, because the model may
            // then be only partly patched.
            if (!response.Any())
            {
                ValidateProperties(model, modelType, response, patchDocumentCopy, string.Empty);
            }

            return response;
        }

        /// <summary>
        /// Validates only the properties at this level that some operation names. parentPath is the
        /// lowercase path prefix with a trailing slash, and it is empty at the top level.
        /// </summary>
        public void ValidateProperties(object parentObject, Type parentType, List<string> response, JsonPatchDocument patchDocument, string parentPath)
        {
            var properties = parentType.GetProperties();

            if (properties.Length == 0)
            {
                return;
            }

            // Operations are matched to properties by case-insensitive path without surrounding
            // slashes, so "/Address/City" matches City under the "address/" prefix. Two operations
            // on the same property are checked once.
            var patches = patchDocument.Operations.Where(o => o?.path != null)
                .Join(properties, o => o.path.ToLower().Trim('/'), p => parentPath + p.Name.ToLower(), (o, p) => (p, o))
                .GroupBy(x => x.p)
                .ToDictionary(g => g.Key, g => g.First().o.path.ToLower().Trim('/'));

            // For a top-level operation on "/Name", the trimmed path "name" matches property Name
            // under the empty prefix; Name is then validated and searched for nested matches under
            // "name/".
            foreach (var property in patches.Keys)
            {
                ValidateProperty(property, parentObject, response);
                ValidateProperties(property.GetValue(parentObject), property.PropertyType, response, patchDocument, patches[property] + "/");
            }
        }

        /// <summary>
        /// Editable(false) gives one error and skips the validation attributes. Otherwise every
        /// ValidationAttribute on the property adds its formatted message when it fails on the
        /// property's current value.
        /// </summary>
        public void ValidateProperty(PropertyInfo property, object parentObjectValue, List<string> response)
        {
            var editable = property.GetCustomAttribute<System.ComponentModel.DataAnnotations.EditableAttribute>()?.AllowEdit;

            if (editable != null && editable == false)
            {
                response.Add("Field " + property.Name + " is not editable");

                return;
            }

            var value = property.GetValue(parentObjectValue);

            var validations = property.GetCustomAttributes<System.ComponentModel.DataAnnotations.ValidationAttribute>();

            foreach (var valid in validations)
            {
                var validationResult = valid.GetValidationResult(value, new System.ComponentModel.DataAnnotations.ValidationContext(parentObjectValue));

                if (validationResult != null)
                {
                    response.Add(valid.FormatErrorMessage(property.Name));
                }
            }
        }
    }
}
