/*
 * Carries the same diagnostics state as NewActivityDetailsNavParam, minus its own Activity and
 * redirect flag, plus an initial mid-point flag. That state covers the asset, typed item objects,
 * sets, locations, slope geometries and removal lists. Apart from SetIdsToRecalculate, which
 * starts as an empty list, every property is null, false or the enum's first value until set. An
 * unset EntityType thus reads as GeotechnicalAsset and an unset ActionType as Create. The class
 * has no behaviour, so any rule between properties rests on the code that fills it.
 */
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using System;
using System.Collections.Generic;
using ActionType = Cydaria.Cobalt.App.Models.ActionType;
using EntityType = Cydaria.Cobalt.App.Models.EntityType;

namespace Cydaria.Cobalt.App.Models.Activities
{
    public class SelectActivityNavParam : BaseNavParam
    {
        #region Diagnostics navigation properties
        public GeotechnicalAssetExtended GeotechnicalAsset { get; set; }

        public SlopeGeometryExtended SlopeGeometry { get; set; }

        public InventoryItem InventoryItem { get; set; }
        public AccessConstraint AccessConstraint { get; set; }
        public Drainage Drainage { get; set; }
        public GeologyMaterial GeologyMaterial { get; set; }
        public SGM Sgm { get; set; }
        public Vegetation Vegetation { get; set; }

        public ConditionItem ConditionItem { get; set; }
        public AnimalBurrowing AnimalBurrowing { get; set; }
        public CableTrench CableTrench { get; set; }
        public CrackedPavement CrackedPavement { get; set; }
        public Desiccation Desiccation { get; set; }
        public DislocatedBarrier DislocatedBarrier { get; set; }
        public DislocatedTrees DislocatedTrees { get; set; }
        public DistortedStructure DistortedStructure { get; set; }
        public Erosion Erosion { get; set; }
        public GeneralDefect GeneralDefect { get; set; }
        public GeneralHazard GeneralHazard { get; set; }
        public HighMoistureContent HighMoistureContent { get; set; }
        public HydrophilicVegetation HydrophilicVegetation { get; set; }
        public LandfillProximity LandfillProximity { get; set; }
        public Leachate Leachate { get; set; }
        public Marshy Marshy { get; set; }
        public PlanarFailure PlanarFailure { get; set; }
        public Ponding Ponding { get; set; }
        public PoorBackfilledExcavation PoorBackfilledExcavation { get; set; }
        public Ravelling Ravelling { get; set; }
        public Repair Repair { get; set; }
        public Seepage Seepage { get; set; }
        public Slip Slip { get; set; }
        public SlopeBulge SlopeBulge { get; set; }
        public Subsidence Subsidence { get; set; }
        public TensionCracks TensionCracks { get; set; }
        public Terracing Terracing { get; set; }
        public ToeDebris ToeDebris { get; set; }
        public UnbackfilledExcavation UnbackfilledExcavation { get; set; }
        public WedgeBlockFailure WedgeBlockFailure { get; set; }

        public InventorySets.InventorySetExtended InventorySet { get; set; }
        /// <summary>
        /// Both item lists start null, so readers must check before enumerating.
        /// </summary>
        public List<InventoryItem> InventoryItems { get; set; }

        public ConditionSets.ConditionSetExtended ConditionSet { get; set; }
        public List<ConditionItem> ConditionItems { get; set; }

        public bool CreateStartSlopeGeometry { get; set; }

        public bool CreateMidSlopeGeometry { get; set; }

        public bool CreateEndSlopeGeometry { get; set; }

        public SlopeGeometryExtended StartSlopeGeometry { get; set; }
        public SlopeGeometryExtended MidSlopeGeometry { get; set; }
        public SlopeGeometryExtended EndSlopeGeometry { get; set; }
        /// <summary>
        /// The intermediate slope geometry has no Create flag, unlike start, mid and end.
        /// </summary>
        public SlopeGeometryExtended IntermediateSlopeGeometry { get; set; }

        public bool CreateEnd { get; set; }

        public bool IsLocatedByMidPoint { get; set; }

        /// <summary>
        /// A second flag beside IsLocatedByMidPoint with nothing here linking the two;
        /// NewActivityDetailsNavParam has no counterpart for it.
        /// </summary>
        public bool IsLocatedByMidPointInitial { get; set; }

        public bool ParentHasEndLocation { get; set; }

        public string ParentGeometry { get; set; }

        public LocationExtended StartLocation { get; set; }
        public LocationExtended MidLocation { get; set; }
        public LocationExtended EndLocation { get; set; }
        public LocationExtended IntermediateLocation { get; set; }

        public string LocationType { get; set; }

        public LocationExtended StartSlopeLocation { get; set; }
        public LocationExtended MidSlopeLocation { get; set; }
        public LocationExtended EndSlopeLocation { get; set; }

        /// <summary>
        /// Lists here, where NewActivityDetailsNavParam uses IEnumerable, so these can be assigned
        /// there directly but not the reverse.
        /// </summary>
        public List<InventoryItem> InventoryItemsToRemove { get; set; }

        public List<ConditionItem> ConditionItemsToRemove { get; set; }

        /// <summary>
        /// Starts as a new empty list per instance, so callers can Add without a null check and
        /// instances never share it unless one is assigned.
        /// </summary>
        public List<Guid> SetIdsToRecalculate { get; set; } = new List<Guid>();

        public EntityType EntityType { get; set; }

        public ActionType ActionType { get; set; }
        #endregion
    }
}
