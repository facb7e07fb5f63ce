/*
 * Carries an extents value as a nullable string; its format is not checked here.
 */
namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Assets
{
    public class GetAssetsWithinExtentsParameters
    {
        public string? Extents { get; set; }
    }
}
