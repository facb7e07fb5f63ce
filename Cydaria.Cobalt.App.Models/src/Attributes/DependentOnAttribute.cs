using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.App.Models.Attributes
{
    /// <summary>
    /// An attribute that is dependent on one attribute having a value
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DependentOnAttribute : ValidationAttribute
    {
        /// <summary>
        /// The name of the attribute that the current attribute is dependant on
        /// </summary>
        public string AttributeName { get; set; }
        /// <summary>
        /// The value of the attribute the current attribute is dependant on
        /// </summary>
        public object AttributeValue { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="attributeValue"></param>
        public DependentOnAttribute(string attributeName, object attributeValue)
        {
            // AttributeValue is the other property's value captured when the attribute is built,
            // not read at validation time.
            AttributeName = attributeName;
            AttributeValue = attributeValue;
        }

        /// <summary>
        /// Override the IsValid method to check the value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="validationContext"></param>
        /// <returns></returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Fails only when this property is set but the other is null; an unset value always
            // passes.
            if (value != null && AttributeValue == null)
            {
                return new ValidationResult(AttributeName + " must be set first.");
            }
            else
            {
                return ValidationResult.Success;
            }
        }
    }
}
