/*
 * Picks the XAML template for a form input from the CLR type its view model reports, unwrapping
 * Nullable first so that, for example, int? and int share a template. Guid inputs are split
 * further by attribute name into two dedicated templates and a generic one. Types with no match
 * fall back to the base selector. The overload that takes a container ignores it and uses the
 * single-argument form.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;

namespace Cydaria.Cobalt.App.Views.UWP.Shared.Form
{
    public class FormInputTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StringTemplate
        {
            get; set;
        }

        public DataTemplate BoolTemplate
        {
            get; set;
        }

        public DataTemplate GuidTemplate
        {
            get; set;
        }

        public DataTemplate AreaTemplate
        {
            get; set;
        }

        public DataTemplate OffNetworkReasonTemplate
        {
            get; set;
        }

        public DataTemplate IntTemplate
        {
            get; set;
        }

        public DataTemplate DateTemplate
        {
            get; set;
        }

        protected override DataTemplate SelectTemplateCore(object item)
        {
            // The cast throws if an item is not an IFormInputViewModel, so every bound item must
            // be a form input.
            IFormInputViewModel input = (IFormInputViewModel)item;
            Type actualType = input.InputType;

            // Example: bool? unwraps to bool and gets BoolTemplate; a non-nullable type has no
            // underlying type and is kept as is.
            actualType = Nullable.GetUnderlyingType(actualType) ?? actualType;

            if (actualType == typeof(string))
            {
                return StringTemplate;
            }
            if (actualType == typeof(bool))
            {
                return BoolTemplate;
            }
            if (actualType == typeof(Guid))
            {
                // These are exact, case-sensitive string comparisons, so any other spelling gets
                // GuidTemplate.
                if (input.AttributeName == "Off-network reason")
                {
                    return OffNetworkReasonTemplate;
                }
                if (input.AttributeName == "Area")
                {
                    return AreaTemplate;
                }
                return GuidTemplate;
            }
            // Whole and fractional numeric types all share this one template.
            if (actualType == typeof(int) || actualType == typeof(double) || actualType == typeof(decimal))
            {
                return IntTemplate;
            }
            if (actualType == typeof(DateTimeOffset))
            {
                return DateTemplate;
            }

            return base.SelectTemplateCore(item);
        }

        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            return SelectTemplateCore(item);
        }
    }
}
