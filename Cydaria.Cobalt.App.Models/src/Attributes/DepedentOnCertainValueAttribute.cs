using Cydaria.Cobalt.SDK.Models.Picklists;
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.App.Models.Attributes
{
    /// <summary>
    /// An attribute that is dependent on one attribute having a value
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DepedentOnCertainValueAttribute : ValidationAttribute
    {
        /// <summary>
        /// Name of the property carrying this attribute, used only in the error message.
        /// </summary>
        private string CurrentAttributeName { get; set; }
        /// <summary>
        /// The name of the attribute that the current attribute is dependant on
        /// </summary>
        public string AttributeName { get; set; }
        /// <summary>
        /// The value of the attribute the current attribute is dependant on
        /// </summary>
        public object AttributeValue { get; set; }

        /// <summary>
        /// The picklist entry that blocks this property when the other property holds it.
        /// </summary>
        public Picklist TagetPicklist { get; set; }


        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="currentAttributeName"></param>
        /// <param name="attributeName"></param>
        /// <param name="attributeValue"></param>
        /// <param name="tagetPicklist"></param>
        public DepedentOnCertainValueAttribute(string currentAttributeName, string attributeName, object attributeValue, Picklist tagetPicklist)
        {
            this.CurrentAttributeName = currentAttributeName;
            this.AttributeName = attributeName;
            this.AttributeValue = attributeValue;
            this.TagetPicklist = tagetPicklist;
        }

        /// <summary>
        /// Override the IsValid method to check the value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="validationContext"></param>
        /// <returns></returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Checks only when both this property and the other property have a value; otherwise
            // it passes.
            if (value != null && AttributeValue != null)
            {
                // Compares by string form, so AttributeValue may be a Guid or its string;
                // TagetPicklist must not be null here.
                if (AttributeValue.ToString() == TagetPicklist.Id.ToString())
                {
                    // The message names the blocking picklist Value, for example "Type value must
                    // not be None for Grade to be set."
                    return new ValidationResult(AttributeName + " value must not be " + TagetPicklist.Value.ToString() + " for " + CurrentAttributeName + " to be set.");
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
