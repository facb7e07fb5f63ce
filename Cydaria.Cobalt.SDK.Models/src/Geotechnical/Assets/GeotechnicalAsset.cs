/*
 * Geotechnical asset record: type and status Guids, start and end position, road and carriageway
 * details, geology sources, inspection scheduling, construction and decommission dates with their
 * sources, and approval and network flags. Most references to lookup or related records are
 * nullable Guids, so only Id and the plain bool and int fields always hold a value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Assets
{
    public class GeotechnicalAsset
    {
        /// <summary>
        /// A new Guid is assigned on construction, so code updating an existing asset must copy the
        /// stored Id over it.
        /// </summary>
        [Key]
        public Guid Id { get; set; } = Guid.NewGuid();
        public int VisibleId { get; set; }
        public Guid? Type { get; set; }
        public Guid? Status { get; set; }
        public string? Description { get; set; }
        public Guid? Area { get; set; }
        /// <summary>
        /// Each end has both a location Guid and raw easting and northing decimals; nothing here
        /// keeps the two in step.
        /// </summary>
        public Guid? StartLocation { get; set; }
        public decimal? StartEasting { get; set; }
        public decimal? StartNorthing { get; set; }
        public string? StartCarriagewayType { get; set; }
        public Guid? EndLocation { get; set; }
        public decimal? EndEasting { get; set; }
        public decimal? EndNorthing { get; set; }
        public string? EndCarriagewayType { get; set; }
        public string? Geometry { get; set; }
        public string? Offset { get; set; }
        public Guid? ReviewRequired { get; set; }
        public string? Road { get; set; }
        public string? LocationDescription { get; set; }
        public int? PIFN { get; set; }
        public Guid? CarriagewaySide { get; set; }
        public string? CarriagewayDirection { get; set; }
        public string? SectionName { get; set; }
        public string? AdmmCode { get; set; }
        public string? UniclassCode2015 { get; set; }
        /// <summary>
        /// These four geology flags are nullable, so null means not recorded, which is distinct
        /// from false.
        /// </summary>
        public bool? GeologyBasedOnObservation { get; set; }
        public bool? GeologyBasedOnBGS { get; set; }
        public bool? GeologyBasedOnNewInvestigation { get; set; }
        public bool? GeologyBasedOnExistingInvestigation { get; set; }
        public string? GeologyDescription { get; set; }
        public Guid? InSituGeology { get; set; }
        public Guid? EmbankmentGeology { get; set; }
        public Guid? GeologyPrimary { get; set; }
        public Guid? InspectionReturnPeriod { get; set; }
        public bool? IsInspectionReturnPeriodAssessed { get; set; }
        public DateTime? LastPartialInspectionDate { get; set; }
        public DateTime? LastCompleteInspectionDate { get; set; }
        public DateTime? NextInspectionDate { get; set; }
        public DateTime? ConstructionDate { get; set; }
        public Guid? ConstructionDateSource { get; set; }
        public Guid? ConstructionDateSourceQuality { get; set; }
        public DateTime? DecommissionDate { get; set; }
        public Guid? DecommissionDateSource { get; set; }
        public Guid? DecommissionDateSourceQuality { get; set; }
        public Guid? DecommissionReason { get; set; }
        /// <summary>
        /// These three flags are plain bool, so an unset value reads as false rather than unknown.
        /// </summary>
        public bool IsAlternativePathUsed { get; set; }
        public bool HasBeenApproved { get; set; }
        public bool IsOffNetwork { get; set; }
        public Guid? OffNetworkReason { get; set; }
        public Guid? Package { get; set; }
        public DateTime? ArchivedDate { get; set; }
    }
}
