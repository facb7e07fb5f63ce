// Stand-in for the GeoUK coordinate types the app uses: an ETRS89 latitude/longitude and an OSGB36
// National Grid easting/northing.
namespace GeoUK.Coordinates
{
    public class LatitudeLongitude
    {
        public LatitudeLongitude(double latitude, double longitude, double ellipsoidalHeight)
        {
            Latitude = latitude;
            Longitude = longitude;
            EllipsoidalHeight = ellipsoidalHeight;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public double EllipsoidalHeight { get; }
    }

    public class Osgb36
    {
        public Osgb36(double easting, double northing)
        {
            Easting = easting;
            Northing = northing;
        }

        public double Easting { get; }

        public double Northing { get; }
    }
}
