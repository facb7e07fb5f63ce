/*
 * Drives a map page for editing an inventory item's locations. A tap on the map becomes a
 * SimplePointGeometry that goes to the view model, which then shows a popup. Picked and snapped
 * points, their connecting lines, the segment, the offset line and the parent geometry are all
 * drawn into one sketch overlay. Coordinates become Esri geometry by serialising a point to JSON
 * and parsing it with Geometry.FromJson, or by building a polyline from WKT text. The tap handler
 * is detached when the user navigates away.
 */
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Navigation;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using LineString = NetTopologySuite.Geometries.LineString;

namespace Cydaria.Cobalt.App.Views.UWP.InventoryItems.ExistingInventoryItem
{
    [MvxViewFor(typeof(EditInventoryItemLocationsViewModel))]
    public sealed partial class EditInventoryItemLocationsView : PageWithInteractions
    {
        /// <summary>
        /// Holds every graphic this page draws; both Clear_Click and DisplayGraphics empty it
        /// completely.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;
        /// <summary>
        /// DisplayGps finds the previous GPS marker by comparing symbol references, so this
        /// instance must not be shared with any other kind of graphic.
        /// </summary>
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;
        private readonly SimpleMarkerSymbol _pickedXSymbol;
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;
        private readonly SimpleMarkerSymbol _snappedXSymbol;
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;
        private readonly SimpleLineSymbol _lineSymbol;
        private readonly SimpleLineSymbol _assetLineSymbol;
        private readonly SimpleLineSymbol _inventoryItemLineSymbol;
        private readonly SimpleLineSymbol _iamsSegmentSymbol;

        /// <summary>
        /// The handlers use this without a null check, so it has to be assigned before any map tap
        /// or button click arrives.
        /// </summary>
        private EditInventoryItemLocationsViewModel _viewModel;

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Removes the tap subscription so the map stops calling into a page that is no longer
            // shown.
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // Clears both the drawn graphics and the view model's location so the map and the
            // model stay in step.
            _sketchOverlay.Graphics.Clear();
            _viewModel.ClearLocation();
        }
        
        private void ZoomIn()
        {
            // Map scale is a denominator, so lowering it zooms in: 1:5000 becomes 1:4000. The
            // returned task is not awaited, so the method returns before the view has changed.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }
        
        private void DisplayGps()
        {
            // Only the first graphic with the GPS symbol is removed, so at most one GPS marker
            // remains as long as each marker is added through this method.
            var existingGpsGraphic = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);

            if (existingGpsGraphic != null)
            {
                _sketchOverlay.Graphics.Remove(existingGpsGraphic);
            }

            // The ! and .Value throw if the current point has no GPS easting or northing, so both
            // values must be set before this runs.
            var point = GetEsriPoint(_viewModel.CurrentPoint.GpsEasting!.Value, _viewModel.CurrentPoint.GpsNorthing!.Value);
            DisplayGeometry(point, _gpsLocationSymbol);
        }

