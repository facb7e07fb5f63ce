/*
 * Collects a title and comments for the new package, then creates the package and downloads its
 * contents. Prepare keeps the NewPackageNavParam built by the earlier steps, and the form inputs
 * write straight into its Package object. SubmitAsync saves the package with a preset interruption
 * message and stamps the saved Id onto the chosen assets. It then runs the download and clears
 * that message only after the download succeeds. Messenger subscriptions carry progress text and
 * an error signal, and Dispose releases them along with the network-change subscription on each
 * exit path; the failure paths delete the package database and close the screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Models.Packages.NewPackage;
using Cydaria.Cobalt.App.Services.Exceptions;
using Cydaria.Cobalt.App.Services.InternetConnection;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Packages.NewPackage
{
    public class NewPackageDetailsViewModel : FormViewModel<NewPackageNavParam>
    {
        // --------------------------------------------------------------------------------
        // Private members
        // --------------------------------------------------------------------------------

        private readonly IPackagesService _packagesService;
        private readonly IInternetConnectionService _internetConnectionService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Set in Prepare; its Package, Extents and GeotechnicalAssets come from the earlier steps.
        /// </summary>
        private NewPackageNavParam _parameter;
        private Package _newPackage;
        /// <summary>
        /// The stored package returned by AddPackageAsync. Its Id links the assets to it, and the
        /// failure handlers delete its database.
        /// </summary>
        private Package _addedPackage;
        private readonly MvxSubscriptionToken _throwErrorMessageToken;
        private readonly MvxSubscriptionToken _updateTextMessageToken;

        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        /// <summary>
        /// Starting progress text, replaced by each UpdateTextMessage while the package downloads.
        /// </summary>
        private string _loadingText = "Downloading new package contents";

        public string LoadingText
        {
            get { return _loadingText; }
            set { SetProperty(ref _loadingText, value); }
        }

        // --------------------------------------------------------------------------------
        // Lifecycle
        // --------------------------------------------------------------------------------

        public NewPackageDetailsViewModel(IPackagesService packagesService,
            IInternetConnectionService internetConnectionService,
            IMvxNavigationService navigationService, IMvxMessenger messenger)
            : base(navigationService)
        {
            _packagesService = packagesService;
            _internetConnectionService = internetConnectionService;
            _messenger = messenger;

            IsEditing = true;
            FormTitle = "Create Package";
            FormSubtitle = "Package Details";
            _throwErrorMessageToken = _messenger.Subscribe<ThrowErrorMessage>(OnThrowNoInternetConnection);
            _updateTextMessageToken = _messenger.Subscribe<UpdateTextMessage>(OnUpdateText);
        }

        public override void Prepare(NewPackageNavParam parameter)
        {
            base.Prepare();

            _parameter = parameter;
            // This is the same object the form input setters write into, so the title and comments
            // typed later land on the parameter's package.
            _newPackage = _parameter.Package;

        }

        public override async Task SubmitAsync()
        {
            await base.SubmitAsync();

            // Re-reads the parameter's package, which is the object the inputs have been editing,
            // and adds the extents from the map step.
            _newPackage = _parameter.Package;
            _newPackage.Extents = _parameter.Extents;
            // The package is saved with this message first and the message is cleared only after a
            // full download, so a package whose download stops part way keeps the message in its
            // PackageErrorMessage.
            _newPackage.ErrorMessage = "!!! Package download has been interrupted. Some records might not have been completed downloaded!";
            _addedPackage = await _packagesService.AddPackageAsync(_newPackage);
            // Select is lazy: the Id is written onto each asset only when the sequence is
            // enumerated, for instance inside InitializePackage, and again on every later
            // enumeration. A null asset list stays null.
            _parameter.GeotechnicalAssets = _parameter.GeotechnicalAssets?.Select(asset =>
                {
                    asset.Package = _addedPackage.Id;
                    return asset;
                });
            // Switches on the loading state, with LoadingText shown, for the download below.
            IsLoading = true;
            try
            {
                // Without a connection, the thrown exception lands in the catch below, so the user
                // sees its message and the message callback deletes the saved package's database.
                if (!_internetConnectionService.IsNetworkConnected())
                {
                    throw ExceptionHandler.NoInternet();
                }
                // Paired with NetworkConnectionChangedUnsubscribe in Dispose.
                _internetConnectionService.NetworkConnectionChanged();

                await _packagesService.InitializePackage(_parameter);


                // Reached only after InitializePackage completes; the UTC stamp and the cleared
                // error together record a finished download.
                _addedPackage.InitialDownload = DateTime.UtcNow;
                _addedPackage.ErrorMessage = null;
                await _packagesService.UpdatePackageAsync(_addedPackage);

                // The subscriptions are released before navigating away, so no later message
                // reaches this view model.
                Dispose();

                await _navigationService.Navigate<PackagesViewModel>();
            }
            catch (Exception ex)
            {
                // Released first, so a ThrowErrorMessage arriving now cannot also delete the
                // database and close the screen.
                Dispose();

                var informationMessage = new InformationMessage
                {
                    Message = ex.Message,
                    Callback = () =>
                    {
                        // Runs when the message callback is invoked: removes the partly filled
                        // package's database and closes this screen.
                        _packagesService.DeleteDatabase(_addedPackage);
                        _navigationService.Close(this);
                    }
                };

                _informationInteraction.Raise(informationMessage);
            }
        }

        public override Task InitializeFormInputs()
        {
            // Both setters write into _newPackage, so Prepare must have run first. The Comments
            // input carries a StringLengthAttribute of 80 as its only extra validation.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormInputViewModel<string>("Package Title", true,
                    value => _newPackage.Title = value),
                new FormInputViewModel<string>("Comments", false,
                    value => _newPackage.Comments = value,
                    new List<ValidationAttribute>
                        {new StringLengthAttribute(80)}),
            };

            return Task.CompletedTask;
        }
        
        public override async Task CancelAsync()
        {
            await _navigationService.Navigate<PackagesViewModel>();
        }

        /// <summary>
        /// Abort driven by the messenger: the same cleanup as the failure callback in SubmitAsync,
        /// without showing a message.
        /// </summary>
        private void OnThrowNoInternetConnection(ThrowErrorMessage throwErrorMessage)
        {
            Dispose();
            _packagesService.DeleteDatabase(_addedPackage);
            _navigationService.Close(this);
        }

        private void OnUpdateText(UpdateTextMessage updateTextMessage)
        {
            LoadingText = updateTextMessage.Text;
            RaisePropertyChanged(() => LoadingText);
        }

        /// <summary>
        /// Private and not part of IDisposable; called on success, on failure and from
        /// OnThrowNoInternetConnection.
        /// </summary>
        private void Dispose()
        {
            _throwErrorMessageToken.Dispose();
            _updateTextMessageToken.Dispose();
            _internetConnectionService.NetworkConnectionChangedUnsubscribe();
        }
    }
}
