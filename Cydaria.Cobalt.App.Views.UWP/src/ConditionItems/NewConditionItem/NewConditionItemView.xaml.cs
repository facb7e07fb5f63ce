/*
 * Shows a map for placing a new condition item, draws its picked and snapped points and related
 * lines, and passes map taps to the view model. The constructor attaches one graphics overlay and
 * a tap handler and builds every symbol, but only when MapView exists. A tap becomes a
 * SimplePointGeometry that goes to the view model, which is then awaited for a popup. The drawing
 * methods turn model geometries into ArcGIS geometries, either through a Newtonsoft JSON round
 * trip or from WKT text, and add graphics to the shared overlay. DisplayGraphics empties that
 * overlay and redraws every non-null part of a NewObjectGraphics.
 */
using System;
using System.Linq;
using Esri.ArcGISRuntime.UI.Controls;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.Shared;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Navigation;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Color = System.Drawing.Color;

namespace Cydaria.Cobalt.App.Views.UWP.ConditionItems.NewConditionItem
{
    [MvvmCross.ViewModels.MvxViewFor(typeof(NewConditionItemViewModel))]
    public sealed partial class NewConditionItemView
    {
        /// <summary>
        /// Every graphic this view draws goes into this one overlay. Clear_Click and
        /// DisplayGraphics empty all of it at once, and DisplayGps finds its own earlier marker in
        /// it by comparing symbol references.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay = new GraphicsOverlay();

        //**These are just for displaying graphics. They are not used as part of asset or condition item.**

        // GPS location.
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;

        // X shaped symbol for a manually picked point.
        private readonly SimpleMarkerSymbol _pickedXSymbol;

        // Cross shaped symbol for a manually picked point.
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;

        // Square shaped symbol for a manually picked point.
        private readonly SimpleMarkerSymbol _pickedSquareSymbol;

        // X shaped symbol for a snapped point.
        private readonly SimpleMarkerSymbol _snappedXSymbol;

        // Cross shaped symbol for a snapped point.
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;

        // Square shaped symbol for a snapped point.
        private readonly SimpleMarkerSymbol _snappedSquareSymbol;

        //Line if the line is visible.
        private readonly SimpleLineSymbol _lineSymbol;

        //Line to display asset geometry.
        private readonly SimpleLineSymbol _assetLineSymbol;

        //Line to display inventory geometry.
        private readonly SimpleLineSymbol _inventoryItemLineSymbol;

        // Line to display the snapped line for Offset distribution method.
        private readonly SimpleLineSymbol _conditionItemLineSymbol;

        // Line to display the IAMS segment.
        private readonly SimpleLineSymbol _iamsSegmentSymbol;

        /// <summary>
        /// Read from DataContext once, in the constructor, and not read again; every handler below
        /// calls the view model through this field.
        /// </summary>
        private NewConditionItemViewModel _viewModel;

