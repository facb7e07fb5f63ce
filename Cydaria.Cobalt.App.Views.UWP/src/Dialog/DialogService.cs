using System;
using System.Threading.Tasks;
using Windows.Devices.Portable;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Controls;

namespace Cydaria.Cobalt.App.Views.UWP.Dialog
{
    /// <summary>
    /// Represents a service to handle any interaction with dialogues.
    /// </summary>
    public static class DialogService
    {
        /// <summary>
        /// Shared by both dialog methods, so only one dialog of either kind is open at a time; a
        /// call made while it is set returns at once and its callback never runs.
        /// </summary>
        private static bool _alreadyShowingDialog;

        /// <summary>
        /// Shows an information dialog only if another dialog is not currently opened.
        /// </summary>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="message">The message of the dialog.</param>
        /// <param name="okText">The text of the ok button.</param>
        /// <param name="callBack">The method to be called upon clicking the ok button.</param>
        public static async Task ShowInformationDialog(string title, string message, string okText, Action callBack = null)
        {
            // Prevent the dialog box from opening twice
            if (_alreadyShowingDialog)
                return;
            _alreadyShowingDialog = true;

            // The flag is set before this await so that a second call made during the delay is
            // already turned away.
            await TryHideInputPane();

            // Create dialog
            var dialogContent = new DialogViewModel()
            {
                Title = title,
                ContentText = message,
                CloseButtonText = okText
            };
            var dialog = new InformationDialog()
            {
                DataContext = dialogContent,
            };

            // Show dialog
            try
            {
                await dialog.ShowAsync();

                // Implement any method to be called
                callBack?.Invoke();
            }
            finally
            {
                // Cleared only after the callback has run, so a dialog requested from inside the
                // callback is ignored.
                _alreadyShowingDialog = false;
            }
        }

        /// <summary>
        /// Shows a question dialog only if another dialog is not currently opened.
        /// </summary>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="message">The message of the dialog.</param>
        /// <param name="okText">The text of the first button.</param>
        /// <param name="cancelText">The text of the second button.</param>
        /// <param name="responseCallback">The method to be called upon clicking an option.</param>
        public static async Task ShowConfirmationDialog(string title, string message, string okText, string cancelText, Action<bool> responseCallback)
        {
            // Prevent the dialog box from opening twice
            if (_alreadyShowingDialog)
                return;
            // Set before any await, so two calls on the UI thread cannot both get past the check.
            _alreadyShowingDialog = true;

            await TryHideInputPane();

            // Create new dialog
            var dialogContent = new DialogViewModel()
            {
                Title = title,
                ContentText = message,
                PrimaryButtonText = okText,
                CloseButtonText = cancelText,
            };
            var dialog = new QuestionDialog()
            {
                DataContext = dialogContent,
            };

            // Show dialog
            try
            {
                var response = await dialog.ShowAsync();

                // Implement response method with result
                responseCallback?.Invoke(response == ContentDialogResult.Primary);
            }
            finally
            {
                // Cleared even if ShowAsync or the callback throws, so later dialog requests can
                // still be shown.
                _alreadyShowingDialog = false;
            }
        }

        private static Task TryHideInputPane()
        {
            InputPane.GetForCurrentView().TryHide();

            // The fixed 200 ms pause gives the keyboard time to close before the dialog is laid
            // out; the flag stays set for the whole wait.
            return Task.Delay(200);
        }
    }
}
