/*
 * Extends the SDK location with area, road and carriageway direction fields plus IsLocal and
 * HasBeenEdited flags. The parameterless constructor marks a new location as local. The copying
 * constructor copies network, snap, override and reference fields from an existing location and
 * rounds only the GPS coordinates, to ten places.
 */
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using System;

namespace Cydaria.Cobalt.App.Models.Locations
{
    public class LocationExtended : Location
    {
        public Guid Area { get; set; }
        public string CarriagewayDirection { get; set; }
        public string Road { get; set; }
        public bool IsLocal { get; set; }
        public bool HasBeenEdited { get; set; }

        public LocationExtended()
        {
            IsLocal = true;
        }

        /// <summary>
        /// Throws NullReferenceException if location is null. Area, CarriagewayDirection and Road
        /// are not assigned here, and IsLocal and HasBeenEdited stay false.
        /// </summary>
        public LocationExtended(Location location)
        {
            Id = location.Id;
            Description = location.Description;
            Chainage = location.Chainage;
            // A null GPS value is skipped. For example, 1.234567890123 rounds to 1.2345678901,
            // while the snap coordinates below are copied unrounded.
            if (location.GpsEasting.HasValue) GpsEasting = Math.Round(location.GpsEasting.Value, 10);
            if (location.GpsNorthing.HasValue) GpsNorthing = Math.Round(location.GpsNorthing.Value, 10);
            SnapEastingOS = location.SnapEastingOS;
            SnapNorthingOS = location.SnapNorthingOS;
            SnapEastingIAMS = location.SnapEastingIAMS;
            SnapNorthingIAMS = location.SnapNorthingIAMS;
            NetworkSegmentOS = location.NetworkSegmentOS;
            NetworkSegmentIAMS = location.NetworkSegmentIAMS;
            ManualOverrideIAMS = location.ManualOverrideIAMS;
            ManualOverrideOS = location.ManualOverrideOS;
            CarriagewayType = location.CarriagewayType;
            RoadChainage = location.RoadChainage;
            ReferenceDistance = location.ReferenceDistance;
            ReferenceDirection = location.ReferenceDirection;
            ReferenceNonGps = location.ReferenceNonGps;
        }
    }
}
