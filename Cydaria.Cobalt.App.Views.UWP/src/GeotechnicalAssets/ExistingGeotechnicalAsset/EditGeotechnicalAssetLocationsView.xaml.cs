/*
 * Lets the user set an existing geotechnical asset's start and end locations on an ArcGIS map. A
 * map tap becomes a decimal easting/northing point that goes to the view model, which then shows a
 * popup. DisplayGraphics wipes the one sketch overlay and redraws everything from a
 * NewObjectGraphics snapshot: the segment, picked and snapped points with their lines, candidate
 * snap points and the offset line. DisplayGps replaces only the GPS marker. Start points use X
 * markers and end points use cross markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using MvvmCross.ViewModels;
using Telerik.UI.Xaml.Controls.Primitives;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Navigation;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.ExistingGeotechnicalAsset
{
    [MvxViewFor(typeof(EditGeotechnicalAssetLocationsViewModel))]
    public sealed partial class EditGeotechnicalAssetLocationsView : PageWithInteractions
    {
        

        /// <summary>
        /// Every graphic this page draws goes into this overlay, and both DisplayGraphics and
        /// Clear_Click empty all of it at once.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;
        /// <summary>
        /// DisplayGps finds the old GPS marker by reference equality with this symbol, so no other
        /// graphic should use it.
        /// </summary>
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;
        /// <summary>
        /// Start points use the X symbols and end points use the cross symbols.
        /// </summary>
        private readonly SimpleMarkerSymbol _pickedXSymbol;
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;
        private readonly SimpleMarkerSymbol _snappedXSymbol;
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;
        /// <summary>
        /// The possible symbols mark candidate snap points that are not the current choice.
        /// </summary>
        private readonly SimpleMarkerSymbol _possibleSnappedXSymbol;
        private readonly SimpleMarkerSymbol _possibleSnappedCrossSymbol;
        /// <summary>
        /// The primary line goes with the current snapped point, and the secondary line goes with
        /// non-current candidates.
        /// </summary>
        private readonly SimpleLineSymbol _lineSymbol;
        private readonly SimpleLineSymbol _secondaryLineSymbol;
        private readonly SimpleLineSymbol _assetLineSymbol;
        private readonly SimpleLineSymbol _iamsSegmentSymbol;

        private EditGeotechnicalAssetLocationsViewModel _viewModel;

        /// <summary>
        /// Detaches the tap handler so map taps stop reaching the view model once the page is left.
        /// </summary>
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // The overlay is emptied first, which also removes the GPS marker, and then the view
            // model clears its location.
            _sketchOverlay.Graphics.Clear();
            _viewModel.ClearLocation();
        }

        private void GetLocationFromGps_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.OnGetLocationFromGpsClicked();
        }

        private async void OnMapViewTapped(object sender, GeoViewInputEventArgs geoViewEventArgs)
        {
            var mapPoint = geoViewEventArgs.Location;
            // Map coordinates are cast to decimal in the map's own spatial reference; no
            // projection is done here.
            var point = new SimplePointGeometry((decimal)mapPoint.X, (decimal)mapPoint.Y);
            
            // The picked point is updated before the popup is awaited, so the popup sees the new
            // pick.
            _viewModel.OnPickedPointChange(point);
            await _viewModel.DisplayPopup(point);

        }

        private void ZoomIn()
        {
            // A smaller scale denominator zooms in. For example, a scale of 5000 requests 4000.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            // A scale of 5000 becomes 6000, which zooms out by the same fixed step.
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }

        private void DisplayGps()
        {
            //remove previous gps point if any
            var previousPoint = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);
            // Keeps at most one GPS marker on the overlay.
            if (previousPoint != null)
            {
                _sketchOverlay.Graphics.Remove(previousPoint);
            }
            //get the new point
            var point = GetEsriPoint(_viewModel.CurrentPoint.GpsEasting!.Value, _viewModel.CurrentPoint.GpsNorthing!.Value);
            DisplayGeometry(point, _gpsLocationSymbol);
        }

        private Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            // Converts the point by serialising SimplePointGeometry to JSON and parsing it with
            // Geometry.FromJson, so that type's JSON form must be something FromJson accepts.
            return Geometry.FromJson(JsonConvert.SerializeObject(new SimplePointGeometry(easting, northing)));
        }

        private Geometry GetEsriLineString(string wktString)
        {
            // Parses the text form of a line through SimpleLineStringGeometry into an Esri
            // polyline.
            return new SimpleLineStringGeometry(wktString).Polyline;
        }

        /// <summary>
        /// Rebuilds the overlay from scratch on each call. Graphics are added in order, so later
        /// additions draw over earlier ones.
        /// </summary>
        private void DisplayGraphics(NewObjectGraphics assetGraphics)
        {
            //remove all graphics
            _sketchOverlay.Graphics.Clear();
            //display iams segment
            if (assetGraphics.iamsSegment != null)
            {
                var polyline = GetEsriLineString(assetGraphics.iamsSegment.ToString());
                DisplayGeometry(polyline, _iamsSegmentSymbol);
            }

            //display start pickedPoint
            if (assetGraphics.startPickedPoint != null)
            {
                var point = GetEsriPoint(assetGraphics.startPickedPoint.GpsEasting!.Value,
                    assetGraphics.startPickedPoint.GpsNorthing!.Value);
                DisplayGeometry(point, _pickedXSymbol);
            }

            //display start snappedPoint
            if (assetGraphics.startSnappedPoint != null)
            {
                var point = GetEsriPoint(assetGraphics.startSnappedPoint.GpsEasting!.Value,
                    assetGraphics.startSnappedPoint.GpsNorthing!.Value);
                var polyline = GetEsriLineString(assetGraphics.startSnappedPoint.LinePointGeometry.ToString());
                // The line is added before the marker so the marker draws on top of its line.
                DisplayGeometry(polyline, _lineSymbol);

                DisplayGeometry(point, _snappedXSymbol);

            }

            //possible start snapped point display
            if (assetGraphics.possibleStartSnappedPoints != null)
            {
                foreach (var snappedPoint in assetGraphics.possibleStartSnappedPoints)
                {
                    //only display the current one if not on interactive location page
                    if (!snappedPoint.CurrentSnapPoint && !assetGraphics.isStartLocationPage) continue;

                    var point = GetEsriPoint(snappedPoint.GpsEasting!.Value, snappedPoint.GpsNorthing!.Value);
                    var polyline = GetEsriLineString(snappedPoint.LinePointGeometry.ToString()!);
                    var pointSymbol = snappedPoint.CurrentSnapPoint ? _snappedXSymbol : _possibleSnappedXSymbol;
                    var lineSymbol = snappedPoint.CurrentSnapPoint ? _lineSymbol : _secondaryLineSymbol;
                    DisplayGeometry(polyline, lineSymbol);
                    DisplayGeometry(point, pointSymbol);
                }
            }

            //display end pickedPoint
            if (assetGraphics.endPickedPoint !=
                null)
            {
                var point = GetEsriPoint(assetGraphics.endPickedPoint.GpsEasting!.Value,
                    assetGraphics.endPickedPoint.GpsNorthing!.Value);
                DisplayGeometry(point, _pickedCrossSymbol);
            }

            //display end snappedPoint
            if (assetGraphics.endSnappedPoint != null)
            {
                var point = GetEsriPoint(assetGraphics.endSnappedPoint.GpsEasting!.Value,
                    assetGraphics.endSnappedPoint.GpsNorthing!.Value);
                var polyline = GetEsriLineString(assetGraphics.endSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(polyline, _lineSymbol);

                DisplayGeometry(point, _snappedCrossSymbol);
            }

            //possible end snapped point display
            if (assetGraphics.possibleEndSnappedPoints != null)
            {
                foreach (var snappedPoint in assetGraphics.possibleEndSnappedPoints)
                {
                    //only display the current one if not on interactive location page
                    if (!snappedPoint.CurrentSnapPoint && !assetGraphics.isEndLocationPage) continue;
                    var point = GetEsriPoint(snappedPoint.GpsEasting!.Value, snappedPoint.GpsNorthing!.Value);
                    var polyline = GetEsriLineString(snappedPoint.LinePointGeometry.ToString()!);
                    var pointSymbol = snappedPoint.CurrentSnapPoint ? _snappedCrossSymbol : _possibleSnappedCrossSymbol;
                    var lineSymbol = snappedPoint.CurrentSnapPoint ? _lineSymbol : _secondaryLineSymbol;
                    DisplayGeometry(polyline, lineSymbol);
                    DisplayGeometry(point, pointSymbol);
                }
            }

            //display offset
            if (assetGraphics.offset != null)
            {
                var polyline = GetEsriLineString(assetGraphics.offset.ToString());
                // The offset is drawn last, so it sits on top of every other graphic.
                DisplayGeometry(polyline, _assetLineSymbol);
            }
        }

        /// <summary>
        /// Wraps the geometry in a Graphic and appends it, so each call adds a new graphic to the
        /// top of the overlay.
        /// </summary>
        private void DisplayGeometry([NotNull] Geometry geometry, [NotNull] Symbol symbol)
        {
            var graphic = new Graphic(geometry, symbol);
            _sketchOverlay.Graphics.Add(graphic);

        }
    }
}
