/*
 * Holds condition item type names as string constants, so callers compare against and show the
 * same text. The class has no members other than these constants.
 */
namespace Cydaria.Cobalt.App.Models.ConditionItems
{
    /// <summary>
    /// Statics values of all condition item types
    /// </summary>
    public class ConditionItemTypes
    {
        /// <summary>
        /// Being const, each value is copied into referencing assemblies at compile time, so
        /// changed text takes effect elsewhere only after those assemblies are rebuilt. Comparing
        /// with == is case-sensitive and exact, so "slip" or "Slip " does not match SLIP.
        /// </summary>
        public const string ANIMAL_BURROWING = "Animal Burrowing";
        public const string CABLE_TRENCH = "Cable Trench";
        public const string CRACKED_PAVEMENT = "Cracked Pavement";
        public const string DESICCATION = "Desiccation";
        public const string DISLOCATED_BARRIER = "Dislocated Barrier";
        public const string DISLOCATED_TREES = "Dislocated Trees";
        public const string DISTORTED_STRUCTURE = "Distorted Structure";
        public const string EROSION = "Erosion";
        public const string GENERAL_DEFECT = "General Defect";
        public const string GENERAL_HAZARD = "General Hazard";
        public const string HIGH_MOISTURE_CONTENT = "High Moisture Content";
        public const string HYDROPHILIC_VEGETATION = "Hydrophilic Vegetation";
        public const string LANDFILL_PROXIMITY = "Landfill Proximity";
        public const string LEACHATE = "Leachate";
        public const string MARSHY = "Marshy";
        public const string PLANAR_FAILURE = "Planar Failure";
        public const string PONDING = "Ponding";
        public const string POOR_BACKFILLED_EXCAVATION = "Poor Backfilled Excavation";
        public const string RAVELLING = "Ravelling";
        public const string REPAIR = "Repair";
        public const string SEEPAGE = "Seepage";
        public const string SLIP = "Slip";
        public const string SLOPE_BULGE = "Slope Bulge";
        public const string SUBSIDENCE = "Subsidence";
        public const string TENSION_CRACKS = "Tension Cracks";
        public const string TERRACING = "Terracing";
        public const string TOE_DEBRIS = "Toe Debris";
        public const string UNBACKFILLED_EXCAVATION = "Unbackfilled Excavation";
        public const string WEDGE_BLOCK_FAILURE = "Wedge Block Failure";
    }
}
