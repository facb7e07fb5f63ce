/*
 * Condition item subtype that adds horizontal and vertical misalignment plus angular distortion,
 * all nullable decimals.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems
{
    public class DislocatedBarrier : ConditionItem
    {
        public decimal? MisalignHorizontal { get; set; }
        public decimal? MisalignVertical { get; set; }
        public decimal? AngularDistortion { get; set; }
    }
}
