/*
 * Navigation parameter carrying a whole extended asset object for the details view.
 */
namespace Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset
{
    public class GeotechnicalAssetDetailsNavParam : BaseNavParam
    {
        public GeotechnicalAssetExtended GeotechnicalAsset { get; set; }
    }
}
