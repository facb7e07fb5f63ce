/*
 * Holds bindable footer text: a title plus primary and secondary lists of labels and values, each
 * raising a change notification through SetProperty when assigned.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Gadget.Footer
{
    public class FooterViewModel : MvxNotifyPropertyChanged
    {
        private string _title;
        /// <summary>
        /// The lists start empty rather than null, so a binding that reads them before any
        /// assignment gets an empty sequence.
        /// </summary>
        private List<string> _labels = new List<string>();
        private List<string> _values = new List<string>();
        private List<string> _labelsSecondary = new List<string>();
        private List<string> _valuesSecondary = new List<string>();

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// SetProperty notifies only when a different list instance is assigned; editing the
        /// current list in place raises no notification.
        /// </summary>
        public List<string> Labels
        {
            get => _labels;
            set => SetProperty(ref _labels, value);
        }

        public List<string> Values
        {
            get => _values;
            set => SetProperty(ref _values, value);
        }

        public List<string> LabelsSecondary
        {
            get => _labelsSecondary;
            set => SetProperty(ref _labelsSecondary, value);
        }

        public List<string> ValuesSecondary
        {
            get => _valuesSecondary;
            set => SetProperty(ref _valuesSecondary, value);
        }
    }
}
