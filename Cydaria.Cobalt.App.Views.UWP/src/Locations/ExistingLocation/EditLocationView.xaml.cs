/*
 * Lets the user edit where an existing entity sits on a map, drawing picked points, snapped
 * points, their link lines, candidate snap points, the parent's geometry and an offset line on a
 * single sketch overlay. A map tap becomes a SimplePointGeometry that goes to the view model, and
 * a popup follows. The tap handler is detached when the page is left. Points become ArcGIS
 * geometry through a JSON round trip of SimplePointGeometry, and line strings through
 * SimpleLineStringGeometry's Polyline. DisplayGraphics wipes the overlay and redraws everything in
 * a fixed order, so graphics added later are drawn over earlier ones.
 */
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.App.Services;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingLocation;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Colors = Windows.UI.Colors;

namespace Cydaria.Cobalt.App.Views.UWP.Locations.ExistingLocation
{
    [MvxViewFor(typeof(EditLocationViewModel))]
    public sealed partial class EditLocationView : PageWithInteractions
    {
        /// <summary>
        /// The only overlay this page draws on. DisplayGeometry adds to it, while DisplayGraphics
        /// and Clear_Click empty it, which also removes the GPS marker.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;

        /// <summary>
        /// DisplayGps finds the existing GPS graphic by comparing against this exact symbol
        /// instance, so no other graphic may use it.
        /// </summary>
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;
        /// <summary>
        /// The X marks picked start and mid points, the cross marks a picked end point, and the
        /// square marks an inventory-item parent that is a point.
        /// </summary>
        private readonly SimpleMarkerSymbol _pickedXSymbol;
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;
        private readonly SimpleMarkerSymbol _pickedSquareSymbol;

        /// <summary>
        /// Snapped symbols mark the chosen snap point. The "possible" variants mark other
        /// candidates, X for start and cross for end.
        /// </summary>
        private readonly SimpleMarkerSymbol _snappedXSymbol;
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;
        private readonly SimpleMarkerSymbol _possibleSnappedXSymbol;
        private readonly SimpleMarkerSymbol _possibleSnappedCrossSymbol;

        /// <summary>
        /// The primary line links a chosen snap point, and the secondary line links a candidate
        /// that is not chosen. The asset, inventory and condition symbols draw parent or offset
        /// geometry by entity type.
        /// </summary>
        private readonly SimpleLineSymbol _lineSymbol;
        private readonly SimpleLineSymbol _secondaryLineSymbol;
        private readonly SimpleLineSymbol _assetLineSymbol;
        private readonly SimpleLineSymbol _inventoryItemLineSymbol;
        private readonly SimpleLineSymbol _conditionItemLineSymbol;
        private readonly SimpleLineSymbol _iamsSegmentSymbol;


        private EditLocationViewModel _viewModel;

        /// <summary>
        /// Unsubscribes from map taps so that taps made after leaving the page no longer reach the
        /// view model.
        /// </summary>
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        /// <summary>
        /// Empties the overlay before resetting the view model's location, so stale markers do not
        /// stay on screen.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            _sketchOverlay.Graphics.Clear();
            _viewModel.ClearLocation();
        }

        /// <summary>
        /// A lower scale number means a closer view. For example, scale 5000 becomes 4000.
        /// </summary>
        private void ZoomIn()
        {
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        /// <summary>
        /// A higher scale number means a wider view. For example, scale 5000 becomes 6000.
        /// </summary>
        private void ZoomOut()
        {
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }

        /// <summary>
        /// Replaces the GPS marker, leaving at most one on the overlay. It removes the first
        /// graphic with the GPS symbol, then adds a new one.
        /// </summary>
        private void DisplayGps()
        {
            var currentGpsLocation = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);

            if (currentGpsLocation != null)
            {
                _sketchOverlay.Graphics.Remove(currentGpsLocation);
            }

            // Both GpsEasting and GpsNorthing must hold values, because .Value on an empty
            // nullable throws InvalidOperationException.
            var gpsPoint = GetEsriPoint(_viewModel.CurrentPoint.GpsEasting.Value, _viewModel.CurrentPoint.GpsNorthing.Value);

            DisplayGeometry(gpsPoint, _gpsLocationSymbol);
        }

