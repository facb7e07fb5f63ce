/*
 * The four item and set distances rise in steps of three, from 9 to 18; the center offset is far
 * smaller.
 */
namespace Cydaria.Cobalt.App.Models.Constants
{
    public static class Offsets
    {
        public const double CENTER_OFFSET_DISTANCE = 0.01;
        public const double INVENTORY_ITEM_DISTANCE = 9;
        public const double INVENTORY_SET_DISTANCE = 12;
        public const double CONDITION_ITEM_DISTANCE = 15;
        public const double CONDITION_SET_DISTANCE = 18;
    }
}
