/*
 * Validation attribute that requires a property unless the stored AttributeValue matches the Id of
 * a target picklist entry. A missing value fails only when AttributeValue is set and its string
 * form differs from that Id's.
 */
using Cydaria.Cobalt.SDK.Models.Picklists;
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.App.Models.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class RequiredIfNotValueAttribute : ValidationAttribute
    {
        public string AttributeName { get; set; }
        public object AttributeValue { get; set; }
        public Picklist TagetPicklist { get; set; }

        public RequiredIfNotValueAttribute(string attributeName, object attributeValue,Picklist tagetPicklist)
        {
            this.AttributeName = attributeName;
            this.AttributeValue = attributeValue;
            this.TagetPicklist = tagetPicklist;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // A null AttributeValue passes, so nothing is required while the other attribute is
            // unset; an empty string counts as present.
            if (value == null && AttributeValue != null)
            {
                // TagetPicklist is dereferenced here, so it must be non-null whenever
                // AttributeValue is set.
                if(AttributeValue.ToString() != TagetPicklist.Id.ToString())
                {
                    return new ValidationResult("Required when " + AttributeName + " value is not " + TagetPicklist.Value);

                }
            }
            return ValidationResult.Success;
        }
    }
}
