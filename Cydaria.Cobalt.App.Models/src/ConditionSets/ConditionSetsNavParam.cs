using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using System;

namespace Cydaria.Cobalt.App.Models.ConditionSets
{
    /// <summary>
    /// Navigation parameter for the condition set list, carrying the parent screen and asset it was
    /// opened from.
    /// </summary>
    public class ConditionSetsNavParam : BaseNavParam
    {
        /// <summary>
        /// Type of parent screen
        /// </summary>
        public EntityType ParentType { get; set; }
        /// <summary>
        /// Visible id of the parent, kept alongside ParentType for display or lookup on the target
        /// screen.
        /// </summary>
        public int ParentVisibleId { get; set; }
        public GeotechnicalAssetExtended GeotechnicalAsset { get; set; }
        /// <summary>
        /// The latest activity ID
        /// </summary>
        public Guid? ActivityId { get; set; }
    }
}
