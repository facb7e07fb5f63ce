/*
 * Holds what one row of a contents list displays: a title, a command that opens those contents,
 * and optional item, warning and error counts, each raising change notifications when set. The
 * constructor works out the three show flags once from the counts it is given. Setting a count
 * later does not update its flag, so a caller that changes a count must also set the matching
 * flag.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Contents
{
    public class ContentsItemViewModel : MvxNotifyPropertyChanged
    {
        private string _contentTitle;
        private int? _contentCount;
        private bool _showContentCount;
        private bool? _showWarning;
        private int? _warningCount;
        private bool? _showError;
        private int? _errorCount;

        public IMvxAsyncCommand ViewContentsCommand { get; private set; }

        public string ContentTitle
        {
            get => _contentTitle;
            set => SetProperty(ref _contentTitle, value);
        }

        public int? ContentCount
        {
            get => _contentCount;
            set => SetProperty(ref _contentCount, value);
        }

        public bool ShowContentCount
        {
            get => _showContentCount;
            set => SetProperty(ref _showContentCount, value);
        }

        public bool? ShowWarningCount
        {
            get => _showWarning;
            set => SetProperty(ref _showWarning, value);
        }

        public int? WarningCount
        {
            get => _warningCount;
            set => SetProperty(ref _warningCount, value);
        }

        public bool? ShowErrorCount
        {
            get => _showError;
            set => SetProperty(ref _showError, value);
        }

        public int? ErrorCount
        {
            get => _errorCount;
            set => SetProperty(ref _errorCount, value);
        }

        public ContentsItemViewModel(string contentTitle, MvxAsyncCommand viewContentsCommand, int? contentCount = null, int? warningCount = null, int? errorCount = null)
        {
            ContentTitle = contentTitle;
            ViewContentsCommand = viewContentsCommand;
            ContentCount = contentCount;
            // Any non-null count is shown, zero included, while the warning and error flags below
            // need a count above zero. For example, contentCount 0 shows "0", but warningCount 0
            // hides the warning count.
            ShowContentCount = ContentCount != null;
            // A null warning count compares as not greater than zero, so both null and 0 leave the
            // flag false.
            ShowWarningCount = warningCount != null && warningCount > 0;
            WarningCount = warningCount;
            ShowErrorCount = errorCount != null && errorCount > 0;
            ErrorCount = errorCount;
        }
    }
}
