/*
 * An ordered list of sort definitions that converts to and from its object-typed form. Unlike the
 * filter group conversions, these copy eagerly: AddRange builds the new definitions at once and
 * keeps their order. The result therefore does not follow later changes to the source list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cydaria.Cobalt.SDK.Models.Querying.Sorting
{
    public class SortGroup<TModel> : List<SortDefinition<TModel>>, ISortGroup<SortDefinition<TModel>, TModel>
        where TModel : class
    {
        /// <summary>
        /// A null group maps to null. Each definition is copied with its field and direction.
        /// </summary>
        public static implicit operator SortGroup<object>(SortGroup<TModel> sort)
        {
            if (sort == null)
            {
                return null;
            }
            var group = new SortGroup<object>();
            group.AddRange(sort.Select(s => new SortDefinition<object> { Field = s.Field, Direction = s.Direction }));
            return group;
        }

        /// <summary>
        /// The same eager copy in the other direction, again giving null for a null group.
        /// </summary>
        public static implicit operator SortGroup<TModel>(SortGroup<object> sort)
        {
            if (sort == null)
            {
                return null;
            }
            var group = new SortGroup<TModel>();
            group.AddRange(sort.Select(s => new SortDefinition<TModel> { Field = s.Field, Direction = s.Direction }));
            return group;
        }
    }
}