        public NewConditionItemView()
        {
            this.InitializeComponent();

            // A direct cast: a DataContext of another type throws InvalidCastException, and a null
            // DataContext leaves the field null.
            _viewModel = (NewConditionItemViewModel)DataContext;

            // The overlay, the tap handler and every symbol depend on this check; if MapView is
            // null, the readonly symbol fields stay null and taps are never forwarded.
            if (MapView != null)
            {
                SetupUiComponents();

                MapView.GraphicsOverlays.Add(_sketchOverlay);

                // Matched by the unsubscribe in OnNavigatingFrom, so taps stop reaching the view
                // model once the page is left.
                MapView.GeoViewTapped += OnMapViewTapped;

                _gpsLocationSymbol = new SimpleMarkerSymbol
                {
                    Color = Color.Red,
                    Size = 20,
                    Style = SimpleMarkerSymbolStyle.Circle
                };

                // Red marks a manually picked point and blue marks a snapped one. The shape tells
                // which point it is: X for start and mid, cross for end, square for the parent.
                // Picked symbols carry ZIndex 100, one above the snapped ones.
                _pickedXSymbol = new SimpleMarkerSymbol
                {
                    Color = Color.Red,
                    Size = 20,
                    Style = SimpleMarkerSymbolStyle.X,
                    ZIndex = 100
                };

                _pickedCrossSymbol = new SimpleMarkerSymbol
                {
                    Color = Color.Red,
                    Size = 20,
                    Style = SimpleMarkerSymbolStyle.Cross,
                    ZIndex = 100
                };

                _pickedSquareSymbol = new SimpleMarkerSymbol
                {
                    Color = Color.Red,
                    Size = 20,
                    Style = SimpleMarkerSymbolStyle.Square,
                    ZIndex = 100
                };

                _snappedXSymbol = new SimpleMarkerSymbol
                {
                    Color = Color.Blue,
                    Size = 20,
                    Style = SimpleMarkerSymbolStyle.X,
                    ZIndex = 99
                };

                _snappedCrossSymbol = new SimpleMarkerSymbol
                {
                    Color = Color.Blue,
                    Size = 20,
                    Style = SimpleMarkerSymbolStyle.Cross,
                    ZIndex = 99
                };

                _snappedSquareSymbol = new SimpleMarkerSymbol
                {
                    Color = Color.Blue,
                    Size = 20,
                    Style = SimpleMarkerSymbolStyle.Square,
                    ZIndex = 99
                };

                // Orange line drawn under each snapped marker, showing the LinePointGeometry that
                // the snapped point carries.
                _lineSymbol = new SimpleLineSymbol
                {
                    Color = Color.Orange,
                    Width = 3
                };

                // Also used for the grandparent geometry in DisplayGraphics.
                _assetLineSymbol = new SimpleLineSymbol
                {
                    Color = Color.Red
                };

                _inventoryItemLineSymbol = new SimpleLineSymbol
                {
                    Color = Color.Yellow
                };

                // Dashed red, drawn first in DisplayGraphics, right after the overlay is cleared.
                _iamsSegmentSymbol = new SimpleLineSymbol
                {
                    Color = Color.Red,
                    Style = SimpleLineSymbolStyle.Dash,
                    Width = 2
                };

                // Used only for an offset geometry whose runtime type is exactly LineString.
                _conditionItemLineSymbol = new SimpleLineSymbol
                {
                    Color = Color.Purple,
                    Style = SimpleLineSymbolStyle.Dash,
                    Width = 2
                };
            }
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // The map graphics are removed before the view model clears its location, so the
            // screen and the model are reset together.
            _sketchOverlay.Graphics.Clear();
            _viewModel.ClearLocation();
        }

        private void ZoomIn()
        {
            // MapScale is a scale denominator, so subtracting 1000 zooms in by a fixed step, e.g.
            // 1:5000 becomes 1:4000. The returned task is not awaited.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            // Adding 1000 zooms out, e.g. 1:5000 becomes 1:6000.
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }

        /// <summary>
        /// Keeps at most one GPS marker on the map. CurrentPoint must have both GpsEasting and
        /// GpsNorthing; calling .Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        private void DisplayGps()
        {
            // The marker is found by reference equality with _gpsLocationSymbol, and only the
            // first match is removed.
            var oldGpsLocation = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);

            if (oldGpsLocation != null)
            {
                _sketchOverlay.Graphics.Remove(oldGpsLocation);
            }

            //to convert the point to esri point
            var point = GetEsriPoint(_viewModel.CurrentPoint.GpsEasting.Value, _viewModel.CurrentPoint.GpsNorthing.Value);

            DisplayGeometry(point, _gpsLocationSymbol);
        }

        private void GetLocationFromGps_Click(object sender, RoutedEventArgs e)
        {
            // The view model does the GPS work; this handler only forwards the click.
            _viewModel.OnGetLocationFromGpsClicked();
        }

        /// <summary>
        /// An async void event handler. The picked point is handed to the view model before the
        /// popup lookup is awaited, so the model already has the new location when DisplayPopup
        /// runs.
        /// </summary>
        private async void OnMapViewTapped(object sender, GeoViewInputEventArgs geoViewEventArgs)
        {
            // to convert the picked point to a SimplePointGeometry.
            var pickedPoint = geoViewEventArgs.Location;
            // The tapped location's double coordinates are cast to decimal for
            // SimplePointGeometry; a NaN or out-of-range double makes the cast throw
            // OverflowException.
            var pickedSimplePoint = new SimplePointGeometry((decimal)pickedPoint.X, (decimal)pickedPoint.Y);

            //call the corresponding view model method.
            _viewModel.OnPickedPointChange(pickedSimplePoint);

            //display popups associted with condition items.
            await _viewModel.DisplayPopup(pickedSimplePoint);
        }

