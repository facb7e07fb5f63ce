/*
 * Base condition item record that the specific defect and hazard classes extend. It holds parent
 * links, position, measured minimum distances, legacy references and approval state. Parent asset,
 * inventory item and condition set are separate nullable Guids, so an item can hang off any of
 * them or none.
 */
using System;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class ConditionItem
    {
        /// <summary>
        /// Generated on construction; overwrite it when mapping an existing item.
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid? GeotechnicalAsset { get; set; }
        public Guid? InventoryItem { get; set; }
        public Guid? ConditionSet { get; set; }
        public int VisibleId { get; set; }
        public Guid? Type { get; set; }
        public Guid? Status { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// Start and end each carry a location Guid, chainage, easting and northing; the mid point
        /// has only a location Guid.
        /// </summary>
        public Guid? StartLocation { get; set; }
        public decimal? StartChainage { get; set; }
        public decimal? StartEasting { get; set; }
        public decimal? StartNorthing { get; set; }
        public Guid? MidLocation { get; set; }
        public Guid? EndLocation { get; set; }
        public decimal? EndChainage { get; set; }
        public decimal? EndEasting { get; set; }
        public decimal? EndNorthing { get; set; }
        public string? Geometry { get; set; }
        public string? Offset { get; set; }
        public decimal? ItemLength { get; set; }
        public Guid? ReviewRequired { get; set; }
        /// <summary>
        /// Twelve nullable decimal minimum distances follow, each independent of the others.
        /// </summary>
        public decimal? MinDistanceRunning { get; set; }
        public decimal? MinDistanceCommsCable { get; set; }
        public decimal? MinDistanceHardshoulder { get; set; }
        public decimal? MinDistanceInhabited { get; set; }
        public decimal? MinDistanceSafetyBarrier { get; set; }
        public decimal? MinDistanceNonInhabited { get; set; }
        public decimal? MinDistanceCommsCabiner { get; set; }
        public decimal? MinDistanceStructure { get; set; }
        public decimal? MinDistanceDrainage { get; set; }
        public decimal? MinDistancePylon { get; set; }
        public decimal? MinDistanceBoundary { get; set; }
        public decimal? MinDistanceOther { get; set; }
        public string? DescriptionOther { get; set; }
        public int? LegacyObservationId { get; set; }
        public int? LegacyObservationNumber { get; set; }
        public string? LegacyObservationReference { get; set; }
        /// <summary>
        /// HasBeenApproved and IsLocal are plain bool, so both default to false.
        /// </summary>
        public bool HasBeenApproved { get; set; }
        public DateTime? ArchivedDate { get; set; }
        public bool IsLocal { get; set; }
    }
}
