/*
 * Lets a user place a new inventory item on a map. A tap on the map becomes a decimal point that
 * is passed to the view model, which then shows a popup for that point. Every shape is drawn into
 * one sketch overlay as a graphic with its own symbol: the GPS marker, picked and snapped
 * crosshairs, segment lines, the item's offset line and the parent line. Points reach map geometry
 * through JSON and lines through WKT. Clearing resets the overlay and the view model's location
 * together, and leaving the page detaches the tap handler.
 */
using System;
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Newtonsoft.Json;
using RoutedEventArgs = Windows.UI.Xaml.RoutedEventArgs;

namespace Cydaria.Cobalt.App.Views.UWP.InventoryItems.NewInventoryItem
{
    [MvxViewFor(typeof(NewInventoryItemViewModel))]
    public sealed partial class NewInventoryItemView : PageWithInteractions
    {
        /// <summary>
        /// One overlay holds every sketch graphic. Clear_Click and DisplayGraphics both empty it
        /// entirely, and DisplayGps finds its earlier marker by comparing each graphic's symbol
        /// with _gpsLocationSymbol.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;
        private readonly SimpleMarkerSymbol _pickedXSymbol;
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;
        private readonly SimpleMarkerSymbol _snappedXSymbol;
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;
        private readonly SimpleLineSymbol _lineSymbol;
        private readonly SimpleLineSymbol _assetLineSymbol;
        private readonly SimpleLineSymbol _inventoryItemLineSymbol;
        private readonly SimpleLineSymbol _iamsSegmentSymbol;

        private NewInventoryItemViewModel _viewModel;

        protected override void OnNavigatingFrom(Windows.UI.Xaml.Navigation.NavigatingCancelEventArgs e)
        {
            // Detaching the tap handler on the way out stops later map taps from reaching this
            // page's view model after navigation away.
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // The overlay and the view model's stored location are cleared together, so the map
            // does not keep showing a point the view model has dropped.
            _sketchOverlay.Graphics.Clear();
            _viewModel.ClearLocation();
        }

        private void ZoomIn()
        {
            // A smaller scale denominator shows less ground, so subtracting 1000 zooms in: at
            // 1:5000 the target becomes 1:4000.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            // Adding the same fixed step zooms out, so at 1:5000 the target becomes 1:6000.
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }

        private void DisplayGps()
        {
            // The earlier GPS marker is found by its symbol and removed first, so repeated calls
            // replace the marker instead of stacking copies.
            var graphic = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);

            if (graphic != null)
            {
                _sketchOverlay.Graphics.Remove(graphic);
            }

            // Both GPS coordinates must hold values here, because reading Value on an empty one
            // throws.
            var easting = _viewModel.CurrentPoint.GpsEasting.Value;
            var northing = _viewModel.CurrentPoint.GpsNorthing.Value;
            var gpsPoint = GetEsriPoint(easting, northing);
            DisplayGeometry(gpsPoint, _gpsLocationSymbol);
        }

