/*
 * Runs the first step of a new inventory item form. It offers two checkboxes, and the one that is
 * ticked decides whether the item is located by start and end or by mid point and length. Each
 * checkbox gets a callback that writes that choice into the shared navigation parameters object.
 * Initialize must run after construction to build the checkboxes, subscribe to their
 * PropertyChanged events and copy the current editing state into them. Next saves every input and
 * publishes a NextPageMessage, while Cancel publishes a CancelFormMessage through the messenger.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem
{
    public class NewInventoryItemInitialDetailsFormViewModel : MvxViewModel
    {
        private readonly IMvxMessenger _messenger;
         private FormCheckboxViewModel _formStartEndCheckboxViewModel;
        private FormCheckboxViewModel _formMidLengthCheckboxViewModel;
        private readonly NewInventoryItemDetailsNavParamViewModel _parametersViewModel;

        private List<IFormInputViewModel> _formInputs = new List<IFormInputViewModel>();
        public List<IFormInputViewModel> FormInputs
        {
            get => _formInputs;
            protected set => SetProperty(ref _formInputs, value);
        }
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
        /// Setting this forwards the value to every current input. During construction the list is
        /// still empty, so Initialize copies the value into the checkboxes later through
        /// InitializeFormInputs.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                SetProperty(ref _isEditing, value);
                if (FormInputs != null)
                {
                    foreach (IFormInputViewModel input in FormInputs)
                    {
                        input.IsEditing = value;
                    }
                }
            }
        }

        public string FormTitle { get; protected set; } 
        public string FormSubtitle { get; protected set; }

        public NewInventoryItemInitialDetailsFormViewModel(IMvxMessenger messenger, NewInventoryItemDetailsNavParamViewModel parametersViewModel, string subtitle)
        {
            _messenger = messenger;
            _parametersViewModel = parametersViewModel;
			FormTitle = "Initial details";
            FormSubtitle = subtitle;
            IsEditing = true;
            // IsValid is the can-execute check, and it is only re-queried when an input raises
            // PropertyChanged for IsValid.
            NextCommand = new MvxAsyncCommand(NextAsync, IsValid);
            CancelCommand = new MvxAsyncCommand(CancelAsync);
		}

        public async Task Initialize()
        {
            // This box starts ticked when IsLocatedByMidPoint is false, and its callback stores
            // the inverse. Both boxes therefore drive the single IsLocatedByMidPoint flag.
            _formStartEndCheckboxViewModel = new FormCheckboxViewModel(
                "Start and end",
                false,
                (bool value) => { _parametersViewModel.IsLocatedByMidPoint = !value; },
                !_parametersViewModel.IsLocatedByMidPoint, null);

            _formMidLengthCheckboxViewModel = new FormCheckboxViewModel(
                "Mid point and length",
                false,
                (bool value) => { _parametersViewModel.IsLocatedByMidPoint = value; },
                _parametersViewModel.IsLocatedByMidPoint, null);

            FormInputs = new List<IFormInputViewModel>() { _formStartEndCheckboxViewModel,
                _formMidLengthCheckboxViewModel};

            InitializeFormInputs();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility =
                AppViewBackButtonVisibility.Visible;
        }

        /// <summary>
        /// The handler is removed before it is added, so running this again over the same inputs
        /// leaves each input with one subscription.
        /// </summary>
        private void InitializeFormInputs()
        {
            if (FormInputs != null)
            {
                foreach (IFormInputViewModel input in FormInputs)
                {
                    input.PropertyChanged -= InputPropertyChanged;
                }
            }

            foreach (IFormInputViewModel input in FormInputs)
            {
                input.IsEditing = IsEditing;

                input.PropertyChanged += InputPropertyChanged;
            }
        }

        private bool IsValid()
        {
            // All returns true for an empty list, and a null list also yields true, so Next is
            // enabled when there are no inputs.
            return FormInputs?.All(input => input.IsValid) ?? true;
        }

        private void InputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(IFormInputViewModel.IsValid)))
            {
                NextCommand?.RaiseCanExecuteChanged();
            }
            // This is an exact type match, so a subclass of FormCheckboxViewModel would not take
            // part in this branch.
            if (sender.GetType() == typeof(FormCheckboxViewModel))
            {
                var checkBoxInput = (FormCheckboxViewModel) sender;
                // The two boxes are kept opposite. For example, start is true and mid is false,
                // and the user ticks mid. Both are now true, the sender is mid, so start becomes
                // !true, which is false. If setting the other box raises PropertyChanged again,
                // the values now differ and nothing more changes.
                if (_formMidLengthCheckboxViewModel.Value == _formStartEndCheckboxViewModel.Value)
                {
                    // The sender is identified by the AttributeName that matches the label given
                    // to it in Initialize.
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

        /// <summary>
        /// Inputs are saved before the message is published, so whatever handles NextPageMessage
        /// sees the saved values.
        /// </summary>
        private async Task NextAsync()
        {
            foreach (IFormInputViewModel inputViewModel in FormInputs)
            {
                inputViewModel.Save();
            }
            //doesnt save location method entered as is stored in the viewmodel not the model
            _messenger.Publish(new NextPageMessage(this));   
		}

		/// <summary>
		/// Cancel saves no inputs. It only publishes the message with this view model as its
		/// payload.
		/// </summary>
		private async Task CancelAsync()
		{
		    _messenger.Publish(new CancelFormMessage(this));
		}
	}
}
