/*
 * Once loaded, the page takes its data context as the details view model and subscribes to its
 * size request, answering each request with the current rendered sizes of the DocumentDetails and
 * DetailsForm elements.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using MvvmCross.ViewModels;
using Windows.UI.Xaml.Navigation;
using Cydaria.Cobalt.App.ViewModels.Documents.ExistingDocument;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Commands;
using Windows.Devices.Portable;
using Windows.UI.Popups;
using MvvmCross;

namespace Cydaria.Cobalt.App.Views.UWP.Documents.ExistingDocument
{
    /// <summary>
    /// Represents the view showing the details of an existing document.
    /// </summary>
    [MvxViewFor(typeof(DocumentDetailsViewModel))]
    public sealed partial class DocumentDetailsView : Dialog.PageWithInteractions
    {
        private DocumentDetailsViewModel _viewModel;

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext holds another type.
            _viewModel = (DocumentDetailsViewModel) DataContext;
            _viewModel.SetImageWidthAndHeightEvent += SetWidthAndHeight;
        }

        private void SetWidthAndHeight()
        {
            // ActualWidth and ActualHeight are measured by layout, so they read zero before the
            // elements are first laid out.
            _viewModel.SetWidthAndHeight(DocumentDetails.ActualWidth, DocumentDetails.ActualHeight, DetailsForm.ActualHeight);
        }
    }
}
