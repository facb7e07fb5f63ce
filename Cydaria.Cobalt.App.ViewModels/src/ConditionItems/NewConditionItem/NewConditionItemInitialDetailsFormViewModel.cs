/*
 * Drives the first "Initial details" step of a new condition item form, where the user chooses
 * whether the item is located by start and end or by mid point and length. The choice is stored as
 * the IsLocatedByMidPoint flag on the shared navigation-parameter object. Initialize must run
 * after construction to create the two checkbox inputs and subscribe to their changes. Until then
 * FormInputs is an empty list. Input changes re-query NextCommand's can-execute state and keep the
 * checkboxes mutually exclusive. Next saves every input and publishes a NextPageMessage, and
 * Cancel publishes a CancelFormMessage, each carrying this instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem
{
    public class NewConditionItemInitialDetailsFormViewModel : MvxViewModel
    {
        private readonly IMvxMessenger _messenger;
        private readonly NewConditionItemDetailsNavParamViewModel _parametersViewModel;

        List<IFormInputViewModel> _formInputs = new List<IFormInputViewModel>();

        FormCheckboxViewModel _formStartEndCheckboxViewModel;
        FormCheckboxViewModel _formMidLengthCheckboxViewModel;


        #region Public properties

        public List<IFormInputViewModel> FormInputs
        {
            get => _formInputs;
            protected set => SetProperty(ref _formInputs, value);
        }

        public string FormTitle { get; protected set; }

        public string FormSubtitle { get; protected set; }

        private IMvxAsyncCommand _nextCommand;

        public IMvxAsyncCommand NextCommand
        {
            get => _nextCommand;
            protected set => SetProperty(ref _nextCommand, value);
        }

        private IMvxAsyncCommand _cancelCommand;

        public IMvxAsyncCommand CancelCommand
        {
            get => _cancelCommand;
            protected set => SetProperty(ref _cancelCommand, value);
        }

        private bool _isEditing;
        /// <summary>
        /// Setting this pushes the value to every current input. In the constructor FormInputs is
        /// still empty, so InitializeFormInputs copies the value onto the inputs later.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                SetProperty(ref _isEditing, value);
                if (FormInputs != null)
                {
                    foreach (var input in FormInputs) 
                    {
                        input.IsEditing = value;
                    }
                }
            }
        }
        #endregion
        #region Constructor
        public NewConditionItemInitialDetailsFormViewModel(IMvxMessenger messenger, NewConditionItemDetailsNavParamViewModel parametersViewModel,
            string subtitle)
        {
            _messenger = messenger;
            _parametersViewModel = parametersViewModel;

            FormTitle = "Initial details";
            FormSubtitle = subtitle;

            IsEditing = true;

            // Can-execute is re-queried only when an input raises PropertyChanged for IsValid (see
            // InputPropertyChanged).
            NextCommand = new MvxAsyncCommand(() => NextAsync(), IsValid);
            CancelCommand = new MvxAsyncCommand(() => CancelAsync());
        }
        #endregion


        public async Task Initialize()
        {
            // Both callbacks write the same flag. The start-and-end box stores its negation and
            // starts checked when the flag is false, so exactly one box is initially checked.
            _formStartEndCheckboxViewModel = new FormCheckboxViewModel("Start and end", false, (value) => { _parametersViewModel.IsLocatedByMidPoint = !value; }, !_parametersViewModel.IsLocatedByMidPoint);
            _formMidLengthCheckboxViewModel = new FormCheckboxViewModel("Mid point and length", false, (value) => { _parametersViewModel.IsLocatedByMidPoint = value; }, _parametersViewModel.IsLocatedByMidPoint);

            FormInputs = new List<IFormInputViewModel>() { _formStartEndCheckboxViewModel , _formMidLengthCheckboxViewModel };

            InitializeFormInputs();
        }

        /// <summary>
        /// Makes the system back button visible whenever this view appears.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility =
                AppViewBackButtonVisibility.Visible;
        }

        /// <summary>
        /// Removing the handler before adding it keeps an input that is already hooked from getting
        /// a second subscription if this runs again on the same instances.
        /// </summary>
        private void InitializeFormInputs()
        {
            // Unhook old events
            if (FormInputs != null)
            {
                foreach (var input in FormInputs)
                {
                    input.PropertyChanged -= InputPropertyChanged;
                }
            }

            // Hook new events
            foreach (var input in FormInputs)
            {
                input.IsEditing = IsEditing;
                input.PropertyChanged += InputPropertyChanged;
            }
        }

        private bool IsValid()
        {
            // A null list counts as valid, and so does an empty one, because All over no elements
            // is true.
            return FormInputs == null || FormInputs.All(input => input.IsValid);
        }

        private void InputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (String.Equals(e.PropertyName, nameof(IFormInputViewModel.IsValid)))
            {
                NextCommand?.RaiseCanExecuteChanged();
            }

            // This is an exact type match, so subclasses of FormCheckboxViewModel are not handled
            // here.
            if (sender.GetType() == typeof(FormCheckboxViewModel))
            {
                FormCheckboxViewModel checkBoxInput = (FormCheckboxViewModel) sender;

                // When both boxes end up equal, the box that did not change is set opposite to the
                // one that did. Example: start-end is true and mid is false, then the user checks
                // mid, so both are true. The sender is mid, so start-end becomes false. If that
                // assignment raises PropertyChanged again, the values now differ and nothing more
                // changes.
                if (_formMidLengthCheckboxViewModel.Value == _formStartEndCheckboxViewModel.Value)
                {
                    // Matches on the label strings passed in Initialize, so the two must stay
                    // identical.
                    if (checkBoxInput.AttributeName == "Start and end")
                    {
                        _formMidLengthCheckboxViewModel.Value = !_formStartEndCheckboxViewModel.Value;
                    }
                    else if (checkBoxInput.AttributeName == "Mid point and length")
                    {
                        _formStartEndCheckboxViewModel.Value = !_formMidLengthCheckboxViewModel.Value;
                    }
                }
            }
        }

        private async Task NextAsync()
        {

            // Every input is saved before the message is published, so the parameter object is
            // updated first.
            foreach (var input in FormInputs)
            {
                input.Save();
            }

            _messenger.Publish(new NextPageMessage(this));
        }

        private async Task CancelAsync()
        {
            _messenger.Publish(new CancelFormMessage(this));
        }

    }
}
