/*
 * Lets the user place a new geotechnical asset on an ArcGIS map. Map taps become point geometry
 * passed to the view model, and the buttons forward clear and GPS requests to it. All drawing goes
 * into one graphics overlay: DisplayGraphics wipes it and redraws the reference segment, the
 * picked start and end points, their snap candidates with connecting lines, and the offset line,
 * while DisplayGps replaces only the GPS marker. Points reach the runtime through a JSON
 * round-trip and line strings through WKT wrappers, and every graphic is added through
 * DisplayGeometry.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping.Popups;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.NewGeotechnicalAsset;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using Cydaria.Cobalt.SDK.Models;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml.Navigation;

namespace Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.NewGeotechnicalAsset
{
    [MvxViewFor(typeof(NewGeotechnicalAssetViewModel))]
    public sealed partial class NewGeotechnicalAssetView : PageWithInteractions
    {
        /// <summary>
        /// Shared by every drawing method; Clear_Click and DisplayGraphics both empty it, so a full
        /// redraw also removes any GPS marker drawn earlier.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;

        /// <summary>
        /// DisplayGps compares symbols by reference to find the previous GPS marker, so this
        /// instance must not be used for any other graphic.
        /// </summary>
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;
        /// <summary>
        /// X markers belong to the start location and cross markers to the end location, each in
        /// picked, current-snap and candidate-snap variants.
        /// </summary>
        private readonly SimpleMarkerSymbol _pickedXSymbol;
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;
        private readonly SimpleMarkerSymbol _snappedXSymbol;
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;
        private readonly SimpleMarkerSymbol _possibleSnappedXSymbol;
        private readonly SimpleMarkerSymbol _possibleSnappedCrossSymbol;
        /// <summary>
        /// Draws the link to the current snap point; _secondaryLineSymbol draws links to the other
        /// candidates.
        /// </summary>
        private readonly SimpleLineSymbol _lineSymbol;
        private readonly SimpleLineSymbol _secondaryLineSymbol;
        private readonly SimpleLineSymbol _assetLineSymbol;
        private readonly SimpleLineSymbol _iamsSegmentSymbol;

        private NewGeotechnicalAssetViewModel _viewModel;

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Detaches the tap handler so taps no longer reach the view model once the page is
            // left.
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        private void Clear_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Clears the drawing and the view model's location together so the two stay in step.
            _sketchOverlay.Graphics.Clear();
            _viewModel.ClearLocation();
        }

        private async void OnMapViewTapped(object sender, GeoViewInputEventArgs geoViewEventArgs)
        {
            MapPoint loc = geoViewEventArgs.Location;
            // The tap location is in the map's spatial reference, and its double coordinates are
            // cast to decimal for SimplePointGeometry.
            var pickedPoint = new SimplePointGeometry((decimal)loc.X, (decimal)loc.Y);
            // The view model gets the new point before the popup is awaited, so the popup works
            // from the updated pick.
            _viewModel.OnPickedPointChange(pickedPoint);
            await _viewModel.DisplayPopup(pickedPoint);
        }

        private void ZoomIn()
        {
            // MapScale is a denominator, so subtracting zooms in by a fixed step, e.g. 1:5000
            // becomes 1:4000.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }

        private void DisplayGps()
        {
            // Only the first graphic with the GPS symbol is removed, so each call swaps one marker
            // for the new one.
            Graphic existingGps = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);
            if (existingGps != null)
            {
                _sketchOverlay.Graphics.Remove(existingGps);
            }

            Geometry currentGps = GetEsriPoint(_viewModel.CurrentPoint.GpsEasting.Value,
                _viewModel.CurrentPoint.GpsNorthing.Value);
            DisplayGeometry(currentGps, _gpsLocationSymbol);
        }

        private void GetLocationFromGps_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            _viewModel.OnGetLocationFromGpsClicked();
        }

        private Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            // SimplePointGeometry is serialized with Newtonsoft and parsed by Geometry.FromJson,
            // so its JSON shape must match the runtime's point format.
            return Geometry.FromJson(
                JsonConvert.SerializeObject(new SimplePointGeometry(easting, northing)));
        }

        private Geometry GetEsriLineString(string wktString)
        {
            // Builds the wrapper from WKT text; its Polyline is the runtime geometry that gets
            // drawn.
            var lineGeometry = new SimpleLineStringGeometry(wktString);
            return lineGeometry.Polyline;
        }

        private void DisplayGraphics(NewObjectGraphics assetGraphics)
        {
            // Redraws from scratch, and graphics added later draw on top of earlier ones.
            _sketchOverlay.Graphics.Clear();

            if (assetGraphics.iamsSegment != null)
            {
                var esriIamsSegment = GetEsriLineString(assetGraphics.iamsSegment.ToString());
                DisplayGeometry(esriIamsSegment, _iamsSegmentSymbol);
            }

            if (assetGraphics.startPickedPoint != null)
            {
                var esriStartPickedPoint = GetEsriPoint(assetGraphics.startPickedPoint.GpsEasting.Value,
                    assetGraphics.startPickedPoint.GpsNorthing.Value);
                DisplayGeometry(esriStartPickedPoint, _pickedXSymbol);
            }

            if (assetGraphics.possibleStartSnappedPoints != null)
            {
                foreach (SnappedPointOs startSnappedPoint in assetGraphics.possibleStartSnappedPoints)
                {
                    // Off the start-location page only the current snap point is drawn. For
                    // example, with three candidates where the second is current, the start page
                    // draws all three lines and markers, and other pages draw only the second.
                    if (!startSnappedPoint.CurrentSnapPoint && !assetGraphics.isStartLocationPage)
                    {
                        continue;
                    }

                    var esriStartSnappedPoint = GetEsriPoint(startSnappedPoint.GpsEasting.Value, 
                        startSnappedPoint.GpsNorthing.Value);
                    var snappedLine = GetEsriLineString(startSnappedPoint.LinePointGeometry.ToString());
                    var markerSymbol = startSnappedPoint.CurrentSnapPoint
                        ? _snappedXSymbol
                        : _possibleSnappedXSymbol;
                    var lineSymbol = startSnappedPoint.CurrentSnapPoint
                        ? _lineSymbol
                        : _secondaryLineSymbol;
                    // The line is added before the marker, so the marker sits on top of its line.
                    DisplayGeometry(snappedLine, lineSymbol);
                    DisplayGeometry(esriStartSnappedPoint, markerSymbol);
                }
            }

            if (assetGraphics.endPickedPoint != null)
            {
                var esriEndPickedPoint = GetEsriPoint(assetGraphics.endPickedPoint.GpsEasting.Value,
                    assetGraphics.endPickedPoint.GpsNorthing.Value);
                DisplayGeometry(esriEndPickedPoint, _pickedCrossSymbol);
            }

            if (assetGraphics.possibleEndSnappedPoints != null)
            {
                foreach (SnappedPointOs endSnappedPoint in assetGraphics.possibleEndSnappedPoints)
                {
                    // Same filter as for start candidates, keyed to the end-location page.
                    if (!endSnappedPoint.CurrentSnapPoint && !assetGraphics.isEndLocationPage)
                    {
                        continue;
                    }

                    var esriEndSnappedPoint = GetEsriPoint(endSnappedPoint.GpsEasting.Value, 
                        endSnappedPoint.GpsNorthing.Value);
                    var snappedLine = GetEsriLineString(endSnappedPoint.LinePointGeometry.ToString());
                    var markerSymbol = endSnappedPoint.CurrentSnapPoint
                        ? _snappedCrossSymbol
                        : _possibleSnappedCrossSymbol;
                    var lineSymbol = endSnappedPoint.CurrentSnapPoint
                        ? _lineSymbol
                        : _secondaryLineSymbol;
                    DisplayGeometry(snappedLine, lineSymbol);
                    DisplayGeometry(esriEndSnappedPoint, markerSymbol);
                }
            }

            if (assetGraphics.offset != null)
            {
                var esriOffsetLine = GetEsriLineString(assetGraphics.offset.ToString());
                // The offset line is added last, so it draws above all the points and snap lines.
                DisplayGeometry(esriOffsetLine, _assetLineSymbol);
            }
        }

        private void DisplayGeometry(Geometry geometry, Symbol symbol)
        {
            _sketchOverlay.Graphics.Add(new Graphic(geometry, symbol));
        }
    }
}
