/*
 * Lets the user set a condition item's location by tapping an ArcGIS map. Each tap becomes a
 * decimal point that goes to the view model, which then shows a popup. The view model's GPS
 * position, picked and snapped points, offset line and parent and grandparent geometries are drawn
 * into one shared sketch overlay, each kind with its own symbol. Coordinates and WKT strings
 * become ArcGIS geometries either by a JSON round trip or through SimpleLineStringGeometry. The
 * clear handler and DisplayGraphics empty the whole overlay, while DisplayGps replaces only the
 * GPS marker.
 */
using System;
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Map;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using Cydaria.Cobalt.App.Views.UWP.Shared.Popup;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using NetTopologySuite.Geometries;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Navigation;
using Colors = System.Drawing.Color;
using Geometry = Esri.ArcGISRuntime.Geometry.Geometry;
using MGlobe = Cydaria.Cobalt.App.Models.Map.Globals;

namespace Cydaria.Cobalt.App.Views.UWP.ConditionItems.ExistingConditionItem
{
    [MvxViewFor(typeof(EditConditionItemLocationsViewModel))]
    public sealed partial class EditConditionItemLocationsView : PageWithInteractions
    {
        /// <summary>
        /// Every graphic on this page goes into this one overlay, and graphics are told apart only
        /// by which symbol instance they carry, which DisplayGps uses to find the GPS marker.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;
        /// <summary>
        /// Start and mid picked points use the X marker, end picked points use the cross, and
        /// inventory-item parents that are points use the square.
        /// </summary>
        private readonly SimpleMarkerSymbol _pickedXSymbol;
        private readonly SimpleMarkerSymbol _pickedCrossSymbol;
        private readonly SimpleMarkerSymbol _pickedSquareSymbol;
        /// <summary>
        /// The snapped X marks start and mid snapped points, and the snapped cross marks the end
        /// one.
        /// </summary>
        private readonly SimpleMarkerSymbol _snappedXSymbol;
        private readonly SimpleMarkerSymbol _snappedCrossSymbol;
        /// <summary>
        /// Draws each snapped point's LinePointGeometry line.
        /// </summary>
        private readonly SimpleLineSymbol _lineSymbol;
        
        /// <summary>
        /// Shared by asset parents and by the grandparent geometry, so the two look the same on the
        /// map.
        /// </summary>
        private readonly SimpleLineSymbol _assetLineSymbol;
        private readonly SimpleLineSymbol _inventoryItemLineSymbol;
        private readonly SimpleLineSymbol _conditionItemLineSymbol;
        private readonly SimpleLineSymbol _iamsSegmentSymbol;
        
        private EditConditionItemLocationsViewModel _viewModel;

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            // Detaches the tap handler so map taps no longer update the view model or open popups
            // once the page is being left.
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            // Removes every graphic, including the GPS marker and parent lines, before the view
            // model's location is cleared.
            _sketchOverlay.Graphics.Clear();
            _viewModel.ClearLocation();
        }

        private void ZoomIn()
        {
            // A smaller scale denominator zooms in, so a scale of 5000 becomes 4000. The step is a
            // fixed 1000 rather than a proportion, and the returned task is not awaited.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            // Adds the same fixed 1000, so 5000 becomes 6000.
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }

        private void DisplayGps()
        {
            // The GPS marker is found by symbol reference. Removing it first means repeated calls
            // move the marker instead of stacking copies.
            var graphic = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);

            if (graphic != null)
            {
                _sketchOverlay.Graphics.Remove(graphic);
            }

            // Requires CurrentPoint to have both GPS coordinates, because reading Value on an
            // empty nullable throws.
            var gpsEsriPoint = GetEsriPoint(_viewModel.CurrentPoint.GpsEasting!.Value,
                _viewModel.CurrentPoint.GpsNorthing!.Value);

