using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets

{
    /// <summary>
    /// Geotechnical Inventory Set
    /// </summary>
    public class InventorySet
    {
        /// <summary>
        /// Unique Identifier for Inventory Set
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Unique Identifier for Geotechnical Asset
        /// </summary>
        public Guid? GeotechnicalAsset { get; set; }

        /// <summary>
        /// Unique Visible Identifier for Inventory Set
        /// </summary>
        public int VisibleId { get; set; }

        /// <summary>
        /// Unique Identifier for Inventory Set Status
        /// </summary>
        public Guid? Status { get; set; }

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
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Unique Identifier for Review Required
        /// </summary>
        public Guid? ReviewRequired { get; set; }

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
    }
}