        /// <summary>
        /// Round trip: the point is serialized with Newtonsoft and parsed back with
        /// Geometry.FromJson, so the result is whatever FromJson reads from SimplePointGeometry's
        /// JSON form.
        /// </summary>
        private Esri.ArcGISRuntime.Geometry.Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            string serializedPoint = JsonConvert.SerializeObject(new SimplePointGeometry(easting, northing));

            return Geometry.FromJson(serializedPoint);
        }
        /// <summary>
        /// Same round trip, starting from WKT text that SimplePointGeometry parses.
        /// </summary>
        private Esri.ArcGISRuntime.Geometry.Geometry GetEsriPoint(string wktString)
        {
            string serializedPoint = JsonConvert.SerializeObject(new SimplePointGeometry(wktString));

            return Geometry.FromJson(serializedPoint);
        }

        // used for the geometry classes.
        private Esri.ArcGISRuntime.Geometry.Geometry GetEsriLineString(string wktString)
        {
            // No JSON step here: the Polyline property of the parsed line string is returned
            // directly.
            var simpleLineStringGeometry = new SimpleLineStringGeometry(wktString);
            return simpleLineStringGeometry.Polyline;
        }

        private void DisplayGraphics(NewObjectGraphics itemGraphics)
        {
            // A full redraw. Each part below is optional and is skipped when null, so graphics
            // from an earlier call never linger.
            _sketchOverlay.Graphics.Clear();

            // Display the IAMS segment.
            if (itemGraphics.iamsSegment != null)
            {
                // ToString on a NetTopologySuite geometry yields WKT, which GetEsriLineString
                // parses.
                var geometry = GetEsriLineString(itemGraphics.iamsSegment.ToString());
                DisplayGeometry(geometry, _iamsSegmentSymbol);
            }

            if (itemGraphics.startPickedPoint != null)
            {
                var pickedStartPoint =
                    GetEsriPoint(itemGraphics.startPickedPoint.GpsEasting.Value, itemGraphics.startPickedPoint.GpsNorthing.Value);
                DisplayGeometry(pickedStartPoint, _pickedXSymbol);
            }

            if (itemGraphics.startSnappedPoint != null)
            {
                var snappedStartPoint =
                    GetEsriPoint(itemGraphics.startSnappedPoint.GpsEasting.Value, itemGraphics.startSnappedPoint.GpsNorthing.Value);
                // Each snapped point carries its line as LinePointGeometry. The line is added
                // before the marker.
                var snappedStartSegment = GetEsriLineString(itemGraphics.startSnappedPoint.LinePointGeometry.ToString());

                DisplayGeometry(snappedStartSegment, _lineSymbol);
                DisplayGeometry(snappedStartPoint, _snappedXSymbol);
            }

            if (itemGraphics.midPickedPoint != null)
            {
                // The mid point uses the same X symbols as the start, so the two look the same on
                // the map.
                var pickedMidPoint = GetEsriPoint(itemGraphics.midPickedPoint.GpsEasting.Value, itemGraphics.midPickedPoint.GpsNorthing.Value);
                DisplayGeometry(pickedMidPoint, _pickedXSymbol);
            }

            if (itemGraphics.midSnappedPoint != null)
            {
                var snappedMidPoint = GetEsriPoint(itemGraphics.midSnappedPoint.GpsEasting.Value, itemGraphics.midSnappedPoint.GpsNorthing.Value);
                var snappedMidSegment = GetEsriLineString(itemGraphics.midSnappedPoint.LinePointGeometry.ToString());

                DisplayGeometry(snappedMidSegment, _lineSymbol);
                DisplayGeometry(snappedMidPoint, _snappedXSymbol);
            }

            if (itemGraphics.endPickedPoint != null)
            {
                var pickedEndPoint = GetEsriPoint(itemGraphics.endPickedPoint.GpsEasting.Value, itemGraphics.endPickedPoint.GpsNorthing.Value);
                // The end point uses cross symbols, which is how it is told apart from start and
                // mid.
                DisplayGeometry(pickedEndPoint, _pickedCrossSymbol);
            }

            if (itemGraphics.endSnappedPoint != null)
            {
                var snappedEndPoint = GetEsriPoint(itemGraphics.endSnappedPoint.GpsEasting.Value, itemGraphics.endSnappedPoint.GpsNorthing.Value);
                var snappedEndSegment = GetEsriLineString(itemGraphics.endSnappedPoint.LinePointGeometry.ToString());

                DisplayGeometry(snappedEndSegment, _lineSymbol);
                DisplayGeometry(snappedEndPoint, _snappedCrossSymbol);
            }

            // An exact type match: a subclass of LineString, such as NetTopologySuite's
            // LinearRing, does not pass and is not drawn.
            if (itemGraphics.offset != null && itemGraphics.offset.GetType() == typeof(NetTopologySuite.Geometries.LineString))
            {
                var snappedCenterSegment = GetEsriLineString(itemGraphics.offset.ToString());

                DisplayGeometry(snappedCenterSegment, _conditionItemLineSymbol);
            }

            //Displays the string geometry of the asset or inventory item.
            if (itemGraphics.parentGeometry != null)
            {
                // Only Asset and Inventory parents are drawn; any other parentType draws nothing.
                switch (itemGraphics.parentType)
                {
                    case EntityType.Asset:
                        var assetGeometry = GetEsriLineString(itemGraphics.parentGeometry.ToString());
                        DisplayGeometry(assetGeometry, _assetLineSymbol);
                        break;

                    case EntityType.Inventory:
                        // The first character of the WKT text picks the parser. For example,
                        // "LINESTRING (1 2, 3 4)" goes to the line branch and "POINT (1 2)" to the
                        // point branch. Text starting with any other letter, such as
                        // "MULTILINESTRING", is not drawn.
                        var geometryTypeLetter = itemGraphics.parentGeometry[0];
                        switch (geometryTypeLetter)
                        {
                            case 'L':
                                var inventoryLineGeom = GetEsriLineString(itemGraphics.parentGeometry.ToString());
                                DisplayGeometry(inventoryLineGeom, _inventoryItemLineSymbol);
                                break;

                            case 'P':
                                // An inventory point is drawn with the red square, the same symbol
                                // as parentPickedPoint.
                                var inventoryPointGeom = GetEsriPoint(itemGraphics.parentGeometry.ToString());
                                DisplayGeometry(inventoryPointGeom, _pickedSquareSymbol);
                                break;
                        }
                        break;
                }
            }

            if (itemGraphics.parentPickedPoint != null)
            {
                var pickedParentPoint = GetEsriPoint(itemGraphics.parentPickedPoint.GpsEasting.Value, itemGraphics.parentPickedPoint.GpsNorthing.Value);
                DisplayGeometry(pickedParentPoint, _pickedSquareSymbol);
            }

            if (itemGraphics.parentSnappedPoint != null)
            {
                var snappedParentPoint = GetEsriPoint(itemGraphics.parentSnappedPoint.GpsEasting.Value, itemGraphics.parentSnappedPoint.GpsNorthing.Value);
                var snappedParentSegment = GetEsriLineString(itemGraphics.parentSnappedPoint.LinePointGeometry.ToString());

                DisplayGeometry(snappedParentSegment, _lineSymbol);
                // The parent's snapped point uses the blue square, over its orange line.
                DisplayGeometry(snappedParentPoint, _snappedSquareSymbol);
            }

            //display the geometry of the grand parent
            if (itemGraphics.grandParentGeometry != null)
            {
                // The grandparent text is always parsed as a line string and drawn in the asset's
                // red.
                var grandParentSegment = GetEsriLineString(itemGraphics.grandParentGeometry.ToString());
                DisplayGeometry(grandParentSegment, _assetLineSymbol);
            }
        }

        private void DisplayGeometry(Esri.ArcGISRuntime.Geometry.Geometry geometry, Symbol symbol)
        {
            // A new Graphic is added on every call with no de-duplication, so repeat calls without
            // clearing stack copies of the same graphic.
            _sketchOverlay.Graphics.Add(new Graphic(geometry, symbol));
        }
    }
}
