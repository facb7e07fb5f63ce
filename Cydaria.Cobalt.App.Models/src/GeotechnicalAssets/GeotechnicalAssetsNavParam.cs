/*
 * Navigation parameter with an optional activity Guid and optional counts of assets to sync and
 * assets synced.
 */
using System;

namespace Cydaria.Cobalt.App.Models.GeotechnicalAssets
{
    public class GeotechnicalAssetsNavParam : BaseNavParam
    {
        public Guid? ActivityId { get; set; }
        public int? AssetsToBeSyncedCount { get; set; }
        public int? SyncedAssetsCount { get; set; }
    }
}
