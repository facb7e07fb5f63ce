/*
 * Snapped point that also records the NetworkSegmentOS string.
 */
namespace Cydaria.Cobalt.App.Models.Points
{
    public class SnappedPointOs : SnappedPoint
    {
        public string NetworkSegmentOS { get; set; }
    }
}
