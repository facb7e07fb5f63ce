/*
 * Wraps the SDK slope geometry with an IsLocal flag. The parameterless constructor marks a new,
 * local geometry. The copying constructor copies measurements, location, status, review and legacy
 * fields from an existing geometry and marks it non-local. Unlike the inventory set and location
 * wrappers, it rounds nothing.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;

namespace Cydaria.Cobalt.App.Models.SlopeGeometries
{
    public class SlopeGeometryExtended : SlopeGeometry
    {
        public bool IsLocal { get; set; }

        public SlopeGeometryExtended()
        {
            IsLocal = true;
        }

        /// <summary>
        /// Throws NullReferenceException if slopeGeometry is null. Every value, including Angle,
        /// Length, Height and Bearing, is assigned exactly as read.
        /// </summary>
        public SlopeGeometryExtended(SlopeGeometry slopeGeometry)
        {
            Id = slopeGeometry.Id;
            VisibleId = slopeGeometry.VisibleId;
            GeotechnicalAsset = slopeGeometry.GeotechnicalAsset;
            Location = slopeGeometry.Location;
            Chainage = slopeGeometry.Chainage;
            Status = slopeGeometry.Status;
            Type = slopeGeometry.Type;
            Angle = slopeGeometry.Angle;
            Length = slopeGeometry.Length;
            Height = slopeGeometry.Height;
            Bearing = slopeGeometry.Bearing;
            MorphologyFactor = slopeGeometry.MorphologyFactor;
            Description = slopeGeometry.Description;
            ReviewRequired = slopeGeometry.ReviewRequired;
            HasBeenApproved = slopeGeometry.HasBeenApproved;
            ArchivedDate = slopeGeometry.ArchivedDate;
            LegacyObservationReference = slopeGeometry.LegacyObservationReference;
            LegacyObservationNumber = slopeGeometry.LegacyObservationNumber;
            LegacyObservationId = slopeGeometry.LegacyObservationId;
            IsLocal = false;
        }
    }
}
