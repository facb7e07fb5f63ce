/*
 * Pairs a slope geometry with its sync action.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;

namespace Cydaria.Cobalt.SDK.Models.Sync
{
    public class SyncSlopeGeometry : SyncBase
    {
        public SlopeGeometry SlopeGeometry { get; set; }
    }
}
