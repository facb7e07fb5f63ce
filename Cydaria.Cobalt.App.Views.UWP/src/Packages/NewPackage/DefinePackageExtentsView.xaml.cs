/*
 * Lets the user sketch a polygon on the map and passes it to the view model as package extents.
 * The sketch editor starts once the view model's map has loaded. From then on, each geometry
 * change writes the polygon as JSON to the view model, or null when the polygon is incomplete.
 * Leaving the page unsubscribes from changes and stops the editor.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.ViewModels.Packages.NewPackage;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using MvvmCross.Platforms.Uap.Views;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Navigation;

namespace Cydaria.Cobalt.App.Views.UWP.Packages.NewPackage
{
    [MvxViewFor(typeof(DefinePackageExtentsViewModel))]
    public sealed partial class DefinePackageExtentsView : PageWithInteractions
    {
        private GraphicsOverlay _sketchOverlay;
        private DefinePackageExtentsViewModel _viewModel;

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs navigatingCancelEventArgs)
        {
            MapView.SketchEditor.GeometryChanged -= UpdateGeometry;
            MapView.SketchEditor.Stop();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            MapView.SketchEditor.ClearGeometry();
        }

        private async void OnMapLoaded(object sender, EventArgs eventArgs)
        {
            // Unsubscribing first means a later Loaded event cannot start the editor or subscribe
            // UpdateGeometry a second time.
            _viewModel.Map.Loaded -= OnMapLoaded;

            await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
            {
                InitialiseEditor();
            });
        }

        private void ZoomIn()
        {
            // Steps down by 200000 above that scale and by 5000 otherwise, so 300000 becomes
            // 100000 and 10000 becomes 5000. Below 6250 the scale is left alone.
            if (MapView.MapScale >= 6250)
            {
                var newScale = MapView.MapScale > 200000 ? MapView.MapScale - 200000 : MapView.MapScale - 5000;

                MapView.SetViewpointScaleAsync(newScale);
            }
        }

        private void ZoomOut()
        {
            // Steps up by 5000 below 200000 and by 200000 from there on, so 150000 becomes 155000
            // and 200000 becomes 400000.
            if (MapView.MapScale <= 7000000)
            {
                var newScale = MapView.MapScale < 200000 ? MapView.MapScale + 5000 : MapView.MapScale + 200000;

                MapView.SetViewpointScaleAsync(newScale);
            }
        }

        private void InitialiseEditor()
        {
            MapView.SketchEditor.GeometryChanged += UpdateGeometry;

            MapView.SketchEditor.StartAsync(SketchCreationMode.Polygon, true);
        }

        private void UpdateGeometry(object sender, GeometryChangedEventArgs geometryEventArgs)
        {
            var poly = (Polygon)geometryEventArgs.NewGeometry;
            var part = poly?.Parts.FirstOrDefault();

            // Only the first part is checked, and it needs at least three points. A cleared or
            // two-point sketch gives a null or false comparison, which sets PackageExtents to
            // null.
            _viewModel.PackageExtents = part?.PointCount >= 3 ? geometryEventArgs.NewGeometry.ToJson() : null;
        }
    }
}
