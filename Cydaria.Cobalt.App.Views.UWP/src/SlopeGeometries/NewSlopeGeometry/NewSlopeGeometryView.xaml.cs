/*
 * Lets the user choose a slope location on an ArcGIS map and draws the related sketch graphics. A
 * map tap becomes a SimplePointGeometry that goes to the view model, followed by an awaited popup.
 * GPS position, picked and snapped start and end points, their connecting lines, a segment and a
 * parent asset line all go into one shared overlay, each with its own symbol, through
 * DisplayGeometry. DisplayGraphics rebuilds the whole overlay, while DisplayGps swaps only the GPS
 * marker. The tap handler is detached when the page is navigated away from.
 */
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries.NewSlopeGeometry;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Navigation;
using Color = System.Drawing.Color;

namespace Cydaria.Cobalt.App.Views.UWP.SlopeGeometries.NewSlopeGeometry
{
    [MvxViewFor(typeof(NewSlopeGeometryViewModel))]
    public sealed partial class NewSlopeGeometryView : PageWithInteractions
    {
        /// <summary>
        /// Single overlay for every sketch graphic, so clearing it also removes the GPS marker.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;

        /// <summary>
        /// Also serves as the key DisplayGps uses to find the old GPS graphic, so no other graphic
        /// may share this instance.
        /// </summary>
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;
        /// <summary>
        /// X symbols mark start points and cross symbols mark end points, each in a picked and a
        /// snapped variant.
        /// </summary>
        private readonly SimpleMarkerSymbol _pickedXSymbol;
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;
        private readonly SimpleMarkerSymbol _snappedXSymbol;
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;
        private readonly SimpleLineSymbol _lineSymbol;
        private readonly SimpleLineSymbol _assetLineSymbol;
        private readonly SimpleLineSymbol _iamsSegmentSymbol;

        private NewSlopeGeometryViewModel _viewModel;

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Unsubscribes so taps made after leaving no longer reach the view model.
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // The map is cleared along with the location held by the view model, keeping the two
            // in step.
            _sketchOverlay.Graphics.Clear();
            _viewModel.ClearLocation();
        }

        private void ZoomIn()
        {
            // A smaller scale value shows more detail, e.g. a scale of 5000 becomes 4000; the
            // returned task is not awaited.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            // Raises the scale value by the same fixed step, e.g. 5000 becomes 6000.
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }

        private void DisplayGps()
        {
            // Delete existing
            var existing = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);
            // Only the first match is removed; because every call removes before it adds, at most
            // one GPS marker exists.
            if (existing != null)
            {
                _sketchOverlay.Graphics.Remove(existing);
            }

            // Display current
            var geometry =
                GetEsriPoint(_viewModel.CurrentPoint.GpsEasting.Value, _viewModel.CurrentPoint.GpsNorthing.Value);
            DisplayGeometry(geometry, _gpsLocationSymbol);
        }

        private void GetLocationFromGps_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.OnGetLocationFromGpsClicked();
        }


        private async void OnMapViewTapped(object sender, GeoViewInputEventArgs geoViewEventArgs)
        {
            var mapPoint = geoViewEventArgs.Location;
            // Map coordinates are doubles and are cast to decimal for the model type.
            var newPickedPoint = new SimplePointGeometry((decimal) mapPoint.X, (decimal) mapPoint.Y);
            
            // The view model gets the new point before the popup for that point is awaited.
            _viewModel.OnPickedPointChange(newPickedPoint);
            
            await _viewModel.DisplayPopup(newPickedPoint);

        }


        private Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            var point = new SimplePointGeometry(easting, northing);
            // Converts by serializing the model point to JSON and parsing it back as an Esri
            // geometry, so the point's JSON form must be one Geometry.FromJson accepts.
            return Geometry.FromJson(JsonConvert.SerializeObject(point));
        }

        private Geometry GetEsriLineString(string wktString)
        {
            var lineString = new SimpleLineStringGeometry(wktString);
            // The text is parsed as WKT by SimpleLineStringGeometry, which exposes the Esri
            // polyline.
            return lineString.Polyline;
        }

        private void DisplayGraphics(NewObjectGraphics slopeGeometryGraphics)
        {
            // Full redraw: everything, including any GPS marker, is removed before the given
            // graphics are added.
            _sketchOverlay.Graphics.Clear();

            if (slopeGeometryGraphics.iamsSegment != null)
            {
                Geometry lineGeometry = GetEsriLineString(slopeGeometryGraphics.iamsSegment.ToString());
                DisplayGeometry(lineGeometry, _iamsSegmentSymbol);
            }

            if (slopeGeometryGraphics.startPickedPoint != null)
            {
                Geometry picked =
                    GetEsriPoint(slopeGeometryGraphics.startPickedPoint.GpsEasting.Value,
                                 slopeGeometryGraphics.startPickedPoint.GpsNorthing.Value);
                DisplayGeometry(picked, _pickedXSymbol);
            }

            if (slopeGeometryGraphics.startSnappedPoint != null)
            {
                Geometry snapped =
                    GetEsriPoint(slopeGeometryGraphics.startSnappedPoint.GpsEasting.Value,
                                 slopeGeometryGraphics.startSnappedPoint.GpsNorthing.Value);
                Geometry line =
                    GetEsriLineString(slopeGeometryGraphics.startSnappedPoint.LinePointGeometry.ToString());

                DisplayGeometry(line, _lineSymbol);
                // The marker is added after its connecting line so it draws on top of it.
                DisplayGeometry(snapped, _snappedXSymbol);
            }


            if (slopeGeometryGraphics.endPickedPoint != null)
            {
                Geometry picked =
                    GetEsriPoint(slopeGeometryGraphics.endPickedPoint.GpsEasting.Value,
                                 slopeGeometryGraphics.endPickedPoint.GpsNorthing.Value);
                DisplayGeometry(picked, _pickedCrossSymbol);
            }

            if (slopeGeometryGraphics.endSnappedPoint != null)
            {
                Geometry snapped =
                    GetEsriPoint(slopeGeometryGraphics.endSnappedPoint.GpsEasting.Value,
                                 slopeGeometryGraphics.endSnappedPoint.GpsNorthing.Value);
                Geometry line =
                    GetEsriLineString(slopeGeometryGraphics.endSnappedPoint.LinePointGeometry.ToString());

                DisplayGeometry(line, _lineSymbol);
                DisplayGeometry(snapped, _snappedCrossSymbol);
            }

            if (slopeGeometryGraphics.parentGeometry != null)
            {
                Geometry assetLine =
                    GetEsriLineString(slopeGeometryGraphics.parentGeometry.ToString());
                // Added last, so the asset line draws above the other graphics.
                DisplayGeometry(assetLine, _assetLineSymbol);
            }
        }

        private void DisplayGeometry(Geometry geometry, Symbol symbol)
        {
            // Each call appends a new graphic; nothing already in the overlay is replaced.
            var graphic = new Graphic(geometry, symbol);
            _sketchOverlay.Graphics.Add(graphic);
        }
    }
}
