/*
 * String constants for five asset type names; as const values they are copied into calling
 * assemblies at compile time.
 */
namespace Cydaria.Cobalt.SDK.Models.Geotechnical.Assets
{
    public static class GeotechnicalAssetTypes
    {
        public const string AT_GRADE = "At Grade";
        public const string BUND_BACK = "Bund (back)";
        public const string BUND_FRONT = "Bund (front)";
        public const string CUTTING = "Cutting";
        public const string EMBANKMENT = "Embankment";
    }
}
