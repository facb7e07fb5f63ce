/*
 * A numeric form field that rounds every non-null value to FractionDigits decimals before passing
 * it to the base setter. The base setter then validates and notifies only when the rounded value
 * differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs
{
    /// <summary>
    /// Stores numbers as double? whatever T is; T only controls the reported InputType.
    /// </summary>
    public class FormNumberViewModel<T> : FormInputViewModel<double?>, IFormNumberViewModel
    {
        public override Type InputType => typeof(T);

        public override double? Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // A null value skips rounding and reaches the base setter unchanged.
                if (value.HasValue)
                {
                    // Values keep FractionDigits decimals:
                    // 2.34567 becomes 2.3457, and -2.34567 becomes -2.3457.
                    value = Math.Round(value.Value, FractionDigits);
                    // This notification is raised even when rounding leaves the stored value as it
                    // is. For example, entering 2.34567 while 2.3457 is stored makes the base
                    // setter see no change, but the view still redraws with the rounded number.
                    RaisePropertyChanged(nameof(Value));
                }

                base.Value = value;
            }
        }

        private int _fractionDigits = 4;

        public int FractionDigits
        {
            get => _fractionDigits;
            // A new digit count is not applied to the value already stored; it only affects later
            // sets.
            set => SetProperty(ref _fractionDigits, value);
        }

        public FormNumberViewModel(string displayAttributeName, bool isRequired = false, Action<double?> onValueChange = null, IEnumerable<ValidationAttribute> validations = null, bool isReadOnly = false) : base(displayAttributeName, isRequired, onValueChange, validations, isReadOnly)
        {
        }
    }
}
