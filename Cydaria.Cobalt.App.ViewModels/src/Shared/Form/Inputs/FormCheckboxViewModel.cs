/*
 * A boolean form input that starts at initialValue. Its bool InputType makes FormViewModel keep it
 * in edit state and enable it only while the form is editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs
{
    public class FormCheckboxViewModel : FormInputViewModel<bool>
    {
        public FormCheckboxViewModel(string attributeName, bool isRequired, Action<bool> saveValue = null, bool initialValue = false, IEnumerable<ValidationAttribute> validators = null) : base(attributeName, isRequired, saveValue, validators)
        {
            Value = initialValue;
        }
    }
}
