/*
 * Draws sketch graphics for a new location on an ArcGIS map view and passes the user's map actions
 * to NewLocationViewModel. A map tap becomes a SimplePointGeometry that goes to the view model,
 * which then shows a popup; the clear button empties the sketch and resets the view model's
 * location. DisplayGraphics rebuilds the sketch from a NewObjectGraphics snapshot. It turns points
 * into Esri geometries by serialising SimplePointGeometry to JSON, and turns WKT text into
 * polylines. All drawing goes through the one _sketchOverlay, so clearing it removes every marker,
 * including the GPS one.
 */
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.ViewModels.Locations.NewLocation;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using Cydaria.Cobalt.SDK.Models.Network;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Linq;
using Windows.UI.Xaml;

namespace Cydaria.Cobalt.App.Views.UWP.Locations.NewLocation
{
    [MvxViewFor(typeof(NewLocationViewModel))]
    public sealed partial class NewLocationView : PageWithInteractions
    {
        /// <summary>
        /// Single overlay holding every graphic this page draws; DisplayGraphics and Clear_Click
        /// empty it completely.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;
        /// <summary>
        /// Also acts as the identity of the GPS marker: DisplayGps finds its previous graphic by
        /// comparing against this symbol reference.
        /// </summary>
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;
        /// <summary>
        /// Marker symbols for user-picked points: X for the start point, cross for the end point,
        /// square for the parent point.
        /// </summary>
        private readonly SimpleMarkerSymbol _pickedXSymbol;
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;
        private readonly SimpleMarkerSymbol _pickedSquareSymbol;
        /// <summary>
        /// Marker symbols for snapped points, matching the X, cross and square scheme of the
        /// picked-point symbols.
        /// </summary>
        private readonly SimpleMarkerSymbol _snappedXSymbol;
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;
        private readonly SimpleMarkerSymbol _snappedSquareSymbol;
        /// <summary>
        /// Draws the connector built from a snapped point's LinePointGeometry.
        /// </summary>
        private readonly SimpleLineSymbol _lineSymbol;
        private readonly SimpleLineSymbol _assetLineSymbol;
        private readonly SimpleLineSymbol _inventoryItemLineSymbol;
        private readonly SimpleLineSymbol _conditionItemLineSymbol;
        private readonly SimpleLineSymbol _iamsSegmentSymbol;
        private NewLocationViewModel _viewModel;

        /// <summary>
        /// Detaches the tap handler so taps after leaving the page no longer reach the view model.
        /// </summary>
        protected override void OnNavigatingFrom(Windows.UI.Xaml.Navigation.NavigatingCancelEventArgs e)
        {
            this.MapView.GeoViewTapped -= OnMapViewTapped;
        }

        /// <summary>
        /// Invoked when the clear button is clicked.
        /// </summary>
        /// <param name="sender">Button.</param>
        /// <param name="e">The event data.</param>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // Graphics are cleared before the view model resets, so the map empties even if the
            // reset changes nothing.
            _sketchOverlay.Graphics.Clear();
            _viewModel.ClearLocation();
        }

        private void ZoomIn()
        {
            // MapScale is a scale denominator, so subtracting 1000 zooms in; for example 1:5000
            // becomes 1:4000. The returned task is not awaited.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            // Adding 1000 zooms out; for example 1:5000 becomes 1:6000.
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }

