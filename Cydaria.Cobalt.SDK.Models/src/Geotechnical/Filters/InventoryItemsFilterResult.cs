using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Users;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Filters
{
    /// <summary>
    /// Geotechnical Inventory Items filter result
    /// </summary>
    public class InventoryItemsFilterResult
    {
        /// <summary>
        /// Geotechnical Assets of the Inventory Items
        /// </summary>
        public List<GeotechnicalAsset> GeotechnicalAssets { get; set; }

        /// <summary>
        /// Sets of the Inventory Items
        /// </summary>
        public List<InventorySet> Sets { get; set; }

        /// <summary>
        /// Types of the Inventory Items
        /// </summary>
        public List<Picklist> Types { get; set; }

        /// <summary>
        /// Available actions for the Inventory Items
        /// </summary>
        public List<string> Actions { get; set; }

        /// <summary>
        /// Statuses of the Inventory Items
        /// </summary>
        public List<Picklist> Statuses { get; set; }

        /// <summary>
        /// Users of the Inventory Items
        /// </summary>
        public List<TrimmedUser> Users { get; set; }
    }
}
