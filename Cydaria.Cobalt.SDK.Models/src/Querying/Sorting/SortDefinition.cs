/*
 * One sort rule, a field name and a direction, which Newtonsoft writes as the enum's name rather
 * than its number.
 */
using Cydaria.Cobalt.SDK.Models.Querying.Ordering;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Cydaria.Cobalt.SDK.Models.Querying.Sorting
{
    public class SortDefinition<TModel> : ISortDefinition<TModel>
    {
        public string Field { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public OrderDirection Direction { get; set; }
    }
}
