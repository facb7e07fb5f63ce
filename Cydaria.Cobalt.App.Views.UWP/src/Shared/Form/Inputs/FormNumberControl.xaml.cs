/*
 * Code-behind for a numeric form input. When its DataContext becomes a number view model, it gives
 * the NumberBox a decimal formatter whose rounding step and shown fraction digits follow the
 * model. A button toggles the list of validation errors.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Windows.Globalization.NumberFormatting;

namespace Cydaria.Cobalt.App.Views.UWP.Shared.Form.Inputs
{
    public sealed partial class FormNumberControl : UserControl
    {
        private void NumberBox_ValueChanged(NumberBox sender, NumberBoxValueChangedEventArgs args)
        {

        }

        private void OnDataContextChanged(FrameworkElement sender, DataContextChangedEventArgs e)
        {
            if (DataContext != null)
            {
                // The cast throws if the context is not an IFormNumberViewModel.
                var number = (IFormNumberViewModel)DataContext;

                // The step is one unit of the last shown digit: FractionDigits 2 gives 10^-2 =
                // 0.01, so 3.14159 displays as 3.14, and 0 gives a step of 1.
                double increment = number.FractionDigits == 0 ? 1 : Math.Pow(10, -number.FractionDigits);
                var numberRounder = new IncrementNumberRounder { Increment = increment };

                var formatter = new DecimalFormatter
                {
                    NumberRounder = numberRounder,
                    FractionDigits = number.FractionDigits
                };

                numberBox.NumberFormatter = formatter;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips between visible and collapsed.
            ValidationErrors.Visibility = ValidationErrors.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