            DisplayGeometry(gpsEsriPoint, _gpsLocationSymbol);
        }

        private void GetLocationFromGps_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.OnGetLocationFromGpsClicked();
        }

        private async void OnMapViewTapped(object sender, Esri.ArcGISRuntime.UI.Controls.GeoViewInputEventArgs geoViewEventArgs)
        {
            var esriPoint = geoViewEventArgs.Location;
            // The tap location's X and Y doubles are cast to decimal, the type SimplePointGeometry
            // uses.
            var simplePoint = new SimplePointGeometry((decimal) esriPoint.X, (decimal) esriPoint.Y);
            
            _viewModel.OnPickedPointChange(simplePoint);
            
            // Awaited after the picked point is passed on, so the popup is shown only once the
            // view model has the new point.
            await _viewModel.DisplayPopup(simplePoint);
        }

        private Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            // The conversion relies on SimplePointGeometry serializing to JSON that
            // Geometry.FromJson accepts.
            var pointJson = JsonConvert.SerializeObject(new SimplePointGeometry(easting, northing));

            return Geometry.FromJson(pointJson);
        }
        
        private Geometry GetEsriPoint(string wktString)
        {
            var pointJson = JsonConvert.SerializeObject(new SimplePointGeometry(wktString));

            return Geometry.FromJson(pointJson);
        }
        
        private Geometry GetEsriLineString(string wktString)
        {
            // The WKT string is parsed by SimpleLineStringGeometry, and its Polyline property is
            // returned as the ArcGIS geometry.
            var simpleLine = new SimpleLineStringGeometry(wktString);

            return simpleLine.Polyline;
        }

        private void DisplayGraphics(NewObjectGraphics itemGraphics)
        {
            // The overlay is rebuilt from scratch, so graphics from an earlier call or a GPS
            // marker do not survive. Every draw below is skipped when its source is null.
            _sketchOverlay.Graphics.Clear();
            
            if (itemGraphics.iamsSegment != null)
            {
                // The segment's string form is parsed as WKT, so it must be a line string.
                var wktString = itemGraphics.iamsSegment.ToString();
                var esriGeometry = GetEsriLineString(wktString);
                
                DisplayGeometry(esriGeometry, _iamsSegmentSymbol);
            }

            if (itemGraphics.startPickedPoint != null)
            {
                var esriGeometry = GetEsriPoint(
                    itemGraphics.startPickedPoint.GpsEasting!.Value,
                    itemGraphics.startPickedPoint.GpsNorthing!.Value
                );
                    
                DisplayGeometry(esriGeometry, _pickedXSymbol);
            }

            if (itemGraphics.startSnappedPoint != null)
            {
                var esriPointGeometry = GetEsriPoint(
                    itemGraphics.startSnappedPoint.GpsEasting!.Value, 
                    itemGraphics.startSnappedPoint.GpsNorthing!.Value
                );

                // Each snapped point also carries a line geometry. It is added before the point
                // marker, so the marker comes later in the overlay.
                var esriLineGeometry = GetEsriLineString(itemGraphics.startSnappedPoint.LinePointGeometry.ToString());
                
                DisplayGeometry(esriLineGeometry, _lineSymbol);
                DisplayGeometry(esriPointGeometry, _snappedXSymbol);
            }
            
            if (itemGraphics.midPickedPoint != null)
            {
                var esriGeometry = GetEsriPoint(
                    itemGraphics.midPickedPoint.GpsEasting!.Value,
                    itemGraphics.midPickedPoint.GpsNorthing!.Value
                );
                    
                DisplayGeometry(esriGeometry, _pickedXSymbol);
            }
            
            if (itemGraphics.midSnappedPoint != null)
            {
                var esriPointGeometry = GetEsriPoint(
                    itemGraphics.midSnappedPoint.GpsEasting!.Value, 
                    itemGraphics.midSnappedPoint.GpsNorthing!.Value
                );

                var esriLineGeometry = GetEsriLineString(itemGraphics.midSnappedPoint.LinePointGeometry.ToString());
                
                DisplayGeometry(esriLineGeometry, _lineSymbol);
                DisplayGeometry(esriPointGeometry, _snappedXSymbol);
            }
            
            if (itemGraphics.endPickedPoint != null)
            {
                var esriGeometry = GetEsriPoint(
                    itemGraphics.endPickedPoint.GpsEasting!.Value,
                    itemGraphics.endPickedPoint.GpsNorthing!.Value
                );
                    
                // Only the end points switch from the X markers to the cross markers, which sets
                // the end apart from the start and mid points.
                DisplayGeometry(esriGeometry, _pickedCrossSymbol);
            }
            
            if (itemGraphics.endSnappedPoint != null)
            {
                var esriPointGeometry = GetEsriPoint(
                    itemGraphics.endSnappedPoint.GpsEasting!.Value, 
                    itemGraphics.endSnappedPoint.GpsNorthing!.Value
                );

                var esriLineGeometry = GetEsriLineString(itemGraphics.endSnappedPoint.LinePointGeometry.ToString());
                
                DisplayGeometry(esriLineGeometry, _lineSymbol);
                DisplayGeometry(esriPointGeometry, _snappedCrossSymbol);
            }

            // The offset is drawn only when it is a line string. Any other geometry, or null,
            // draws nothing.
            if (itemGraphics.offset is LineString)
            {
                var wktString = itemGraphics.offset.ToString();
                var esriGeometry = GetEsriLineString(wktString);
                
                DisplayGeometry(esriGeometry, _conditionItemLineSymbol);
            }
            
            if (itemGraphics.parentGeometry != null)
            {
                // Only asset and inventory-item parents are drawn; any other parent type draws
                // nothing.
                switch (itemGraphics.parentType)
                {
                    case EntityType.Asset:
                    {
                        var assetEsriGeometry = GetEsriLineString(itemGraphics.parentGeometry.ToString());
                
                        DisplayGeometry(assetEsriGeometry, _assetLineSymbol);
                        break;
                    }
                    case EntityType.InventoryItem:
                    {
                        var resultTypeGeometryString = itemGraphics.parentGeometry;

                        // A WKT string that starts with 'L' is treated as a line. Anything else is
                        // parsed as a point, for example "POINT (…)" is drawn with the square
                        // marker.
                        if (resultTypeGeometryString[0] == 'L')
                        {
                            var esriGeometry = GetEsriLineString(resultTypeGeometryString);

                            DisplayGeometry(esriGeometry, _inventoryItemLineSymbol);
                        }
                        else
                        {
                            var esriGeometry = GetEsriPoint(resultTypeGeometryString);

                            DisplayGeometry(esriGeometry, _pickedSquareSymbol);
                        }
                        
                        break;
                    }
                }
            }
            
            if (itemGraphics.grandParentGeometry != null)
            {
                // The grandparent is always parsed as a line string.
                var grandParentEsriGeometry = GetEsriLineString(itemGraphics.grandParentGeometry.ToString());
                
                DisplayGeometry(grandParentEsriGeometry, _assetLineSymbol);
            }
        }

        private void DisplayGeometry(Geometry geometry, Esri.ArcGISRuntime.Symbology.Symbol symbol)
        {
            // Adds one graphic per call, so the overlay's draw order follows the order of the
            // calls.
            _sketchOverlay.Graphics.Add(new(geometry, symbol));
        }
    }
}
