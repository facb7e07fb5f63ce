/*
 * Tests the shared form view models on their own. A bare FormViewModel subclass holding the given
 * inputs decides when Submit may run and writes each input back through its setter. The
 * link-locations form allows Save only while its length is not negative, and number inputs round
 * to their FractionDigits. The first test changes one input at a time and checks
 * SubmitCommand.CanExecute after each change, so its steps depend on that order.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.App.ViewModels.Shared.LinkLocations;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Xunit;

namespace Cydaria.Cobalt.Tests.AppViewModels
{
    public class FormTests
    {
        /// <summary>
        /// Minimal form that only holds the inputs passed in, in FormInputs and in the order given.
        /// </summary>
        private class Form : FormViewModel
        {
            public Form(params IFormInputViewModel[] inputs) : base(null)
            {
                FormInputs = new List<IFormInputViewModel>(inputs);
            }
        }

        [Fact]
        public async Task SubmitWaitsForEveryRequiredAndInRangeValueThenSavesTheInputs()
        {
            string description = null;
            double? length = null;
            var descriptionInput = new FormInputViewModel<string>("Description", true, value => description = value);
            var lengthInput = new FormNumberViewModel<double?>("Length (m)", false, value => length = value,
                new List<ValidationAttribute> { new RangeAttribute(0d, 100d) }) { FractionDigits = 1 };
            var form = new Form(descriptionInput, lengthInput);
            form.ViewAppearing();

            // Marking the required input touched brings out its error before any value is typed,
            // and Submit stays disabled.
            descriptionInput.Touched = true;
            Assert.False(form.SubmitCommand.CanExecute(null));
            Assert.Equal("The Description field is required.", Assert.Single(descriptionInput.ValidationErrors));

            descriptionInput.Value = "Slip at toe";
            // 150 is outside the 0 to 100 range, so Submit stays disabled even with the
            // description filled.
            lengthInput.Value = 150;
            Assert.False(form.SubmitCommand.CanExecute(null));

            // 12.34 is in range, and with FractionDigits = 1 it is saved as 12.3, as the last
            // assertion checks.
            lengthInput.Value = 12.34;
            Assert.True(form.SubmitCommand.CanExecute(null));
            await form.SubmitCommand.ExecuteAsync();

            Assert.Equal("Slip at toe", description);
            Assert.Equal(12.3, length);
        }

        [Fact]
        public async Task UnderAParentWithNoEndTheLinkFormSavesOnlyWhileItsLengthIsNotNegative()
        {
            // With parentHasEndLocation false, the test expects a length of 12 to allow Save and a
            // length of -3 to block both Save and CanLink.
            var form = new LinkLocationsFormViewModel(null, null, null, null, new Location(), new Location(), null, new NewObjectGraphics(),
                EntityType.ConditionItem, "Link", "", conditionItem: new ConditionItem(), parentHasEndLocation: false);
            await form.Initialize();
            var lengthInput = (FormNumberViewModel<double?>)form.SecondaryFormInputs.Single(i => i.AttributeName == "Length");

            lengthInput.Value = 12;
            Assert.True(form.SaveCommand.CanExecute(null));
            lengthInput.Value = -3;
            Assert.False(form.SaveCommand.CanExecute(null));
            Assert.False(form.CanLink);
        }

        [Fact]
        public void ANegativeNumberKeepsTheDecimalsItsInputAllows()
        {
            // Rounding keeps one decimal for a negative number too: -2.54 becomes -2.5.
            var levelInput = new FormNumberViewModel<double?>("Level (m)", false, null) { FractionDigits = 1 };
            levelInput.Value = -2.54;
            Assert.Equal(-2.5, levelInput.Value);
        }
    }
}
