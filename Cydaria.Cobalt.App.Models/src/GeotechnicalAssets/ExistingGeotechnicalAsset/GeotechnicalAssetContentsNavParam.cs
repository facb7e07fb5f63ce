/*
 * Navigation parameter carrying one asset's Guid for the asset contents view.
 */
using System;

namespace Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset
{
    public class GeotechnicalAssetContentsNavParam : BaseNavParam
    {
        public Guid GeotechnicalAssetId { get; set; }
    }
}
