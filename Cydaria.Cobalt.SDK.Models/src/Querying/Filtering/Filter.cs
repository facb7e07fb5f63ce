/*
 * A single filter condition made of an operator, a field name, a value and a negation flag,
 * convertible to and from its object-typed form. Newtonsoft's StringEnumConverter writes the
 * operator as its enum name rather than its number. Both conversions build a new filter and copy
 * the four members one by one, passing the same Value reference across.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Cydaria.Cobalt.SDK.Models.Querying.Filtering
{
    public class Filter<TModel> : IFilter<TModel>
        where TModel: class
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public FilterType Operator { get; set; }
        public string Field { get; set; }
        public object Value { get; set; }
        /// <summary>
        /// False by default, so the operator applies as written unless Not is set.
        /// </summary>
        public bool Not { get; set; } = false;

        public static implicit operator Filter<object>(Filter<TModel> filter)
        {
            return new Filter<object>
            {
                Operator = filter.Operator,
                Field = filter.Field,
                Value = filter.Value,
                Not = filter.Not
            };
        }

        public static implicit operator Filter<TModel>(Filter<object> filter)
        {
            return new Filter<TModel>
            {
                Operator = filter.Operator,
                Field = filter.Field,
                Value = filter.Value,
                Not = filter.Not
            };
        }
    }
}