        private void DisplayGps()
        {
            // Removing the previous GPS marker before adding the new one keeps at most one on the
            // map, provided no other graphic uses _gpsLocationSymbol.
            var currentGpsGraphic = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);
            if (currentGpsGraphic != null)
            {
                _sketchOverlay.Graphics.Remove(currentGpsGraphic);
            }
            var geometry = GetEsriPoint((decimal)_viewModel.CurrentPoint.GpsEasting, (decimal)_viewModel.CurrentPoint.GpsNorthing);
            DisplayGeometry(geometry, _gpsLocationSymbol);
        }
        
        private void GetLocationFromGps_Click(object sender, RoutedEventArgs e) {
            _viewModel.OnGetLocationFromGpsClicked();
        }

        /// <summary>
        /// Invoked when the map view is tapped.
        /// </summary>
        /// <param name="sender">MapView.</param>
        /// <param name="geoViewEventArgs">The event data.</param>
        private async void OnMapViewTapped(object sender, Esri.ArcGISRuntime.UI.Controls.GeoViewInputEventArgs geoViewEventArgs)
        {
            // Only the X and Y of the tapped location are kept in the SimplePointGeometry.
            MapPoint point = geoViewEventArgs.Location;
            SimplePointGeometry pickedPoint = new SimplePointGeometry((decimal)point.X, (decimal)point.Y);
            // The view model learns of the new pick before the popup is requested for the same
            // point.
            _viewModel.OnPickedPointChange(pickedPoint);
            await _viewModel.DisplayPopup(pickedPoint);
        }

        private Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            // Geometry.FromJson parses the serialised SimplePointGeometry, so that type's JSON
            // shape must match the Esri JSON geometry format.
            return Geometry.FromJson(
                JsonConvert.SerializeObject(new SimplePointGeometry(easting, northing))
                );
        }

        private Geometry GetEsriLineString(string wktString)
        {
            // Parsing the WKT is left to SimpleLineStringGeometry; its Polyline is returned as the
            // Esri geometry.
            SimpleLineStringGeometry line = new SimpleLineStringGeometry(wktString);
            return line.Polyline;
        }

        private Geometry GetEsriPoint(string wktString)
        {
            return Geometry.FromJson(
                JsonConvert.SerializeObject(new SimplePointGeometry(wktString))
                );
        }

        private void DisplayGraphics(NewObjectGraphics graphics, EntityType entityType)
        {
            // Rebuilds the whole sketch from the snapshot; the GPS marker is also cleared and is
            // not redrawn here.
            _sketchOverlay.Graphics.Clear();
            if(graphics.iamsSegment != null)
            {
                var esriLine = GetEsriLineString(graphics.iamsSegment.ToString());
                DisplayGeometry(esriLine, _iamsSegmentSymbol);
            }
            if (graphics.startPickedPoint != null)
            {
                // Uses .Value, so each point that is present must have both easting and northing
                // set.
                var esriPoint = GetEsriPoint(graphics.startPickedPoint.GpsEasting.Value, graphics.startPickedPoint.GpsNorthing.Value);
                DisplayGeometry(esriPoint, _pickedXSymbol);
            }
            if (graphics.startSnappedPoint != null)
            {
                var esriSnappedPoint = GetEsriPoint(graphics.startSnappedPoint.GpsEasting.Value, graphics.startSnappedPoint.GpsNorthing.Value);
                // For a snapped point, the connector line is added before its marker.
                var esriLine = GetEsriLineString(graphics.startSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(esriLine, _lineSymbol);
                DisplayGeometry(esriSnappedPoint, _snappedXSymbol);
            }
            if (graphics.endPickedPoint != null)
            {
                var esriPoint = GetEsriPoint(graphics.endPickedPoint.GpsEasting.Value, graphics.endPickedPoint.GpsNorthing.Value);
                DisplayGeometry(esriPoint, _pickedCrossSymbol);
            }
            if (graphics.endSnappedPoint != null)
            {
                var esriSnappedPoint = GetEsriPoint(graphics.endSnappedPoint.GpsEasting.Value, graphics.endSnappedPoint.GpsNorthing.Value);
                var esriLine = GetEsriLineString(graphics.endSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(esriLine, _lineSymbol);
                DisplayGeometry(esriSnappedPoint, _snappedCrossSymbol);
            }
            if (graphics.parentGeometry != null)
            {
                // An Asset parent is always drawn as a line. For an InventoryItem, the first
                // character of the geometry text chooses the shape, for example "LINESTRING(...)"
                // gives a line and "POINT(...)" a square marker. Any other parent type or leading
                // letter draws nothing.
                switch (graphics.parentType)
                {
                    case EntityType.Asset:
                        DisplayGeometry(GetEsriLineString(graphics.parentGeometry.ToString()), _assetLineSymbol);
                        break;
                    case EntityType.InventoryItem:
                        switch (graphics.parentGeometry[0])
                        {
                            case 'L':
                                DisplayGeometry(GetEsriLineString(graphics.parentGeometry.ToString()), _inventoryItemLineSymbol);
                                break;
                            case 'P':
                                DisplayGeometry(GetEsriPoint(graphics.parentGeometry.ToString()), _pickedSquareSymbol);
                                break;
                        }
                        break;
                }
            }
            if (graphics.offset != null)
            {
                var geometry = GetEsriLineString(graphics.offset.ToString());
                // The offset's symbol depends on the entityType argument, not on parentType;
                // entity types other than these two draw no offset.
                switch (entityType)
                {
                    case EntityType.InventoryItem:
                        DisplayGeometry(geometry, _inventoryItemLineSymbol);
                        break;
                    case EntityType.ConditionItem:
                        DisplayGeometry(geometry, _conditionItemLineSymbol);
                        break;
                }
            }
            if (graphics.parentPickedPoint != null)
            {
                var esriPoint = GetEsriPoint(graphics.parentPickedPoint.GpsEasting.Value, graphics.parentPickedPoint.GpsNorthing.Value);
                DisplayGeometry(esriPoint, _pickedSquareSymbol);
            }
            if (graphics.parentSnappedPoint != null)
            {
                var esriSnappedPoint = GetEsriPoint(graphics.parentSnappedPoint.GpsEasting.Value, graphics.parentSnappedPoint.GpsNorthing.Value);
                var esriLine = GetEsriLineString(graphics.parentSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(esriLine, _lineSymbol);
                DisplayGeometry(esriSnappedPoint, _snappedSquareSymbol);
            }
            if(graphics.grandParentGeometry != null)
            {
                // A grandparent geometry is always drawn with the asset line symbol.
                var esriLine = GetEsriLineString(graphics.grandParentGeometry.ToString());
                DisplayGeometry(esriLine, _assetLineSymbol);
            }
        }

        private void DisplayGeometry(Geometry geometry, Symbol symbol)
        {
            // Each call appends one graphic, so the order of calls sets the order in the overlay's
            // collection.
            var graphic = new Graphic(geometry, symbol);
            _sketchOverlay.Graphics.Add(graphic);
        }
    }
}
