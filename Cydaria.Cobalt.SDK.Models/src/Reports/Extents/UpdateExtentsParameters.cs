/*
 * Carries a report's new extents value as a string.
 */
namespace Cydaria.Cobalt.SDK.Models.Reports.Extents
{
    public class UpdateExtentsParameters
    {
        public string Extents { get; set; }
    }
}
