// Stand-in for the Xamarin.Essentials device GPS: the position comes from the environment variable
// COBALT_GPS="lat,lon[,alt]" (WGS84 degrees, metres); when it is unset the device has no fix (null).
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Best = 5
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public class Location
    {
        public Location(double latitude, double longitude, double? altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double? Altitude { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var setting = Environment.GetEnvironmentVariable("COBALT_GPS");
            if (string.IsNullOrWhiteSpace(setting))
                return Task.FromResult<Location>(null);

            var parts = setting.Split(',');
            if (parts.Length < 2 || parts.Length > 3)
                throw new FormatException("COBALT_GPS must be \"lat,lon[,alt]\": " + setting);

            double Parse(string part) => double.Parse(part.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);

            return Task.FromResult(new Location(Parse(parts[0]), Parse(parts[1]), parts.Length == 3 ? Parse(parts[2]) : (double?)null));
        }
    }

    /// <summary>Stand-in for the device's main thread: the action runs at once on the calling thread.</summary>
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            action();
        }
    }
}
