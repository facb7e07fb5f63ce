/*
 * Base for form screens built from a list of input view models. A subclass fills FormInputs in
 * InitializeFormInputs. Initialize then applies the current edit mode to each input and subscribes
 * to its change events, so that any input's IsValid change re-queries whether Submit can run.
 * Commands are created in ViewAppearing, after Initialize. Submit saves every input through its
 * own save action, and Cancel closes the view model through the navigation service. The
 * non-generic variant serves forms that take no navigation parameter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Form
{
    /// <summary>
    /// Prepare is overridden with an empty body, so any parameter passed on navigation is ignored.
    /// </summary>
    public abstract class FormViewModel : FormViewModel<object>
    {
        public FormViewModel(IMvxNavigationService navigationService) : base(navigationService)
        {
        }

        public override void Prepare(object parameter)
        {
        }
    }

    public abstract class FormViewModel<T> : MvxViewModel<T>
    {
        protected readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// Starts as an empty list, so a form whose subclass adds no inputs is valid and saves
        /// nothing.
        /// </summary>
        protected List<IFormInputViewModel> _formInputs = new List<IFormInputViewModel>();

        protected IMvxAsyncCommand _submitCommand;
        protected IMvxAsyncCommand _cancelCommand;
        protected bool _isEditing;

        public List<IFormInputViewModel> FormInputs
        {
            get => _formInputs;
            protected set => SetProperty(ref _formInputs, value);
        }

        public IMvxAsyncCommand SubmitCommand
        {
            get => _submitCommand;
            protected set => SetProperty(ref _submitCommand, value);
        }

        public IMvxAsyncCommand CancelCommand
        {
            get => _cancelCommand;
            protected set => SetProperty(ref _cancelCommand, value);
        }

        public bool IsFormStep { get; protected set; }

        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                // The loop below runs on every assignment, even when the value has not changed.
                // Boolean inputs always stay in edit state but are enabled only while the form is
                // editing. Other inputs follow the form's edit mode and are always disabled. For
                // example, value true gives a checkbox IsEditing true and IsEnabled true, and a
                // text input IsEditing true and IsEnabled false. An input without a save action
                // still reads IsEditing false.
                SetProperty(ref _isEditing, value);

                if (FormInputs != null)
                {
                    foreach (IFormInputViewModel input in FormInputs)
                    {
                        input.IsEditing = input.InputType == typeof(bool) || value;
                        input.IsEnabled = input.InputType == typeof(bool) && value;
                    }
                }
            }
        }

        public string FormTitle { get; protected set; }

        public string FormSubtitle { get; protected set; }

        public FormViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public override async Task Initialize()
        {
            if (FormInputs != null)
            {
                foreach (var input in FormInputs)
                {
                    // Detaching first means that calling Initialize again does not attach the
                    // handler twice to inputs kept from the previous run.
                    input.PropertyChanged -= InputPropertyChanged;
                }
            }

            await InitializeFormInputs();

            foreach (var input in FormInputs)
            {
                // Same edit and enable rule as the IsEditing setter, applied to the inputs that
                // InitializeFormInputs has just built.
                input.IsEditing = input.InputType == typeof(bool) || IsEditing;
                input.IsEnabled = input.InputType == typeof(bool) && IsEditing;
                input.PropertyChanged += InputPropertyChanged;
            }
        }

        public virtual bool IsValid()
        {
            if (FormInputs != null)
            {
                // Every input must pass. An empty list passes.
                return FormInputs.All((input) => input.IsValid);
            }

            return true;
        }

        public override void ViewAppearing()
        {
            // Initialise commands

            SubmitCommand = new MvxAsyncCommand(() => SubmitAsync(), IsValid);

            CancelCommand = new MvxAsyncCommand(() => CancelAsync());

            base.ViewAppearing();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system back button while the form is shown, leaving Cancel as the way to
            // leave it.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
        }

        protected void InputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsValid changes matter here. The null check covers events that arrive before
            // ViewAppearing has created the command.
            if (string.Equals(e.PropertyName, nameof(IFormInputViewModel.IsValid)))
            {
                SubmitCommand?.RaiseCanExecuteChanged();
            }
        }

        public virtual async Task InitializeFormInputs()
        {
        }

        /// <summary>
        /// The base version only pushes each input's value to its save action. Overrides can call
        /// it and then persist or navigate.
        /// </summary>
        public virtual async Task SubmitAsync()
        {
            foreach (var input in FormInputs)
            {
                // Save the changes to the input
                input.Save();
            }
        }

        public virtual Task CancelAsync()
        {
            // Closes this view model itself through the navigation service.
            return _navigationService.Close(this);
        }
    }
}
