/*
 * Asset type names as constants, and a buffer distance for each type, keyed by those exact
 * strings.
 */
using System.Collections.Generic;

namespace Cydaria.Cobalt.App.Models.GeotechnicalAssets
{
    public static class GeotechnicalAssetTypes
    {
        public const string AT_GRADE = "At Grade";
        public const string BUND_BACK = "Bund (back)";
        public const string BUND_FRONT = "Bund (front)";
        public const string CUTTING = "Cutting";
        public const string EMBANKMENT = "Embankment";

        /// <summary>
        /// Keys match case-sensitively, and indexing a type that is not listed throws
        /// KeyNotFoundException. The table is static and can be changed.
        /// </summary>
        public static Dictionary<string, double> BufferDistances = new Dictionary<string, double>()
        {
            { AT_GRADE, 5 },
            { CUTTING, 5 },
            { EMBANKMENT, 5 },
            { BUND_BACK, 7 },
            { BUND_FRONT, 3 }
        };
    }
}
