using Cydaria.Cobalt.SDK.Models.Picklists;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Cydaria.Cobalt.App.Models.Attributes
{
    /// <summary>
    /// this is used to validate the class index order is correct
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ClassIndexOrderAttribute: ValidationAttribute
    {
        /// <summary>
        /// Attribute Name
        /// </summary>
        public string AttributeName { get; set; }

        /// <summary>
        /// Attribute value
        /// </summary>
        public Guid? AttributeValue { get; set; }

        /// <summary>
        /// Kept sorted by Value, so list position gives the ordering used for comparison.
        /// </summary>
        public List<Picklist> Picklists { get; set; }

        /// <summary>
        /// Constructor of the attribute
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="attributeValue"></param>
        /// <param name="picklists"></param>
        public ClassIndexOrderAttribute(string attributeName, Guid? attributeValue, IEnumerable<Picklist> picklists)
        {
            this.AttributeName = attributeName;
            this.AttributeValue = attributeValue;
            // Sorting here fixes the order; a lower position is treated as worse. A null picklists
            // argument throws.
            this.Picklists = picklists.OrderBy(p => p.Value).ToList();
        }

        /// <summary>
        /// This is used to validate the value, super method was hidden
        /// </summary>
        /// <param name="value"></param>
        /// <param name="validationContext"></param>
        /// <returns></returns>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // A null value or a null initial attribute always passes.
            if (value != null)
            {
                if (AttributeValue != null)
                {
                    // FindIndex returns -1 when an id is missing: an unknown initial id makes any
                    // known current value fail, and an unknown current value always passes.
                    var attributeIndex = Picklists.ToList().FindIndex(p => p.Id == AttributeValue);
                    // The value must format as a Guid string or the Guid constructor throws.
                    var currentIndex = Picklists.ToList().FindIndex(p => p.Id == new Guid(value.ToString()));
                    // Fails when the subsequent value sits after the initial one in Value order;
                    // equal positions pass.
                    if (currentIndex > attributeIndex)
                    {
                        return new ValidationResult("Subsequent attribute should be worse or the same as initial " + AttributeName + " attribute.");
                    }
                    else
                    {
                        return ValidationResult.Success;
                    }
                }
            }

            return ValidationResult.Success;
        }
    }
}
