/*
 * Draws a geotechnical asset's sketch on an Esri map view and forwards map taps to the view model.
 * Eastings/northings and WKT strings are turned into Esri geometries, and each is added as a
 * graphic to one shared sketch overlay. DisplayGraphics clears that overlay, redraws the offset
 * line, then adds the picked points with any snapped points and connector lines. DisplayGps swaps
 * out only the graphic whose symbol is the GPS symbol field. Leaving the page unsubscribes the tap
 * handler.
 */
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Coordinates;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Maps;
using Cydaria.Cobalt.App.Utility.Extensions;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using Windows.UI.Xaml.Navigation;
using Cydaria.Cobalt.SDK.Models;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Location;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Esri.ArcGISRuntime.Mapping.Popups;
using Cydaria.Cobalt.App.Models.Features;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.NewGeotechnicalAsset;
using Cydaria.Cobalt.App.Views.UWP.Shared.Popup;
using NetTopologySuite.Geometries;
using Geometry = Esri.ArcGISRuntime.Geometry.Geometry;
using Symbol = Esri.ArcGISRuntime.Symbology.Symbol;

namespace Cydaria.Cobalt.App.Views.UWP.GeotechnicalAssets.ExistingGeotechnicalAsset
{
    [MvxViewFor(typeof(GeotechnicalAssetMapViewModel))]
    public sealed partial class GeotechnicalAssetMapView : PageWithInteractions
    {
        /// <summary>
        /// Every drawing method adds to this one overlay, and DisplayGraphics clears all of it, so
        /// the GPS marker also disappears until DisplayGps runs again.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;
        /// <summary>
        /// DisplayGps identifies the existing GPS graphic by comparing each graphic's symbol with
        /// this field by reference.
        /// </summary>
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;
        private readonly SimpleLineSymbol _offsetLineSymbol;
        /// <summary>
        /// The X symbols mark the location, start and mid points; the cross symbols mark only the
        /// end point.
        /// </summary>
        private readonly SimpleMarkerSymbol _pickedXSymbol;
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;
        private readonly SimpleMarkerSymbol _snappedXSymbol;
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;
        /// <summary>
        /// Draws the line joining a picked point to its snapped point.
        /// </summary>
        private readonly SimpleLineSymbol _lineSymbol;
        /// <summary>
        /// Read by the tap handler and by DisplayGps for the GPS coordinates.
        /// </summary>
        private GeotechnicalAssetMapViewModel _viewModel;

        /// <summary>
        /// Removes the handler from GeoViewTapped so that taps on this MapView no longer reach the
        /// view model once the page is left.
        /// </summary>
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Stop listening to the event when navigating away from the page.
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        private async void OnMapViewTapped(object sender, GeoViewInputEventArgs geoViewEventArgs)
        {
            var point = geoViewEventArgs.Location;
            // Map coordinates are doubles and are cast to decimal; a NaN or out-of-range double
            // makes the cast throw OverflowException.
            var simplePointGeometry = new SimplePointGeometry((decimal)point.X, (decimal)point.Y);
            await _viewModel.DisplayPopup(simplePointGeometry);
        }

        /// <summary>
        /// Takes an easting/northing (probably from the database) and converts it to a point out of the Esri library
        /// </summary>
        private Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            // Serializes the point to JSON and parses it with Esri's FromJson, so this only works
            // while SimplePointGeometry's JSON form is one that Esri accepts.
            return Geometry.FromJson(JsonConvert.SerializeObject(new SimplePointGeometry(easting, northing)));
        }

        /// <summary>
        /// Takes a WKT string and converts it to an Esri line
        /// </summary>
        private Geometry GetEsriLineString(string wktString)
        {
            // Parses the WKT into the app's line model and returns its Polyline property as the
            // Esri geometry.
            var lineString = new SimpleLineStringGeometry(wktString);
            return lineString.Polyline;
        }

        private void ZoomIn()
        {
            // Map scale is a denominator, so lowering it zooms in, e.g. 5000 becomes 4000. At a
            // scale of 1000 or less the requested value is zero or negative. The returned task is
            // not awaited.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }
        
        private void DisplayGps()
        {
        
            // FirstOrDefault finds at most one match, so only the first GPS graphic is removed
            // before a new one is added.
            var graphic = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);
            if (graphic != null)
            {
                _sketchOverlay.Graphics.Remove(graphic);
            }
            // The .Value reads assume both GPS coordinates of the current point are set.
            var gpsGeom = GetEsriPoint(_viewModel.CurrentPoint.GpsEasting.Value, _viewModel.CurrentPoint.GpsNorthing.Value);
            DisplayGeometry(gpsGeom, _gpsLocationSymbol);
        }

