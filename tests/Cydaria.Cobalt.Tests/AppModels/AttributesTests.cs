/*
 * Checks two validation attributes built from picklist entries: ClassIndexOrderAttribute, which
 * compares a value with an initial entry, and RequiredIfValueAttribute, which demands a value only
 * when another picklist entry has a given Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Cydaria.Cobalt.App.Models.Attributes;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Xunit;

namespace Cydaria.Cobalt.Tests.AppModels
{
    public class AttributesTests
    {
        [Fact]
        public void ClassIndexOrder_SubsequentValueMustBeWorseOrSameAsInitial()
        {
            // The values are listed out of order and given random Ids. The local Id helper is the
            // only way from a value to its Guid, and Single throws if a value is missing or
            // appears twice.
            var picklists = new[] { "3", "1", "2" }.Select(v => new Picklist { Id = Guid.NewGuid(), Value = v }).ToList();
            Guid Id(string value) => picklists.Single(p => p.Value == value).Id;
            var attribute = new ClassIndexOrderAttribute("Initial feature class", Id("2"), picklists);

            // With "2" as the initial entry, "1" and "2" pass and "3" fails.
            Assert.True(attribute.IsValid(Id("1")));
            Assert.True(attribute.IsValid(Id("2")));
            Assert.False(attribute.IsValid(Id("3")));
            // The error message has the first constructor argument inserted into it.
            Assert.Equal("Subsequent attribute should be worse or the same as initial Initial feature class attribute.",
                attribute.GetValidationResult(Id("3"), new ValidationContext(new object())).ErrorMessage);
        }

        [Fact]
        public void RequiredIfValue_RequiresOnlyWhenOtherHoldsTargetEntry()
        {
            var other = new Picklist { Id = Guid.NewGuid(), Value = "Other" };

            // The target Id equals the other entry's Id, so a value is required: null and the
            // empty string fail, and any text passes.
            var attribute = new RequiredIfValueAttribute("Reason", other.Id, other);
            Assert.False(attribute.IsValid(null));
            Assert.False(attribute.IsValid(""));
            Assert.True(attribute.IsValid("Fallen tree"));
            // The other entry does not hold this random target Id, so the field is optional and
            // null passes.
            Assert.True(new RequiredIfValueAttribute("Reason", Guid.NewGuid(), other).IsValid(null));
        }
    }
}
