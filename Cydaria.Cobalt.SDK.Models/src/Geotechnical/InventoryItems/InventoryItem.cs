using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems

{
    /// <summary>
    /// Geotechnical Inventory Item
    /// </summary>
    public class InventoryItem
    {
        /// <summary>
        /// Unique Identifier for Inventory Item
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Unique Identifier for Geotechnical Asset
        /// </summary>
        public Guid? GeotechnicalAsset { get; set; }

        /// <summary>
        /// Unique Identifier for Inventory Set
        /// </summary>
        public Guid? InventorySet { get; set; }

        /// <summary>
        /// Unique Visible Identifier for Inventory Item
        /// </summary>
        public int VisibleId { get; set; }

        /// <summary>
        /// Unique Identifier for Inventory Item Type
        /// </summary>
        public Guid? Type { get; set; }

        /// <summary>
        /// Unique Identifier for Inventory Item Status
        /// </summary>
        public Guid? Status { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Unique Identifier for Starting Location
        /// </summary>
        public Guid? StartLocation { get; set; }

        /// <summary>
        /// Starting Chainage
        /// </summary>
        public decimal? StartChainage { get; set; }

        /// <summary>
        /// Starting Easting
        /// </summary>
        public decimal? StartEasting { get; set; }

        /// <summary>
        /// Starting Northing
        /// </summary>
        public decimal? StartNorthing { get; set; }

        /// <summary>
        /// Unique Identifier for Middle Location
        /// </summary>
        public Guid? MidLocation { get; set; }

        /// <summary>
        /// Unique Identifier for Ending Location
        /// </summary>
        public Guid? EndLocation { get; set; }

        /// <summary>
        /// Ending Chainage
        /// </summary>
        public decimal? EndChainage { get; set; }

        /// <summary>
        /// Ending Easting
        /// </summary>
        public decimal? EndEasting { get; set; }

        /// <summary>
        /// Ending Northing
        /// </summary>
        public decimal? EndNorthing { get; set; }

        /// <summary>
        /// Geometry
        /// </summary>
        public string Geometry { get; set; }

        /// <summary>
        /// Offset
        /// </summary>
        public string Offset { get; set; }

        /// <summary>
        /// Item Length
        /// </summary>
        public decimal? ItemLength { get; set; }

        /// <summary>
        /// Unique Identifier for Review Required
        /// </summary>
        public Guid? ReviewRequired { get; set; }

        /// <summary>
        /// Construction Date
        /// </summary>
        public DateTime? ConstructionDate { get; set; }

        /// <summary>
        /// Unique Identifier for Construction Date Source
        /// </summary>
        public Guid? ConstructionDateSource { get; set; }

        /// <summary>
        /// Unique Identifier for Construction Date Source Quality
        /// </summary>
        public Guid? ConstructionDateSourceQuality { get; set; }

        /// <summary>
        /// Decommission Date
        /// </summary>
        public DateTime? DecommissionDate { get; set; }

        /// <summary>
        /// Unique Identifier for DecommissionDateSource
        /// </summary>
        public Guid? DecommissionDateSource { get; set; }

        /// <summary>
        /// Unique Identifier for DecommissionDateSourceQuality
        /// </summary>
        public Guid? DecommissionDateSourceQuality { get; set; }

        /// <summary>
        /// Unique Identifier for Decommission Reason
        /// </summary>
        public Guid? DecommissionReason { get; set; }

        /// <summary>
        /// Legacy Observation Id
        /// </summary>
        public int? LegacyObservationId { get; set; }

        /// <summary>
        /// Legacy Observation Number
        /// </summary>
        public int? LegacyObservationNumber { get; set; }

        /// <summary>
        /// Legacy Observation Reference
        /// </summary>
        public string LegacyObservationReference { get; set; }

        /// <summary>
        /// Has Been Approved
        /// </summary>
        public bool HasBeenApproved { get; set; }

        /// <summary>
        /// Archived Date
        /// </summary>
        public DateTime? ArchivedDate { get; set; }

        /// <summary>
        /// IsLocalBit
        /// </summary>
        public bool IsLocal { get; set; }


    }
}
