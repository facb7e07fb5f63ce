/*
 * Rank tables in which a larger number ranks higher: class 1A maps to 4 and 3 maps to 1; index A
 * maps to 4 and D maps to 1. Looking up an unlisted code with the indexer throws.
 */
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.FeatureGrades
{
    public static class FeatureGradesOrderDictionaries
    {
        public static Dictionary<string, int> ClassesOrder = new() {
            { "1A", 4 },
            { "1D", 3 },
            { "2", 2 },
            { "3", 1 },
        };

        public static Dictionary<string, int> IndexesOrder = new() {
            { "A", 4 },
            { "B", 3 },
            { "C", 2 },
            { "D", 1 },
        };
    }
}
