/*
 * Pairs a geotechnical asset with the sync action inherited from SyncBase.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
namespace Cydaria.Cobalt.SDK.Models.Sync
{
    public class SyncAsset: SyncBase
    {
        public GeotechnicalAsset GeotechnicalAsset { get; set; }
    }
}