        private void GetLocationFromGps_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.OnGetLocationFromGpsClicked();
        }

        /// <summary>
        /// Updates the view model's picked point before awaiting the popup, so the popup works with
        /// the new point. The map's double coordinates are cast to decimal.
        /// </summary>
        private async void OnMapViewTapped(object sender, GeoViewInputEventArgs geoViewEventArgs)
        {
            var point = geoViewEventArgs.Location;
            var pickedPoint = new SimplePointGeometry((decimal)point.X, (decimal)point.Y);
            _viewModel.OnPickedPointChange(pickedPoint);
            await _viewModel.DisplayPopup(pickedPoint);
        }

        /// <summary>
        /// Builds ArcGIS geometry by serializing a SimplePointGeometry with Json.NET and parsing
        /// the result with Geometry.FromJson. This relies on that type's JSON shape being one
        /// FromJson accepts.
        /// </summary>
        private Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            return Geometry.FromJson(JsonConvert.SerializeObject(new SimplePointGeometry(easting, northing)));
        }

        /// <summary>
        /// Same JSON round trip, but the point is built from a WKT string.
        /// </summary>
        private Geometry GetEsriPoint(string wktString)
        {
            return Geometry.FromJson(JsonConvert.SerializeObject(new SimplePointGeometry(wktString)));
        }

        /// <summary>
        /// Parses WKT into a SimpleLineStringGeometry and returns its Polyline for drawing.
        /// </summary>
        private Geometry GetEsriLineString(string wktString)
        {
            var simpleLineString = new SimpleLineStringGeometry(wktString);
            return simpleLineString.Polyline;
        }

        /// <summary>
        /// Rebuilds the whole sketch from a NewObjectGraphics. The drawing order is the segment,
        /// then start, candidate start, mid, end and candidate end points, then the parent, then
        /// the offset, so each later item lies over earlier ones. Every part is optional and
        /// skipped when null. parentType picks the parent's symbol, and entityType is used only to
        /// pick the offset's symbol.
        /// </summary>
        private void DisplayGraphics(NewObjectGraphics graphics, EntityType entityType)
        {
            _sketchOverlay.Graphics.Clear();

            if (graphics.iamsSegment != null)
            {
                var iamsSegmentGeometry = GetEsriLineString(graphics.iamsSegment.ToString());
                DisplayGeometry(iamsSegmentGeometry, _iamsSegmentSymbol);
            }

            if (graphics.startPickedPoint != null)
            {
                var startPickedPoint =
                    GetEsriPoint(graphics.startPickedPoint.GpsEasting.Value, graphics.startPickedPoint.GpsNorthing.Value);
                DisplayGeometry(startPickedPoint, _pickedXSymbol);
            }

            if (graphics.startSnappedPoint != null)
            {
                var startSnappedPoint =
                    GetEsriPoint(graphics.startSnappedPoint.GpsEasting.Value, graphics.startSnappedPoint.GpsNorthing.Value);

                // The link line is added before its marker so the marker is drawn over the line.
                var lineString = GetEsriLineString(graphics.startSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(lineString, _lineSymbol);
                DisplayGeometry(startSnappedPoint, _snappedXSymbol);
            }

            if (graphics.possibleStartSnappedPoints != null)
            {
                foreach (var possibleStartSnappedPoint in graphics.possibleStartSnappedPoints)
                {
                    // On the start-location page every candidate is shown. On other pages only the
                    // current snap point is shown. For example, with three candidates on the start
                    // page, all three appear, and only the current one gets the snapped X and the
                    // primary line.
                    if (possibleStartSnappedPoint.CurrentSnapPoint || graphics.isStartLocationPage)
                    {

                        var possibleStartSnappedPointGeom = GetEsriPoint(possibleStartSnappedPoint.GpsEasting.Value,
                            possibleStartSnappedPoint.GpsNorthing.Value);
                        var lineString =
                            GetEsriLineString(possibleStartSnappedPoint.LinePointGeometry.ToString());

                        var symbol = possibleStartSnappedPoint.CurrentSnapPoint
                            ? _snappedXSymbol
                            : _possibleSnappedXSymbol;
                        var lineSymbol = possibleStartSnappedPoint.CurrentSnapPoint ? _lineSymbol : _secondaryLineSymbol;

                        DisplayGeometry(lineString, lineSymbol);
                        DisplayGeometry(possibleStartSnappedPointGeom, symbol);
                    }
                }
            }

            if (graphics.midPickedPoint != null)
            {
                var midPickedPoint =
                    GetEsriPoint(graphics.midPickedPoint.GpsEasting.Value, graphics.midPickedPoint.GpsNorthing.Value);
                DisplayGeometry(midPickedPoint, _pickedXSymbol);
            }
            if (graphics.midSnappedPoint != null)
            {
                var midSnappedPoint =
                    GetEsriPoint(graphics.midSnappedPoint.GpsEasting.Value, graphics.midSnappedPoint.GpsNorthing.Value);

                var lineString = GetEsriLineString(graphics.midSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(lineString, _lineSymbol);
                DisplayGeometry(midSnappedPoint, _snappedXSymbol);
            }

            if (graphics.endPickedPoint != null)
            {
                var endPickedPoint =
                    GetEsriPoint(graphics.endPickedPoint.GpsEasting.Value, graphics.endPickedPoint.GpsNorthing.Value);
                DisplayGeometry(endPickedPoint, _pickedCrossSymbol);
            }

            if (graphics.endSnappedPoint != null)
            {
                var endSnappedPoint =
                    GetEsriPoint(graphics.endSnappedPoint.GpsEasting.Value, graphics.endSnappedPoint.GpsNorthing.Value);

                var lineString = GetEsriLineString(graphics.endSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(lineString, _lineSymbol);
                DisplayGeometry(endSnappedPoint, _snappedCrossSymbol);
            }

            if (graphics.possibleEndSnappedPoints != null)
            {
                foreach (var possibleEndSnappedPoint in graphics.possibleEndSnappedPoints)
                {
                    // Mirrors the start logic: every end candidate appears on the end-location
                    // page, otherwise only the current one.
                    if (possibleEndSnappedPoint.CurrentSnapPoint || graphics.isEndLocationPage)
                    {

                        var possibleEndSnappedPointGeom = GetEsriPoint(possibleEndSnappedPoint.GpsEasting.Value,
                            possibleEndSnappedPoint.GpsNorthing.Value);

                        var lineString =
                            GetEsriLineString(possibleEndSnappedPoint.LinePointGeometry.ToString());

                        var symbol = possibleEndSnappedPoint.CurrentSnapPoint
                            ? _snappedCrossSymbol
                            : _possibleSnappedCrossSymbol;
                        var lineSymbol = possibleEndSnappedPoint.CurrentSnapPoint ? _lineSymbol : _secondaryLineSymbol;

                        DisplayGeometry(lineString, lineSymbol);
                        DisplayGeometry(possibleEndSnappedPointGeom, symbol);
                    }
                }
            }

            if (graphics.parentGeometry != null)
            {
                // Only asset-segment and inventory-item parents are drawn. Any other parent type
                // leaves the parent off the map.
                switch (graphics.parentType)
                {
                    case EntityType.AssetSegment:
                        var assetGeometry = GetEsriLineString(graphics.parentGeometry);
                        DisplayGeometry(assetGeometry, _assetLineSymbol);
                        break;
                    case EntityType.InventoryItem:
                    {
                        // A first character of 'L' is taken as WKT line text and drawn as a line.
                        // Anything else is parsed as a WKT point and drawn with the square marker.
                        if (graphics.parentGeometry[0] == 'L')
                        {
                            var parentGeometry = GetEsriLineString(graphics.parentGeometry);
                            DisplayGeometry(parentGeometry, _inventoryItemLineSymbol);
                        }
                        else
                        {
                            var parentGeometry = GetEsriPoint(graphics.parentGeometry);
                            DisplayGeometry(parentGeometry, _pickedSquareSymbol);
                        }

                        break;
                    }
                }
            }

            // The offset is drawn only when it is a NetTopologySuite LineString. Its WKT text from
            // ToString is re-parsed into a polyline.
            if (graphics.offset != null && graphics.offset is NetTopologySuite.Geometries.LineString)
            {
                var offset = GetEsriLineString(graphics.offset.ToString());

                // Entity types other than these three get no offset drawn.
                switch (entityType)
                {
                    case EntityType.AssetSegment:
                        DisplayGeometry(offset, _assetLineSymbol);
                        break;
                    case EntityType.InventoryItem:
                        DisplayGeometry(offset, _inventoryItemLineSymbol);
                        break;
                    case EntityType.ConditionItem:
                        DisplayGeometry(offset, _conditionItemLineSymbol);
                        break;
                }
            }
        }

        /// <summary>
        /// Wraps the geometry and symbol in a new Graphic and appends it to the sketch overlay, so
        /// call order sets which graphic is on top.
        /// </summary>
        private void DisplayGeometry(Geometry geometry, Symbol symbol)
        {
            _sketchOverlay.Graphics.Add(new Esri.ArcGISRuntime.UI.Graphic(geometry, symbol));
        }
    }
}
