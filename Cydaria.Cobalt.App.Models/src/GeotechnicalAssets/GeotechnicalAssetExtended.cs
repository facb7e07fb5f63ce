/*
 * Extends the SDK asset with local state: when it last synced, its inspection status, and whether
 * it is local. The parameterless constructor makes a new asset that is local, open and never
 * synced. The copy constructor takes each listed field from a server asset, rounds the
 * coordinates, sets the status from updateAsset and stamps the sync time.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using System;

namespace Cydaria.Cobalt.App.Models.GeotechnicalAssets
{
    public class GeotechnicalAssetExtended : GeotechnicalAsset
    {
        /// <summary>
        /// Null means the asset has not been synced; the copy constructor sets it to the current
        /// UTC time.
        /// </summary>
        public DateTime? LastSynced { get; set; }

        public InspectionStatus InspectionStatus { get; set; }

        public bool IsLocal { get; set; }

        public GeotechnicalAssetExtended()
        {
            InspectionStatus = InspectionStatus.Open;
            IsLocal = true;
            LastSynced = null;
        }

        /// <summary>
        /// Each field is assigned by hand, so a property added to GeotechnicalAsset keeps its
        /// default here until a line is added for it.
        /// </summary>
        public GeotechnicalAssetExtended(GeotechnicalAsset asset, bool updateAsset = false)
        {
            this.Id = asset.Id;
            this.VisibleId = asset.VisibleId;
            this.Type = asset.Type;
            this.Status = asset.Status;
            this.Description = asset.Description;
            this.Area = asset.Area;
            this.StartLocation = asset.StartLocation;
            // Null coordinates are skipped and keep this object's default. Others are rounded to
            // 12 decimal places, midpoints to even, so 3.14159265358979 becomes 3.141592653590.
            if (asset.StartEasting != null)
                this.StartEasting = Math.Round(asset.StartEasting.Value, 12);
            if (asset.StartNorthing != null)
                this.StartNorthing = Math.Round(asset.StartNorthing.Value, 12);
            this.StartCarriagewayType = asset.StartCarriagewayType;
            this.EndLocation = asset.EndLocation;
            if (asset.EndEasting != null)
                this.EndEasting = Math.Round(asset.EndEasting.Value, 12);
            if (asset.EndNorthing != null)
                this.EndNorthing = Math.Round(asset.EndNorthing.Value, 12);
            this.EndCarriagewayType = asset.EndCarriagewayType;
            this.Geometry = asset.Geometry;
            this.Offset = asset.Offset;
            this.ReviewRequired = asset.ReviewRequired;
            this.Road = asset.Road;
            this.LocationDescription = asset.LocationDescription;
            this.PIFN = asset.PIFN;
            this.CarriagewaySide = asset.CarriagewaySide;
            this.CarriagewayDirection = asset.CarriagewayDirection;
            this.SectionName = asset.SectionName;
            this.AdmmCode = asset.AdmmCode;
            this.UniclassCode2015 = asset.UniclassCode2015;
            this.GeologyBasedOnObservation = asset.GeologyBasedOnObservation;
            this.GeologyBasedOnBGS = asset.GeologyBasedOnBGS;
            this.GeologyBasedOnNewInvestigation = asset.GeologyBasedOnNewInvestigation;
            this.GeologyBasedOnExistingInvestigation = asset.GeologyBasedOnExistingInvestigation;
            this.GeologyDescription = asset.GeologyDescription;
            this.InSituGeology = asset.InSituGeology;
            this.EmbankmentGeology = asset.EmbankmentGeology;
            this.GeologyPrimary = asset.GeologyPrimary;
            this.InspectionReturnPeriod = asset.InspectionReturnPeriod;
            this.IsInspectionReturnPeriodAssessed = asset.IsInspectionReturnPeriodAssessed;
            this.LastPartialInspectionDate = asset.LastPartialInspectionDate;
            this.LastCompleteInspectionDate = asset.LastCompleteInspectionDate;
            this.NextInspectionDate = asset.NextInspectionDate;
            this.ConstructionDate = asset.ConstructionDate;
            this.ConstructionDateSource = asset.ConstructionDateSource;
            this.ConstructionDateSourceQuality = asset.ConstructionDateSourceQuality;
            this.DecommissionDate = asset.DecommissionDate;
            this.DecommissionDateSource = asset.DecommissionDateSource;
            this.DecommissionDateSourceQuality = asset.DecommissionDateSourceQuality;
            this.DecommissionReason = asset.DecommissionReason;
            this.IsAlternativePathUsed = asset.IsAlternativePathUsed;
            this.HasBeenApproved = asset.HasBeenApproved;
            this.IsOffNetwork = asset.IsOffNetwork;
            this.OffNetworkReason = asset.OffNetworkReason;
            this.ArchivedDate = asset.ArchivedDate;

            // With the default false, a copy taken from the server is Open, the same as a new
            // asset.
            if (updateAsset)
                this.InspectionStatus = InspectionStatus.Closed;
            else
                this.InspectionStatus = InspectionStatus.Open;
            // Built from an existing asset, the copy is not local and counts as just synced.
            this.IsLocal = false;
            this.LastSynced = DateTime.UtcNow;
        }
    }
}
