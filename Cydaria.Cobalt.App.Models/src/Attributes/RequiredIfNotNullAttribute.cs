/*
 * Validation attribute that makes a property required whenever the stored AttributeValue is
 * non-null; every other combination passes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.App.Models.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class RequiredIfNotNullAttribute : ValidationAttribute
    {
        public string AttributeName { get; set; }
        public object AttributeValue { get; set; }

        public RequiredIfNotNullAttribute(string attributeName, object attributeValue)
        {
            this.AttributeName = attributeName;
            this.AttributeValue = attributeValue;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Only null counts as missing here; an empty string passes, unlike in
            // RequiredIfValueAttribute.
            if (value == null && AttributeValue != null)
            {
                return new ValidationResult("Required if " + AttributeName + " is set.");
            }
            return ValidationResult.Success;
        }
    }


}
