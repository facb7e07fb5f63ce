/*
 * Drives the first page of a new geotechnical asset form. Initialize builds an asset-type picklist
 * and an off-network checkbox as primary inputs, and an off-network reason as the secondary input,
 * each with a lambda that writes its value into the shared GeotechnicalAsset. The view model
 * subscribes to every input's PropertyChanged, so validity changes re-query NextCommand and
 * checkbox changes re-raise IsOffNetwork. Initialize must run before IsOffNetwork or NextCommand's
 * execute check is used, because both read the checkbox field it creates. Next saves every input
 * and then publishes a next-page message, and Cancel only publishes a cancel message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.OffNetworkReasons;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;
using System.ComponentModel;

namespace Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.NewGeotechnicalAsset
{
    public class NewGeotechnicalAssetInitialDetailsFormViewModel : MvxViewModel
    {

        private readonly IMvxMessenger _messenger;
        private readonly IPicklistsService _picklistsService;
        private readonly IOffNetworkReasonsService _offNetworkReasonsService;
        private List<IFormInputViewModel> _formInputs = new List<IFormInputViewModel>();
        private List<IFormInputViewModel> _secondaryFormInputs = new List<IFormInputViewModel>();
        private GeotechnicalAsset _geotechnicalAsset;
        /// <summary>
        /// Kept as a field as well as inside FormInputs so that IsOffNetwork can read the checkbox
        /// value directly.
        /// </summary>
        private FormCheckboxViewModel _formCheckboxViewModel;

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
        public bool IsEditing
        {
            get => _isEditing;
            // Only the primary inputs get the new value here. Secondary inputs pick up IsEditing
            // only when InitializeFormInputs runs.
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

        public List<IFormInputViewModel> FormInputs { get => _formInputs; protected set => SetProperty(ref _formInputs, value); }

        public List<IFormInputViewModel> SecondaryFormInputs { get => _secondaryFormInputs; protected set => SetProperty(ref _secondaryFormInputs, value); }

        /// <summary>
        /// Dereferences the checkbox field, which stays null until Initialize has run.
        /// </summary>
        public bool IsOffNetwork => _formCheckboxViewModel.Value;

        public string FormTitle { get; protected set; }
        public string FormSubtitle { get; protected set; }

        public NewGeotechnicalAssetInitialDetailsFormViewModel(
            IMvxMessenger messenger,
            IPicklistsService picklistsService,
            IOffNetworkReasonsService offNetworkReasonsService,
            GeotechnicalAsset geotechnicalAsset)
        {
            _messenger = messenger;
            _picklistsService = picklistsService;
            _offNetworkReasonsService = offNetworkReasonsService;

            _geotechnicalAsset = geotechnicalAsset;

            FormTitle = "Initial details";
            FormSubtitle = "Locate asset";

            // At this point FormInputs is still the empty list, so the loop in the setter does
            // nothing. The inputs receive the flag later, in InitializeFormInputs.
            IsEditing = true;

            // IsValid is the command's can-execute check, so Next stays disabled until the inputs
            // pass validation.
            NextCommand = new MvxAsyncCommand(async () => await NextAsync(), IsValid);
            CancelCommand = new MvxAsyncCommand(async () => await CancelAsync());
        }

        public async Task Initialize()
        {
            // The checkbox's Value starts from the asset, so a flag that is already set shows as
            // ticked. The lambda writes the chosen value back to the asset.
            _formCheckboxViewModel = new FormCheckboxViewModel("Off-network", false, (value) =>
            {
                _geotechnicalAsset.IsOffNetwork = value;
            })
            {
                Value = _geotechnicalAsset.IsOffNetwork
            };

            FormInputs = new List<IFormInputViewModel>()
            {
                new FormPicklistViewModel(GeotechnicalPicklistGroup.TYPE.ToString(), _picklistsService, "Asset type", true, (value) =>  { _geotechnicalAsset.Type = value; })
                {
                    Value = _geotechnicalAsset.Type
                },
                _formCheckboxViewModel
            };

            // The reason input is secondary because IsValid counts it only while the asset is
            // off-network.
            SecondaryFormInputs = new List<IFormInputViewModel>()
            {
                new FormOffNetworkReasonViewModel(_offNetworkReasonsService, "Off-network reason", true, (value) => { _geotechnicalAsset.OffNetworkReason = value; })
                {
                    Value = _geotechnicalAsset.OffNetworkReason
                }
            };

            InitializeFormInputs();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system back button while this page is shown, so the user leaves the form
            // through Next or Cancel.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        private void InitializeFormInputs()
        {
            // Removing the handler before adding it keeps each input subscribed once if this runs
            // again over the same inputs.
            if (FormInputs != null)
            {
                foreach (var input in FormInputs)
                {
                    input.PropertyChanged -= InputPropertyChanged;
                }
            }

            foreach (var input in FormInputs)
            {
                input.IsEditing = IsEditing;
                input.PropertyChanged += InputPropertyChanged;
            }

            if (SecondaryFormInputs != null)
            {
                foreach (var input in SecondaryFormInputs)
                {
                    input.PropertyChanged -= InputPropertyChanged;
                }
            }

            foreach (var input in SecondaryFormInputs)
            {
                input.IsEditing = IsEditing;
                input.PropertyChanged += InputPropertyChanged;
            }
        }

        private bool IsValid()
        {
            bool inputsAreValid = FormInputs == null || FormInputs.All(input => input.IsValid);
            bool secondaryInputsAreValid = SecondaryFormInputs == null || SecondaryFormInputs.All(input => input.IsValid);

            // For example, take a valid type with an empty reason. With the checkbox clear this
            // returns true, and with it ticked it returns false.
            if (!IsOffNetwork) return inputsAreValid;

            return inputsAreValid && secondaryInputsAreValid;
        }

        private void InputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to IsValid re-query the command. Other property changes do not affect
            // whether Next is enabled.
            if (string.Equals(e.PropertyName, "IsValid"))
            {
                NextCommand?.RaiseCanExecuteChanged();
            }

            // This is an exact type match, so only an input whose runtime type is
            // FormCheckboxViewModel causes IsOffNetwork to be raised.
            if (sender.GetType() == typeof(FormCheckboxViewModel))
            {
                RaisePropertyChanged("IsOffNetwork");
            }
        }

        private async Task NextAsync()
        {
            foreach (var input in FormInputs)
            {
                input.Save();
            }

            // The secondary inputs are saved even when the checkbox is clear, so the reason
            // input's value is written to the asset either way.
            foreach (var input in SecondaryFormInputs)
            {
                input.Save();
            }

            // Published only after every Save call, so the message is sent after all inputs have
            // been saved.
            _messenger.Publish(new NextPageMessage(this));
        }

        private async Task CancelAsync()
        {
            _messenger.Publish(new CancelFormMessage(this));
        }
    }
}
