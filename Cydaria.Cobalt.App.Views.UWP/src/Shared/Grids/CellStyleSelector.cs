/*
 * Colours cells by each row's inspection status: a grid asks for a style per cell, and the row's
 * status text picks one of four Rectangle fill styles built once in the constructor. The same four
 * Style objects are returned for every cell.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Microsoft.UI.Xaml.Controls;
using Telerik.UI.Xaml.Controls.Grid;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace Cydaria.Cobalt.App.Views.UWP.Shared.Grids
{
    public class CellStyleSelector : StyleSelector
    {
        /// <summary>
        /// Each style targets Rectangle and sets only Fill, so it fits a cell decoration drawn as a
        /// rectangle.
        /// </summary>
        private readonly Style _redStyle;
        private readonly Style _orangeStyle;
        private readonly Style _blueStyle;
        private readonly Style _greenStyle;

        public CellStyleSelector()
        {
            _redStyle = new Style(typeof(Rectangle));
            _redStyle.Setters.Add(new Setter(Shape.FillProperty, new SolidColorBrush(Colors.Tomato)));
            _orangeStyle = new Style(typeof(Rectangle));
            _orangeStyle.Setters.Add(new Setter(Shape.FillProperty, new SolidColorBrush(Colors.Orange)));
            _blueStyle = new Style(typeof(Rectangle));
            _blueStyle.Setters.Add(new Setter(Shape.FillProperty, new SolidColorBrush(Colors.LightBlue)));
            _greenStyle = new Style(typeof(Rectangle));
            _greenStyle.Setters.Add(new Setter(Shape.FillProperty, new SolidColorBrush(Colors.LightGreen)));
        }

        /// <summary>
        /// Tests the status in a fixed order and returns on the first match.
        /// </summary>
        protected override Style SelectStyleCore(object item, DependencyObject container)
        {
            // Expects item to be a DataGridCellInfo whose Item is a GeotechnicalAssetSummary; any
            // other input leaves row null, and the next line dereferences it.
            var row = (item as DataGridCellInfo).Item as GeotechnicalAssetSummary;
            // InspectionStatus is held as text and compared with the enum member's name, so the
            // match is exact and case-sensitive: "INSPECTION_STATUS_NOT_COMPLETED" gives blue,
            // "inspection_status_not_completed" falls through to green.
            if (row.InspectionStatus == InspectionStatus.INSPECTION_STATUS_NOT_COMPLETED.ToString()) return _blueStyle;
            if (row.InspectionStatus == InspectionStatus.INSPECTION_STATUS_COMPLETED_WITH_ACTION.ToString()) return _redStyle;
            if (row.InspectionStatus == InspectionStatus.INSPECTION_STATUS_COMPLETED_WITH_NO_ACTION.ToString()) return _orangeStyle;
            // Any other text, including null or a status not listed above, gives green.
            return _greenStyle;
        }
    }
}
