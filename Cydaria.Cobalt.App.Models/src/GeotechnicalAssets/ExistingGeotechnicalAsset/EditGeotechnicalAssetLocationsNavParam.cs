/*
 * Navigation parameter carrying one asset's Guid for editing its locations.
 */
using System;

namespace Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset
{
    public class EditGeotechnicalAssetLocationsNavParam : BaseNavParam
    {
        public Guid GeotechnicalAssetId { get; set; }
    }
}
