/*
 * Holds the offset, limit, history, filter and sort for a paged query over TModel, and converts it
 * to and from the object-typed form. Each conversion builds a new instance and runs Filter and
 * Sort through the implicit operators on FilterGroup and SortGroup.
 */
using Cydaria.Cobalt.SDK.Models.Querying.Filtering;
using Cydaria.Cobalt.SDK.Models.Querying.Sorting;
using Cydaria.Cobalt.SDK.Models.Querying.Temporal;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Querying.Paging
{
    public class PagedResultParameters<TModel> where TModel: class
    {
        /// <summary>
        /// Offset starts at 0. Limit has no default and stays null unless set.
        /// </summary>
        [Range(0, int.MaxValue)]
        public int? Offset { get; set; } = 0;

        /// <summary>
        /// RangeAttribute passes a null value, so the 0 to int.MaxValue check applies only when
        /// Limit is set.
        /// </summary>
        [Range(0, int.MaxValue)]
        public int? Limit { get; set; }

        public History History { get; set; }

        public FilterGroup<TModel> Filter { get; set; }

        public SortGroup<TModel> Sort { get; set; }

        /// <summary>
        /// Offset, Limit, History, Filter and Sort are copied. A
        /// null source yields null fields rather than throwing.
        /// </summary>
        public static implicit operator PagedResultParameters<object>(PagedResultParameters<TModel> parameters)
        {
            // With a null source, Offset is set to null here, which replaces the initializer's 0.
            return new PagedResultParameters<object>
            {
                Offset = parameters?.Offset,
                Limit = parameters?.Limit,
                History = parameters?.History,
                Filter = (FilterGroup<object>)parameters?.Filter,
                Sort = (SortGroup<object>)parameters?.Sort
            };
        }

        public static implicit operator PagedResultParameters<TModel>(PagedResultParameters<object> parameters)
        {
            // Filter contents are converted lazily, when they are enumerated, while Sort
            // definitions are copied into a new list at once.
            return new PagedResultParameters<TModel>
            {
                Offset = parameters?.Offset,
                Limit = parameters?.Limit,
                History = parameters?.History,
                Filter = (FilterGroup<TModel>)parameters?.Filter,
                Sort = (SortGroup<TModel>)parameters?.Sort
            };
        }
    }
}
