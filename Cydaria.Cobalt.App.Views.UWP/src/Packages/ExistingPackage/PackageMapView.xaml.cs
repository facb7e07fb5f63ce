/*
 * Hosts an ArcGIS map page for a package and feeds map taps and GPS positions through the view
 * model. A tap's location becomes a model point that the view model uses to show a popup. The GPS
 * marker is drawn on a sketch overlay and found again by its symbol instance, so it can be
 * replaced when redrawn. Model points reach Esri as geometry by round-tripping through JSON.
 */
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Cydaria.Cobalt.App.Models.Geometries;
using Newtonsoft.Json;

namespace Cydaria.Cobalt.App.Views.UWP.Packages.ExistingPackage
{
    [MvxViewFor(typeof(PackageMapViewModel))]
    public sealed partial class PackageMapView
    {
        /// <summary>
        /// Overlay holding drawn graphics, including the one GPS marker that DisplayGps replaces.
        /// </summary>
        private readonly GraphicsOverlay _sketchOverlay;
        private readonly SimpleMarkerSymbol _gpsLocationSymbol;

        private PackageMapViewModel? _viewModel;


        /// <summary>
        /// Detaching the tap handler stops taps from reaching the view model once the page is left.
        /// </summary>
        protected override void OnNavigatingFrom(Windows.UI.Xaml.Navigation.NavigatingCancelEventArgs e)
        {
            MapView.GeoViewTapped -= OnMapViewTapped;
        }

        private async void OnMapViewTapped(object sender, GeoViewInputEventArgs geoViewEventArgs)
        {
            var point = geoViewEventArgs.Location;
            // Esri coordinates are doubles; the model point type takes decimals.
            var geometry = new SimplePointGeometry((decimal) point.X, (decimal) point.Y);
            await _viewModel!.DisplayPopup(geometry);
        }

        private void ZoomIn()
        {
            // A smaller scale value shows more detail, so a scale of 5000 becomes 4000.
            MapView.SetViewpointScaleAsync(MapView.MapScale - 1000);
        }

        private void ZoomOut()
        {
            MapView.SetViewpointScaleAsync(MapView.MapScale + 1000);
        }

        private  void DisplayGps()
        {
            // The marker is matched by reference to this symbol instance, and the old one is
            // removed first so only one GPS graphic stays.
            var gps = _sketchOverlay.Graphics.FirstOrDefault(g => g.Symbol == _gpsLocationSymbol);
            if (gps != null)
            {
                _sketchOverlay.Graphics.Remove(gps);
            }
            var point = GetEsriPoint(_viewModel.CurrentPoint.GpsEasting.Value, _viewModel.CurrentPoint.GpsNorthing.Value);
            DisplayGeometry(point, _gpsLocationSymbol);
        }

        private Geometry GetEsriPoint(decimal easting, decimal northing)
        {
            var geometry = new SimplePointGeometry(easting, northing);
            // The model point is serialized with Newtonsoft and then parsed by Geometry.FromJson,
            // so its JSON shape must match Esri's geometry JSON.
            return Geometry.FromJson(JsonConvert.SerializeObject(geometry));
        }

        private void DisplayGeometry(Geometry geometry, Symbol symbol)
        {
            _sketchOverlay.Graphics.Add(new Graphic(geometry, symbol));
        }

    }
}
