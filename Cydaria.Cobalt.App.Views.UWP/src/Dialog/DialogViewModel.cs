namespace Cydaria.Cobalt.App.Views.UWP.Dialog
{
    /// <summary>
    /// Represents the data context for a ContentDialog.
    /// </summary>
    public class DialogViewModel
    {
        public string Title { get; set; }
        /// <summary>
        /// Set only for question dialogs; information dialogs show just the close button.
        /// </summary>
        public string PrimaryButtonText { get; set; }
        public string CloseButtonText { get; set; }
        public string ContentText { get; set; }
    }
}
