/*
 * Carries a whole extended inventory set object along with the package identifier.
 */
namespace Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet
{
    public class InventorySetDetailsNavParam : BaseNavParam
    {
        public InventorySetExtended InventorySet { get; set; }
    }
}
