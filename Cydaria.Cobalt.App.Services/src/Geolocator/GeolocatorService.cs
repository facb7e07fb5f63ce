/*
 * Reads the device GPS and turns the fix into OSGB easting and northing. There are two ways to get
 * a fix. GetCurrentPosition does one awaited read and throws if it fails. Subscribers are also
 * pushed a new fix every three seconds by a timer. On each tick, while any listener is registered,
 * one location is requested on the main thread, converted once and handed to every listener in
 * turn. A failure in one listener does not stop the others.
 */
using MvvmCross;
using MvvmCross.Logging;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using System;
using System.Collections.Generic;
using Cydaria.Cobalt.App.Services.Exceptions;
using Xamarin.Essentials;
using System.Threading;
using System.Threading.Tasks;
using GeoUK.OSTN;
using GeoUK.Coordinates;

namespace Cydaria.Cobalt.App.Services.Geolocator
{
    public class GeolocatorService : IGeolocatorService
    {
        /// <summary>
        /// Keeping the Timer in a field keeps it reachable. A System.Threading.Timer with no
        /// reference to it can be garbage-collected, and then it stops firing.
        /// </summary>
        private readonly Timer _autoRefresh;
        private readonly TimeSpan _refreshPeriod = TimeSpan.FromSeconds(3);

        private readonly Dictionary<string, PositionChangeListener> _listeners = new Dictionary<string, PositionChangeListener>();

        public GeolocatorService()
        {
            // Due time 0 makes the first tick fire as soon as the service is built. After that it
            // fires every 3000 ms on a thread-pool thread.
            _autoRefresh = new Timer(state =>
            {
                NotifyListeners();
            }, null, 0, (int)_refreshPeriod.TotalMilliseconds);            
        }

        private SimplePoint ConvertToOsgb(Location location)
        {
            // Latitude and longitude are treated as ETRS89. A missing altitude becomes 0 before
            // the OSTN transform.
            var etrsCoordinates = new LatitudeLongitude(location.Latitude, location.Longitude, location.Altitude.GetValueOrDefault());

            // The Etrs89ToOsgb transform converts the coordinates to OSGB. Only its Easting and
            // Northing are kept, cast from double to decimal.
            var osgbCoordinates = Transform.Etrs89ToOsgb(etrsCoordinates);

            var simplePoint = new SimplePoint
            {
                GpsEasting = (decimal)osgbCoordinates.Easting,
                GpsNorthing = (decimal)osgbCoordinates.Northing
            };

            return simplePoint;
        }

        public async Task<SimplePoint> GetCurrentPosition()
        {
            try
            {
                // Uses the best accuracy the device offers and waits up to 60 seconds for a fix.
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best,TimeSpan.FromSeconds(60)));
                
                return ConvertToOsgb(location);
            }
            catch (Exception e)
            {
                var logProvider = Mvx.IoCProvider.Resolve<IMvxLogProvider>();
                var log = logProvider.GetLogFor(nameof(GeolocatorService));
                log.Error(e,"Failed to retrieve GPS location: " + e.Message);
                // Only the message is carried into CannotRetrieveLocationException. The full
                // original exception is logged just above.
                throw ExceptionHandler.CannotRetrieveLocation(e.Message);
            }
        }

        private void NotifyListeners()
        {
            // With no subscribers the tick returns at once, so no GPS request is made.
            if (_listeners.Count == 0)
            {
                return;
            }

            // BeginInvokeOnMainThread queues the work and returns at once, so the timer does not
            // wait for it. A fix that takes longer than three seconds can overlap requests started
            // by later ticks.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(60)));
                    var position = ConvertToOsgb(location);

                    // All listeners get the same converted position from this one request. Each
                    // call has its own try, so a listener that throws is logged as a warning and
                    // the loop moves on.
                    foreach (var listener in _listeners)
                    {
                        try
                        {
                            listener.Value(position);
                        }
                        catch (Exception e)
                        {
                            var logProvider = Mvx.IoCProvider.Resolve<IMvxLogProvider>();
                            var log = logProvider.GetLogFor(nameof(GeolocatorService));
                            log.Warn("Error refreshing position in listener [" + listener.Key + "]: " + e.Message);
                        }
                    }
                }
                catch (Exception e)
                {
                    var logProvider = Mvx.IoCProvider.Resolve<IMvxLogProvider>();
                    var log = logProvider.GetLogFor(nameof(GeolocatorService));
                    log.Warn("Cannot update listeners: " + e.Message);
                }
            });
        }
        public void Subscribe(string identifier, PositionChangeListener listener)
        {
            // Dictionary.Add throws ArgumentException if the identifier is already subscribed.
            // Unsubscribe first to replace a listener.
            _listeners.Add(identifier, listener);
        }
        public void Unsubscribe(string identifier)
        {
            // Removing an identifier that isn't registered does nothing.
            _listeners.Remove(identifier);
        }
    }
}
