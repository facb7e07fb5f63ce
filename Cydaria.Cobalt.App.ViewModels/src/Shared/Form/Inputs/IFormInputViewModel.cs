using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs
{
    /// <summary>
    /// Shared contract for one form field, so the form can validate, save and switch mode on all
    /// fields the same way.
    /// </summary>
    public interface IFormInputViewModel : IMvxNotifyPropertyChanged
    {
        IMvxCommand InputTouchedCommand { get; }

        string AttributeName { get; set; }

        /// <summary>
        /// True if the user has touched the input
        /// </summary>
        bool Touched { get; }

        /// <summary>
        /// True if the value cannot be empty
        /// </summary>
        bool IsRequired { get; set; }

        /// <summary>
        /// True if the user can edit the input
        /// </summary>
        bool IsEditing { get; set; }

        /// <summary>
        /// True if the user can interact with the input
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// True if the input has validation errors
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// True if the input has a valid value
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// All validators the input has to comply with
        /// </summary>
        List<ValidationAttribute> Validators { get; set; }

        /// <summary>
        /// All the errors produced by the validators
        /// </summary>
        MvxObservableCollection<string> ValidationErrors { get; set; }

        /// <summary>
        /// Type of this input
        /// </summary>
        Type InputType { get; }

        /// <summary>
        /// Commit the value in the input to its defined storage
        /// </summary>
        void Save();

        /// <summary>
        /// Runs all the validators against the input's value
        /// </summary>
        void Validate();
    }

    /// <summary>
    /// Number inputs that control how many decimals are shown; 0 shows whole numbers only.
    /// </summary>
    public interface IFormNumberViewModel
    {
        int FractionDigits { get; set; }
    }
}
