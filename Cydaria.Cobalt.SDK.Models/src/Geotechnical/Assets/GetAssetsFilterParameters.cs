/*
 * Filter-result parameters for GeotechnicalAsset, adding nothing to the base.
 */
using Cydaria.Cobalt.SDK.Models.Querying.Filtering;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Assets
{
    public class GetAssetsFilterParameters: FilterResultParameters<GeotechnicalAsset>
    {
    }
}
