/*
 * Links a Telerik data grid to a GridViewModel held in DataContext. Selection changes go to the
 * view model. Once binding completes, the view model can raise select-all and deselect-all events,
 * a default sort is applied if none exists, and the "InspectionStatus" column gets coloured cells.
 * Each handler casts DataContext, so it must be a GridViewModel.
 */
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Microsoft.Xaml.Interactivity;
using System.Linq;
using Telerik.Data.Core;
using Telerik.UI.Xaml.Controls.Data;
using Telerik.UI.Xaml.Controls.Grid;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;

namespace Cydaria.Cobalt.App.Views.UWP.Shared.Grids
{
    public sealed partial class GridControl : UserControl
    {
        public GridControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the grid's own SelectedItems collection to the view model on every change.
        /// </summary>
        private void Grid_SelectionChanged(object sender, DataGridSelectionChangedEventArgs e)
        {
            ((GridViewModel)DataContext).SelectedItems = DataGrid.SelectedItems;
        }

        /// <summary>
        /// Each completed binding adds both handlers again; nothing here removes them.
        /// </summary>
        private void Grid_DataBindingComplete(object sender, DataBindingCompleteEventArgs e)
        {
            ((GridViewModel)DataContext).SelectAllEvent += Grid_SelectAll;
            ((GridViewModel)DataContext).DeselectAllEvent += Grid_DeselectAll;

            // The default sort is added only when there is no sort descriptor yet, so a sort
            // already on the grid is kept across rebinds.
            if (((GridViewModel)DataContext).DefaultSortColumn != null && DataGrid.SortDescriptors.Any() == false)
            {
                // A column named "Default" sorts descending; any other name, e.g. "Name", sorts
                // ascending.
                SortOrder order = ((GridViewModel)DataContext).DefaultSortColumn == "Default" ? SortOrder.Descending : SortOrder.Ascending;
                DataGrid.SortDescriptors.Add(new PropertySortDescriptor()
                {
                    PropertyName = ((GridViewModel)DataContext).DefaultSortColumn,
                    SortOrder = order,
                });
            }

            // Finds the column by its header text, not its property name; if there is none, the
            // method stops with no decoration.
            var inspectionStatusColumn = DataGrid.Columns.FirstOrDefault(c => c.Header.ToString() == "InspectionStatus");
            if (inspectionStatusColumn == null) return;
            inspectionStatusColumn.CellDecorationStyleSelector = new CellStyleSelector();

        }

        /// <summary>
        /// Runs when the view model raises SelectAllEvent.
        /// </summary>
        private void Grid_SelectAll()
        {
            DataGrid.SelectAll();
        }

        /// <summary>
        /// Runs when the view model raises DeselectAllEvent.
        /// </summary>
        private void Grid_DeselectAll()
        {
            DataGrid.DeselectAll();
        }
    }
}