        private void DisplayGraphics(NewObjectGraphics assetGraphics)
        {
            _sketchOverlay.Graphics.Clear();

            // A null or point-type objectOffset falls through to the default offset. A non-point
            // objectOffset draws a line only for the four entity types below; any other type gets
            // no offset line. ToString is expected to produce WKT.
            if (assetGraphics.objectOffset != null && assetGraphics.objectOffset.GeometryType != "Point")
            {
                switch (assetGraphics.objectType)
                {
                    // Draw lines
                    case EntityType.Drain:
                        var drainGeom = GetEsriLineString(assetGraphics.objectOffset.ToString());
                        DisplayGeometry(drainGeom, _offsetLineSymbol);
                        break;
                    case EntityType.Gabion:
                        var gabionGeom = GetEsriLineString(assetGraphics.objectOffset.ToString());
                        DisplayGeometry(gabionGeom, _offsetLineSymbol);
                        break;
                    case EntityType.UnknownGroundwater:
                        var groundWaterGeom = GetEsriLineString(assetGraphics.objectOffset.ToString());
                        DisplayGeometry(groundWaterGeom, _offsetLineSymbol);
                        break;
                    case EntityType.RetainingWall:
                        var retainingWallGeom = GetEsriLineString(assetGraphics.objectOffset.ToString());
                        DisplayGeometry(retainingWallGeom, _offsetLineSymbol);
                        break;
                }
            }
            else
            {
                var defaultEsriGeom = GetEsriLineString(assetGraphics.offset.ToString());
                DisplayGeometry(defaultEsriGeom, _offsetLineSymbol);
            }

            // Location markers are added to the overlay after the offset line.
            DisplayLocations(assetGraphics);
        }
        
        private void DisplayLocations(NewObjectGraphics assetGraphics)
        {
            // Each of the four point pairs is checked on its own, so any mix of them can be drawn;
            // null picked points are skipped.
            if (assetGraphics.locationPickedPoint != null)
            {
                DisplayLocation(assetGraphics.locationPickedPoint, assetGraphics.locationSnappedPoint, _pickedXSymbol, _snappedXSymbol);
            }
            if (assetGraphics.startPickedPoint != null)
            {
                DisplayLocation(assetGraphics.startPickedPoint, assetGraphics.startSnappedPoint, _pickedXSymbol, _snappedXSymbol);
            }
            if (assetGraphics.midPickedPoint != null)
            {
                DisplayLocation(assetGraphics.midPickedPoint, assetGraphics.midSnappedPoint, _pickedXSymbol, _snappedXSymbol);
            }
            if (assetGraphics.endPickedPoint != null)
            {
                DisplayLocation(assetGraphics.endPickedPoint, assetGraphics.endSnappedPoint, _pickedCrossSymbol, _snappedCrossSymbol);
            }
        }

        private void DisplayLocation(Cydaria.Cobalt.SDK.Models.Network.Points.SimplePoint assetGraphicsPickedPoint, Cydaria.Cobalt.App.Models.Points.SnappedPoint assetGraphicsSnappedPoint, SimpleMarkerSymbol pickedPointSymbol, SimpleMarkerSymbol snappedPointSymbol)
        {
            //We can just pass these geometries straight to the map as they look right
            var pickedEsriGeom = GetEsriPoint(assetGraphicsPickedPoint.GpsEasting.Value, assetGraphicsPickedPoint.GpsNorthing.Value);
            // The picked marker is always drawn. The snapped marker and its connector appear only
            // when a snapped point exists.
            DisplayGeometry(pickedEsriGeom, pickedPointSymbol);
            
            // If we've drawn a new geom, we can create our own 'snapping line' for visual purposes
            if (assetGraphicsSnappedPoint != null)
            {
                var snappedEsriGeom = GetEsriPoint(assetGraphicsSnappedPoint.GpsEasting.Value, assetGraphicsSnappedPoint.GpsNorthing.Value);
                // The connector comes from the snapped point's LinePointGeometry WKT rather than
                // from the two markers. It is added before the snapped marker.
                var lineGeom = GetEsriLineString(assetGraphicsSnappedPoint.LinePointGeometry.ToString());
                DisplayGeometry(lineGeom, _lineSymbol);
                DisplayGeometry(snappedEsriGeom, snappedPointSymbol);
            }
        }

        private void DisplayGeometry(Geometry geometry, Symbol symbol)
        {
            // Pairs the geometry with the given symbol as a new graphic on the shared sketch
            // overlay.
            _sketchOverlay.Graphics.Add(new Graphic(geometry, symbol));
        }
    }
}
