/*
 * Wraps the SDK inventory set with an IsLocal flag. The parameterless constructor marks a new,
 * locally created set. The copying constructor copies the fields of an existing set and clears the
 * flag. Coordinates are rounded to twelve decimal places as they are copied, and every other value
 * is assigned as given.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using System;

namespace Cydaria.Cobalt.App.Models.InventorySets
{
    public class InventorySetExtended : InventorySet
    {
        public bool IsLocal { get; set; }

        public InventorySetExtended()
        {
            IsLocal = true;
        }

        /// <summary>
        /// Throws NullReferenceException when inventorySet is null.
        /// </summary>
        public InventorySetExtended(InventorySet inventorySet)
        {
            Id = inventorySet.Id;
            GeotechnicalAsset = inventorySet.GeotechnicalAsset;
            VisibleId = inventorySet.VisibleId;
            Status = inventorySet.Status;
            Description = inventorySet.Description;
            StartLocation = inventorySet.StartLocation;
            StartChainage = inventorySet.StartChainage;

            // A null coordinate is skipped and leaves the property unassigned. For example,
            // 0.1234567890126 rounds to 0.123456789013.
            if (inventorySet.StartEasting.HasValue) StartEasting = Math.Round(inventorySet.StartEasting.Value, 12);
            if (inventorySet.StartNorthing.HasValue) StartNorthing = Math.Round(inventorySet.StartNorthing.Value, 12);

            EndLocation = inventorySet.EndLocation;
            EndChainage = inventorySet.EndChainage;

            if(inventorySet.EndEasting.HasValue) EndEasting = Math.Round(inventorySet.EndEasting.Value, 12);
            if (inventorySet.EndNorthing.HasValue) EndNorthing = Math.Round(inventorySet.EndNorthing.Value, 12);

            Geometry = inventorySet.Geometry;
            Offset = inventorySet.Offset;
            ReviewRequired = inventorySet.ReviewRequired;
            LegacyObservationReference = inventorySet.LegacyObservationReference;
            LegacyObservationNumber = inventorySet.LegacyObservationNumber;
            LegacyObservationId = inventorySet.LegacyObservationId;
            HasBeenApproved = inventorySet.HasBeenApproved;
            ArchivedDate = inventorySet.ArchivedDate;
            // Copied sets are explicitly marked non-local, the opposite of the parameterless
            // constructor.
            IsLocal = false;
        }
    }
}
