using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets
{
    /// <summary>
    /// The parameters for Inventory Sets UpdateInventorySetReference method
    /// </summary>
    public class UpdateInventorySetReferenceParameters
    {
        /// <summary>
        /// List of Items Ids to associate with the Inventory Set
        /// </summary>
        public List<Guid> InventoryItems { get; set; }
    }
}
