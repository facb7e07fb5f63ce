using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Users;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Filters
{
    /// <summary>
    /// Geotechnical Condition Items filter result
    /// </summary>
    public class ConditionItemsFilterResult
    {
        /// <summary>
        /// Geotechnical Assets of the Condition Items
        /// </summary>
        public List<GeotechnicalAsset> GeotechnicalAssets { get; set; }

        /// <summary>
        /// Inventory Items of the Condition Items
        /// </summary>
        public List<InventoryItem> InventoryItems { get; set; }

        /// <summary>
        /// Condition Sets of the Condition Items
        /// </summary>
        public List<ConditionSet> Sets { get; set; }

        /// <summary>
        /// Types of the Condition Items
        /// </summary>
        public List<Picklist> Types { get; set; }

        /// <summary>
        /// Available actions for the Condition Items
        /// </summary>
        public List<string> Actions { get; set; }

        /// <summary>
        /// Statuses of the Condition Items
        /// </summary>
        public List<Picklist> Statuses { get; set; }

        /// <summary>
        /// Users of the Condition Items
        /// </summary>
        public List<TrimmedUser> Users { get; set; }
    }
}