        private void GetLocationFromGps_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.OnGetLocationFromGpsClicked();
        }

        private async void OnMapViewTapped(object sender, GeoViewInputEventArgs geoViewEventArgs)
        {
            var mapPoint = geoViewEventArgs.Location;
           
            // The tapped map coordinates are doubles and are cast to decimal to fit the model's
            // point type.
            var selectedPoint = new SimplePointGeometry((decimal)mapPoint.X, (decimal)mapPoint.Y);

            // The picked point is handed to the view model before the popup is awaited, so the
            // view model already holds the new point when its popup is shown.
            _viewModel.OnPickedPointChange(selectedPoint);
            await _viewModel.DisplayPopup(selectedPoint);
        }

        private Esri.ArcGISRuntime.Geometry.Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            var point = new SimplePointGeometry(easting, northing);
            // The point is serialized with Newtonsoft and parsed by the runtime's
            // Geometry.FromJson, so this works only while SimplePointGeometry's serialized shape
            // is one that FromJson accepts.
            return Geometry.FromJson(JsonConvert.SerializeObject(point));
        }

        private Esri.ArcGISRuntime.Geometry.Geometry GetEsriLineString(string wktString)
        {
            // The callers below pass ToString output of the model's geometries. The model type
            // parses that text and exposes the result as a Polyline.
            var lineString = new SimpleLineStringGeometry(wktString);
            return lineString.Polyline;
        }
        
        /// <summary>
        /// Redraws the whole sketch from one set of graphics, drawing each part only when it is
        /// non-null. Parts are added in order: the segment, then start, mid and end, then the item
        /// line, and last the parent line.
        /// </summary>
        private void DisplayGraphics(NewObjectGraphics itemGraphics)
        {
            // Clear the existing sketch
            _sketchOverlay.Graphics.Clear();
            
            // Display the IAMS segment
            if (itemGraphics.iamsSegment != null)
            {
                var iamsSegmentEsri = GetEsriLineString(itemGraphics.iamsSegment.ToString());
                DisplayGeometry(iamsSegmentEsri, _iamsSegmentSymbol);
            }
            
            // Add the start picked crosshairs
            if (itemGraphics.startPickedPoint != null)
            {
                // Start and mid picked points use the X symbol, while the end uses the cross
                // symbol, which sets the end apart from the other two.
                var startPickedPointEsri = GetEsriPoint(itemGraphics.startPickedPoint.GpsEasting.Value, itemGraphics.startPickedPoint.GpsNorthing.Value);
                DisplayGeometry(startPickedPointEsri, _pickedXSymbol);
            }
            
            // Add the start snapped crosshairs
            // And start segment
            if (itemGraphics.startSnappedPoint != null)
            {
                var startSnappedPointEsri = GetEsriPoint(itemGraphics.startSnappedPoint.GpsEasting.Value, itemGraphics.startSnappedPoint.GpsNorthing.Value);
                // Each snapped point carries its own line geometry, and that line is added before
                // the snapped marker.
                var startSegmentEsri = GetEsriLineString(itemGraphics.startSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(startSegmentEsri, _lineSymbol);
                DisplayGeometry(startSnappedPointEsri, _snappedXSymbol);
            }
            
            // Add the mid picked crosshairs
            if (itemGraphics.midPickedPoint != null)
            {
                var midPickedPointEsri = GetEsriPoint(itemGraphics.midPickedPoint.GpsEasting.Value, itemGraphics.midPickedPoint.GpsNorthing.Value);
                DisplayGeometry(midPickedPointEsri, _pickedXSymbol);
            }

            // Add the mid snapped crosshairs
            // And mid segment
            if (itemGraphics.midSnappedPoint != null)
            {
                var midSnappedPointEsri = GetEsriPoint(itemGraphics.midSnappedPoint.GpsEasting.Value, itemGraphics.midSnappedPoint.GpsNorthing.Value);
                var midSegmentEsri = GetEsriLineString(itemGraphics.midSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(midSegmentEsri, _lineSymbol);
                DisplayGeometry(midSnappedPointEsri, _snappedXSymbol);
            }
            
            // Add the end picked crosshairs
            if (itemGraphics.endPickedPoint != null)
            {
                var endPickedPointEsri = GetEsriPoint(itemGraphics.endPickedPoint.GpsEasting.Value, itemGraphics.endPickedPoint.GpsNorthing.Value);
                DisplayGeometry(endPickedPointEsri, _pickedCrossSymbol);
            }

            // Add the end snapped crosshairs
            // And end segment
            if (itemGraphics.endSnappedPoint != null)
            {
                var endSnappedPointEsri = GetEsriPoint(itemGraphics.endSnappedPoint.GpsEasting.Value, itemGraphics.endSnappedPoint.GpsNorthing.Value);
                var endSegmentEsri = GetEsriLineString(itemGraphics.endSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(endSegmentEsri, _lineSymbol);
                DisplayGeometry(endSnappedPointEsri, _snappedCrossSymbol);
            }
            
            // Display the inventory item line
            if (itemGraphics.offset != null && itemGraphics.offset.GetType() == typeof(NetTopologySuite.Geometries.LineString))
            {
                var inventoryItemLine = GetEsriLineString(itemGraphics.offset.ToString());
                DisplayGeometry(inventoryItemLine, _inventoryItemLineSymbol);
            }

            
            // Display the parent line
            if (itemGraphics.parentGeometry != null)
            {
                var parentLine = GetEsriLineString(itemGraphics.parentGeometry.ToString());
                DisplayGeometry(parentLine, _assetLineSymbol);
            }
        }

        private void DisplayGeometry(Geometry geometry, Symbol symbol)
        {
            // Each shape becomes a new graphic appended to the sketch overlay, and nothing here
            // removes or replaces an earlier one.
            _sketchOverlay.Graphics.Add(new Esri.ArcGISRuntime.UI.Graphic(geometry, symbol));
        }
    }
}
