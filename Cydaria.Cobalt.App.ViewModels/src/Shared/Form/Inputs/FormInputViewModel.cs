/*
 * View model for a single form field: a typed value, a list of validation attributes, and an
 * optional action that saves the value. Validate runs when Value changes or Touched flips. It
 * rebuilds ValidationErrors and raises HasErrors, while IsValid is recomputed from the validators
 * on every read. A field built without a save action, or built read-only, is not editable, so
 * IsEditing reads false and Save does nothing. FormViewModel calls Save on submit and listens for
 * IsValid changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs
{
    public class FormInputViewModel<T> : MvxNotifyPropertyChanged, IFormInputViewModel
    {
        protected Action<T> _saveValue;
        protected string _attributeName;
        protected bool _touched;
        protected bool _isRequired;
        protected bool _isEnabled = true;
        protected bool _isEditing;
        protected bool _isEditable = true;
        protected T _value;

        public IMvxCommand ShowErrorCommand { get; private set; }

        public IMvxCommand InputTouchedCommand { get; private set; }

        public List<ValidationAttribute> Validators { get; set; } = new List<ValidationAttribute>();

        /// <summary>
        /// IsEditable is computed from this action, so its change is raised whenever the action is
        /// replaced.
        /// </summary>
        protected Action<T> SaveValue
        {
            get => _saveValue;
            set
            {
                _saveValue = value;
                RaisePropertyChanged(nameof(IsEditable));
            }
        }

        public string AttributeName
        {
            get => _attributeName;
            set => SetProperty(ref _attributeName, value);
        }

        public bool Touched
        {
            get => _touched;
            set
            {
                // Validates only on an actual change. Repeated touches from InputTouchedCommand
                // validate once.
                if (_touched != value)
                {
                    _touched = value;
                    Validate();
                    RaisePropertyChanged(nameof(Touched));
                }
            }
        }

        public bool IsRequired
        {
            get => _isRequired;
            set => SetProperty(ref _isRequired, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public bool IsEditing
        {
            // Both must hold, so a field without a save action reads false even after IsEditing is
            // set to true.
            get => IsEditable && _isEditing;
            set => SetProperty(ref _isEditing, value);
        }

        public bool IsEditable => SaveValue != null;

        public virtual T Value
        {
            get => _value;
            set
            {
                // Only a real change validates and raises IsValid, which is what refreshes a
                // form's Submit command.
                if (SetProperty(ref _value, value))
                {
                    Validate();
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        public virtual Type InputType => typeof(T);

        public bool IsValid
        {
            get
            {
                // Validators are skipped only for an optional value type still at its default. For
                // example, an optional bool at false or an int at 0 counts as valid. For a
                // nullable or reference T, the last two tests cover every value, so validators
                // always run.
                if (_isRequired || !EqualityComparer<T>.Default.Equals(Value, default) || Value == null)
                {
                    return Validators.All((validator) =>
                    {
                        return validator.IsValid(_value);
                    });
                }

                return true;
            }
        }

        public bool HasErrors
        {
            // Reflects the last Validate run, not the current IsValid. The list is empty before
            // the first run.
            get => ValidationErrors != null && ValidationErrors.Count > 0;
        }

        protected MvxObservableCollection<string> _validationErrors = new MvxObservableCollection<string>();

        public MvxObservableCollection<string> ValidationErrors
        {
            get => _validationErrors;
            set
            {
                // Validate assigns a new collection each time, and the change raised here makes
                // bound views pick it up.
                _validationErrors = value;
                RaisePropertyChanged(nameof(ValidationErrors));
            }
        }

        public FormInputViewModel(string attributeName, bool isRequired = false, Action<T> saveValue = null, IEnumerable<ValidationAttribute> validators = null, bool isReadOnly = false)
        {
            AttributeName = attributeName;
            IsRequired = isRequired;
            // Read-only drops the save action, which makes the field non-editable and Save a
            // no-op.
            SaveValue = isReadOnly ? null : saveValue;

            InputTouchedCommand = new MvxCommand(() =>
            {
                Touched = true;
            });

            // RequiredAttribute fails on null and, by default, on empty or whitespace strings. It
            // is added ahead of the caller's validators, so its message lists first.
            if (isRequired)
            {
                Validators.Add(new RequiredAttribute());
            }

            if (validators != null && validators.Any())
            {
                Validators.AddRange(validators);
            }
        }

        public void Validate()
        {
            // A fresh collection discards the messages from the previous run.
            ValidationErrors = new MvxObservableCollection<string>();

            foreach (var validator in Validators)
            {
                if (!validator.IsValid(_value))
                {
                    // The context's DisplayName is the attribute name, so the messages name this
                    // field.
                    ValidationErrors.Add(validator
                                            .GetValidationResult(_value, 
                                                new ValidationContext(this) 
                                                { DisplayName = _attributeName })
                                            .ErrorMessage);
                }
            }

            RaisePropertyChanged(nameof(HasErrors));
        }

        public void Save()
        {
            // Does nothing when there is no save action.
            SaveValue?.Invoke(Value);
        }
    }
}
