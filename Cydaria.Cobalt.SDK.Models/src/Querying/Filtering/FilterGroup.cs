/*
 * A tree of filters: each group joins its own filters and nested groups under one Condition, and
 * converts between its model-typed and object-typed forms. A nested group is converted by casting
 * it with the same operator, so the conversion recurses down the tree, and each filter goes
 * through Filter's own conversions. Because Select is lazy, the converted group holds queries over
 * the source sequences, so changes made to them before enumeration show up in the result.
 */
using System.Collections.Generic;
using System.Linq;
namespace Cydaria.Cobalt.SDK.Models.Querying.Filtering
{
    public class FilterGroup<TModel> : IFilterGroup<TModel, FilterGroup<TModel>, Filter<TModel>>
        where TModel: class
    {
        public Condition Condition { get; set; }
        /// <summary>
        /// Either sequence may be null; the conversions then leave it null instead of making an
        /// empty one.
        /// </summary>
        public IEnumerable<FilterGroup<TModel>> FilterGroups { get; set; }
        public IEnumerable<Filter<TModel>> Filters { get; set; }

        /// <summary>
        /// A null group maps to null. Nested groups and filters are converted lazily, on
        /// enumeration.
        /// </summary>
        public static implicit operator FilterGroup<object>(FilterGroup<TModel> filter)
        {
            return
                filter == null ?
                    null :
                    new FilterGroup<object>
                    {
                        Condition = filter.Condition,
                        FilterGroups = filter?.FilterGroups?.Select(g => (FilterGroup<object>)g),
                        Filters = filter?.Filters?.Select(f => (Filter<object>)f)
                    };
        }

        public static implicit operator FilterGroup<TModel>(FilterGroup<object> filter)
        {
            return
                filter == null ?
                    null :
                    new FilterGroup<TModel>
                    {
                        Condition = filter.Condition,
                        FilterGroups = filter?.FilterGroups?.Select(g => (FilterGroup<TModel>)g),
                        Filters = filter?.Filters?.Select(f => (Filter<TModel>)f)
                    };
        }
    }
}
