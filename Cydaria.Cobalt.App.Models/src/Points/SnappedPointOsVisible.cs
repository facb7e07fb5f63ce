/*
 * Display copy of a snapped point that keeps its two snap flags and its GPS coordinates rounded to
 * whole units.
 */
using System;
namespace Cydaria.Cobalt.App.Models.Points
{
    public class SnappedPointOsVisible
    {
        public bool Current { get; set; }
        public bool Default { get; set; }
        public decimal? GpsEasting { get; set; }
        public decimal? GpsNorthing { get; set; }

        public SnappedPointOsVisible(SnappedPointOs point)
        {
            Current = point.CurrentSnapPoint;
            Default = point.DefaultSnapPoint;
            // Value throws InvalidOperationException when a coordinate is null. Math.Round on
            // decimal rounds halves to even, so 10.6 becomes 11 and 2.5 becomes 2.
            GpsEasting = Math.Round(point.GpsEasting.Value);
            GpsNorthing = Math.Round(point.GpsNorthing.Value);
        }
    }
}
