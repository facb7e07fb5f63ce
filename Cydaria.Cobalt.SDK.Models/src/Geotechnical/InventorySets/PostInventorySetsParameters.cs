using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets
{
    /// <summary>
    /// Params for the InventorySets POST method.
    /// </summary>
    public class PostInventorySetsParameters
    {
        /// <summary>
        /// List of Items Ids to add to the new Inventory Set
        /// </summary>
        public List<Guid> InventoryItems { get; set; }

        /// <summary>
        /// The new inventory set object
        /// </summary>
        public InventorySet InventorySet { get; set; }
    }
}
