// Stand-in for GeoUK.OSTN's ETRS89 to OSGB36 transform, handing on to ProjNET: a 7-parameter Helmert
// shift (ETRS89/WGS84 to OSGB36 on Airy 1830), then the National Grid Transverse Mercator
// (EPSG:27700). Without the OSTN15 grid the result is within a few metres of OSTN15's.
using System;
using GeoUK.Coordinates;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace GeoUK.OSTN
{
    public static class Transform
    {
        private const string BritishNationalGridWkt =
            "PROJCS[\"OSGB 1936 / British National Grid\"," +
            "GEOGCS[\"OSGB 1936\",DATUM[\"OSGB_1936\",SPHEROID[\"Airy 1830\",6377563.396,299.3249646]," +
            "TOWGS84[446.448,-125.157,542.06,0.15,0.247,0.842,-20.489]]," +
            "PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]," +
            "PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",49],PARAMETER[\"central_meridian\",-2]," +
            "PARAMETER[\"scale_factor\",0.9996012717],PARAMETER[\"false_easting\",400000],PARAMETER[\"false_northing\",-100000]," +
            "UNIT[\"metre\",1],AUTHORITY[\"EPSG\",\"27700\"]]";

        private static readonly ICoordinateTransformation Etrs89ToBritishNationalGrid =
            new CoordinateTransformationFactory().CreateFromCoordinateSystems(
                GeographicCoordinateSystem.WGS84,
                (ProjectedCoordinateSystem)new CoordinateSystemFactory().CreateFromWkt(BritishNationalGridWkt));

        private static readonly object Lock = new object();

        /// <summary>Throws outside the National Grid's extent (0-700 km east, 0-1250 km north), as the OSTN15 grid does.</summary>
        public static Osgb36 Etrs89ToOsgb(LatitudeLongitude coordinates)
        {
            double easting = coordinates.Longitude, northing = coordinates.Latitude, height = coordinates.EllipsoidalHeight;
            lock (Lock)
            {
                Etrs89ToBritishNationalGrid.MathTransform.Transform(ref easting, ref northing, ref height);
            }

            if (double.IsNaN(easting) || double.IsNaN(northing) || easting < 0 || easting >= 700000 || northing < 0 || northing >= 1250000)
                throw new ArgumentOutOfRangeException(nameof(coordinates), "The position is outside the National Grid.");

            return new Osgb36(easting, northing);
        }
    }
}
