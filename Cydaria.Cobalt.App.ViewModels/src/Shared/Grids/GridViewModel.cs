/*
 * Backs a data grid with bindable properties for the items source, the selected items, the
 * selection mode and a default sort column. The view model holds no grid itself, so SelectAll and
 * DeselectAll only raise events for a listening view to act on. When the view appears, the system
 * back button is hidden.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Cydaria.Cobalt.App.Models;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Grids
{
    public class GridViewModel : MvxViewModel
    {
        private IEnumerable _itemsSource;
        /// <summary>
        /// Starts as an empty collection rather than null, so bindings can add to it straight away.
        /// </summary>
        private ObservableCollection<object> _selectedItems = new ObservableCollection<object>();
        private SelectionMode _selectionMode = SelectionMode.Multiple;
        private string _defaultSortColumn;

        public delegate void SelectAllAction();

        public delegate void DeselectAllAction();

        public event SelectAllAction SelectAllEvent;

        public event DeselectAllAction DeselectAllEvent;

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set => SetProperty(ref _itemsSource, value);
        }

        public ObservableCollection<object> SelectedItems
        {
            get => _selectedItems;
            set => SetProperty(ref _selectedItems, value);
        }

        public SelectionMode SelectionMode
        {
            get => _selectionMode;
            set => SetProperty(ref _selectionMode, value);
        }

        public string DefaultSortColumn
        {
            get => _defaultSortColumn;
            set => SetProperty(ref _defaultSortColumn, value);
        }

        public GridViewModel()
        {
        }

        public void SelectAll()
        {
            // With no subscriber, nothing happens.
            SelectAllEvent?.Invoke();
        }

        public void DeselectAll()
        {
            DeselectAllEvent?.Invoke();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }
    }
}
