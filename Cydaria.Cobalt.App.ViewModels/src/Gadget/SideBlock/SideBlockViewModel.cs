/*
 * Bindable model for a side block with a title, a height and commands to view a list and add a
 * record. The constructor sets every value once. Title, Height and CanAdd raise change
 * notifications when set later.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Logging;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Cydaria.Cobalt.App.Models;

namespace Cydaria.Cobalt.App.ViewModels.Gadget.SideBlock
{
    public class SideBlockViewModel : MvxNotifyPropertyChanged
    {
        private string _title;
        /// <summary>
        /// Both commands have private setters and are set only in the constructor, so they never
        /// raise a property-change notification.
        /// </summary>
        public IMvxAsyncCommand ViewListCommand { get; private set; }
        public IMvxAsyncCommand AddRecordCommand { get; private set; }
        private int _height;
        private bool _canAdd;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public int Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }

        public bool CanAdd
        {
            get => _canAdd;
            set => SetProperty(ref _canAdd, value);
        }

        public SideBlockViewModel(
            string title,
            int height,
            MvxAsyncCommand viewListCommand,
            MvxAsyncCommand addRecordCommand,
            bool canAdd = true)
        {
            Title = title;
            Height = height;
            ViewListCommand = viewListCommand;
            AddRecordCommand = addRecordCommand;
            CanAdd = canAdd;
        }
    }
}
