/*
 * Validation attribute that is the inverse of RequiredIfNotValueAttribute: the property is
 * required only when AttributeValue's string form equals TargetPicklist.Id's.
 */
using Cydaria.Cobalt.SDK.Models.Picklists;
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.App.Models.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class RequiredIfValueAttribute : ValidationAttribute
    {
        public string AttributeName { get; set; }
        public object AttributeValue { get; set; }
        public Picklist TargetPicklist { get; set; }

        public RequiredIfValueAttribute(string attributeName, object attributeValue, Picklist targetPicklist)
        {
            this.AttributeName = attributeName;
            this.AttributeValue = attributeValue;
            this.TargetPicklist = targetPicklist;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Both null and an empty string count as missing, so a cleared text field fails as
            // well.
            if (value == null || value.ToString()=="")
            {
                if (AttributeValue != null)
                {
                    // Matching is by string form: a Guid AttributeValue matches when it prints the
                    // same text as the Id.
                    if (AttributeValue.ToString() == TargetPicklist.Id.ToString())
                    {
                        return new ValidationResult("Required when " + AttributeName + " value is " + TargetPicklist.Value);

                    }
                }
            }
            return ValidationResult.Success;
        }
    }
}
