/*
 * A condition item sync entry: the action from SyncBase, the general ConditionItem, and one
 * property for each specific condition kind, from animal burrowing to wedge block failure. Each of
 * these is an independent reference with no default. The class itself places no limit on how many
 * are set alongside ConditionItem, so a consumer must check which ones are present before reading
 * them.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
namespace Cydaria.Cobalt.SDK.Models.Sync
{
    public class SyncConditionItem: SyncBase
    {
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
    }
}
