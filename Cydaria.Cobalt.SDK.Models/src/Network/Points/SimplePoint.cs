/*
 * Holds an optional easting and northing, each a nullable decimal.
 */
namespace Cydaria.Cobalt.SDK.Models.Network.Points
{
    public class SimplePoint
    {
        public decimal? GpsEasting { get; set; }

        public decimal? GpsNorthing { get; set; }

    }
}
