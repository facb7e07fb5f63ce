/*
 * Carries an inventory set Guid together with the inherited package identifier.
 */
namespace Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet
{
    public class InventorySetContentsNavParam : BaseNavParam
    {
        public System.Guid InventorySetId { get; set; }
    }
}
