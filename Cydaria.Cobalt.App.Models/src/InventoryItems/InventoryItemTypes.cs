/*
 * String constants naming inventory item types. Being const, their values are compiled into each
 * caller, so a change needs callers rebuilt.
 */
namespace Cydaria.Cobalt.App.Models.InventoryItems
{
    public class InventoryItemTypes
    {
        public const string ACCESS_CONSTRAINT = "Access Constraint";
        public const string DRAINAGE = "Drainage";
        public const string GEOLOGY_MATERIAL = "Geology Material";
        public const string SGM = "SGM";
        public const string VEGETATION = "Vegetation";
    }
}