        private void GetLocationFromGps_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.OnGetLocationFromGpsClicked();
        }
        
        private async void OnMapViewTapped(object sender, GeoViewInputEventArgs geoViewEventArgs)
        {
            var point = geoViewEventArgs.Location;
            // Esri gives doubles; they are cast to decimal to fit SimplePointGeometry. The cast
            // throws OverflowException for NaN or out-of-range values.
            var simplePoint = new SimplePointGeometry((decimal) point.X, (decimal) point.Y);
            _viewModel.OnPickedPointChange(simplePoint);

            // The view model gets the new picked point before the popup is shown, so the popup
            // works from the tapped location.
            await _viewModel.DisplayPopup(simplePoint);
        }
        
        /// <summary>
        /// The point is round-tripped through JSON, so the JSON form of SimplePointGeometry must be
        /// one that Geometry.FromJson can parse.
        /// </summary>
        private Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            var point = new SimplePointGeometry(easting, northing);
            var pointString = JsonConvert.SerializeObject(point);
            return Geometry.FromJson(pointString);
        }
        
        private Geometry GetEsriPoint(string wktString)
        {
            var point = new SimplePointGeometry(wktString);
            var pointString = JsonConvert.SerializeObject(point);
            return Geometry.FromJson(pointString);
        }
        
        private Geometry GetEsriLineString(string wktString)
        {
            // Parses the text as WKT and returns the polyline that SimpleLineStringGeometry builds
            // from it.
            var lineString = new SimpleLineStringGeometry(wktString);
            return lineString.Polyline;
        }
        
        private void DisplayGraphics(NewObjectGraphics itemGraphics)
        {
            // The overlay is emptied first, so each call replaces the whole picture, including any
            // GPS marker drawn earlier.
            _sketchOverlay.Graphics.Clear();

            if (itemGraphics.iamsSegment != null)
            {
                var iamsSegment = GetEsriLineString(itemGraphics.iamsSegment.ToString());
                DisplayGeometry(iamsSegment, _iamsSegmentSymbol);
            }

            if (itemGraphics.startPickedPoint != null)
            {
                // Start and mid picked points use the X symbol and the end point uses the cross,
                // so the two ends can be told apart.
                var startPickedPoint = GetEsriPoint(itemGraphics.startPickedPoint.GpsEasting!.Value, itemGraphics.startPickedPoint.GpsNorthing!.Value);
                DisplayGeometry(startPickedPoint, _pickedXSymbol);
            }

            if (itemGraphics.startSnappedPoint != null)
            {
                var startSnappedPoint = GetEsriPoint(itemGraphics.startSnappedPoint.GpsEasting!.Value, itemGraphics.startSnappedPoint.GpsNorthing!.Value);
                // The line stored with the snapped point is added before the snapped marker, so
                // the marker comes after the line in the overlay.
                var startLineIntersection = GetEsriLineString(itemGraphics.startSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(startLineIntersection, _lineSymbol);
                DisplayGeometry(startSnappedPoint, _snappedXSymbol);
            }

            if (itemGraphics.midPickedPoint != null)
            {
                var midPickedPoint = GetEsriPoint(itemGraphics.midPickedPoint.GpsEasting!.Value, itemGraphics.midPickedPoint.GpsNorthing!.Value);
                DisplayGeometry(midPickedPoint, _pickedXSymbol);
            }
	        
            if (itemGraphics.midSnappedPoint != null)
            {
                var midSnappedPoint = GetEsriPoint(itemGraphics.midSnappedPoint.GpsEasting!.Value, itemGraphics.midSnappedPoint.GpsNorthing!.Value);
                var midLineIntersection = GetEsriLineString(itemGraphics.midSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(midLineIntersection, _lineSymbol);
                DisplayGeometry(midSnappedPoint, _snappedXSymbol);
            }
            
            if (itemGraphics.endPickedPoint != null)
            {
                var endPickedPoint = GetEsriPoint(itemGraphics.endPickedPoint.GpsEasting!.Value, itemGraphics.endPickedPoint.GpsNorthing!.Value);
                DisplayGeometry(endPickedPoint, _pickedCrossSymbol);
            }

            if (itemGraphics.endSnappedPoint != null)
            {
                var endSnappedPoint = GetEsriPoint(itemGraphics.endSnappedPoint.GpsEasting!.Value, itemGraphics.endSnappedPoint.GpsNorthing!.Value);
                var endLineIntersection = GetEsriLineString(itemGraphics.endSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(endLineIntersection, _lineSymbol);
                DisplayGeometry(endSnappedPoint, _snappedCrossSymbol);
            }
	        
            // The type test also rejects null and any other geometry type, so only a
            // NetTopologySuite LineString offset is drawn.
            if (itemGraphics.offset is LineString)
            {
                var lineString = GetEsriLineString(itemGraphics.offset.ToString());
                DisplayGeometry(lineString, _inventoryItemLineSymbol);
            }
    
            if (itemGraphics.parentGeometry != null)
            {
                // The parent geometry is already text, so it goes to the WKT parser without a
                // ToString call.
                var asset = GetEsriLineString(itemGraphics.parentGeometry);
                DisplayGeometry(asset, _assetLineSymbol);
            }
        }

        private void DisplayGeometry(Geometry geometry, Symbol symbol)
        {
            // Each call adds a new Graphic and never checks for duplicates, so callers remove or
            // clear older graphics themselves.
            _sketchOverlay.Graphics.Add(new Graphic(geometry, symbol));
        }
    }
}
