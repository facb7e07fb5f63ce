// Stands in for the Esri ArcGIS Runtime (plain stand-in of a map renderer and map server): the
// runtime licence. No licence key is checked or made, so the app always runs unlicensed.
namespace Esri.ArcGISRuntime
{
    /// <summary>
    /// The licence state the runtime is in. This stand-in grants no licence.
    /// </summary>
    public enum LicenseStatus
    {
        Unlicensed
    }

    public static class ArcGISRuntimeEnvironment
    {
        public static LicenseStatus LicenseStatus { get; private set; } = LicenseStatus.Unlicensed;

        /// <summary>
        /// Grants no licence: the key is not validated and the app carries on unlicensed.
        /// </summary>
        public static void SetLicense(string licenseKey)
        {
            LicenseStatus = LicenseStatus.Unlicensed;
        }
    }
}
