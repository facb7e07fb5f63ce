/*
 * Holds the display state for a map legend: whether it is shown, a title that defaults to
 * "Legend", and the ArcGIS layer collection it describes. All three raise change notifications.
 */
using Esri.ArcGISRuntime.Mapping;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Legend
{
    public class LegendViewModel : MvxNotifyPropertyChanged
    {
        private bool _showLegend;
        private string _title = "Legend";
        private LayerCollection _layerCollection = new LayerCollection();

        public bool ShowLegend
        {
            get => _showLegend;
            set => SetProperty(ref _showLegend, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public LayerCollection LayerCollection
        {
            get => _layerCollection;
            set => SetProperty(ref _layerCollection, value);
        }

        public LegendViewModel(LayerCollection layerCollection)
        {
            // Replaces the empty starting collection with the one passed in, and a null argument
            // is stored as null.
            LayerCollection = layerCollection;
        }
    }
}
