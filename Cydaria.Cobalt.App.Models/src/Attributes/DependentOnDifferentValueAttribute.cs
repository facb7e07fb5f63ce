/*
 * Validation attribute that fails when the validated value and a stored comparison value have the
 * same string form. The comparison value is captured when the attribute is constructed, so the
 * check uses whatever was passed then.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.App.Models.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DependentOnDifferentValueAttribute:ValidationAttribute
    {
        private string _currentAttributeName { get; set; }
        public string AttributeName { get; set; }
        public object AttributeValue { get; set; }

        public DependentOnDifferentValueAttribute(string currentAttributeName, string attributeName, object attributeValue)
        {
            _currentAttributeName = currentAttributeName;
            this.AttributeName = attributeName;
            this.AttributeValue = attributeValue;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // A null on either side passes, so an unset field never conflicts.
            if (value != null && AttributeValue != null)
            {
                // Comparison is by ToString, so a Guid and a string with the same text count as
                // equal, while "5" and "05" do not.
                if (value.ToString() == AttributeValue.ToString())
                {
                    return new ValidationResult(_currentAttributeName + " value must be different than " + AttributeName + " value.");
                }
                else
                {
                    return ValidationResult.Success;
                }

            }
            return ValidationResult.Success;
        }
    }
}
