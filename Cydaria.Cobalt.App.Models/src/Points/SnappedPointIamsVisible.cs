/*
 * Display copy of an IAMS snapped point that keeps only its current and default flags and its
 * segment and carriageway strings. Chainage, geometries, road and area are left out.
 */
namespace Cydaria.Cobalt.App.Models.Points
{
    public class SnappedPointIamsVisible
    {
        public bool Current { get; set; }
        public bool Default { get; set; }
        public string NetworkSegmentIams { get; set; }
        public string CarriagewayDirection { get; set; }
        public string CarriagewayType { get; set; }

        /// <summary>
        /// Throws NullReferenceException if point is null. Values are copied once, so later changes
        /// to point are not reflected here.
        /// </summary>
        public SnappedPointIamsVisible(SnappedPointIams point)
        {
            Current = point.CurrentSnapPoint;
            Default = point.DefaultSnapPoint;
            NetworkSegmentIams = point.NetworkSegmentIAMS;
            CarriagewayDirection = point.CarriagewayDirection;
            CarriagewayType = point.CarriagewayType;

        }
    }
}
