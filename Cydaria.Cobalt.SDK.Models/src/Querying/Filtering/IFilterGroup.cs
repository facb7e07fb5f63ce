/*
 * Describes a recursive filter tree, where each group holds its own filters, nested groups of the
 * same type, and one Condition.
 */
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Querying.Filtering
{
	public interface IFilterGroup<TModel, TFilterGroup, TFilter>
		where TModel : class
		where TFilterGroup : IFilterGroup<TModel, TFilterGroup, TFilter>
		where TFilter : IFilter<TModel>
	{
		Condition Condition { get; set; }
		IEnumerable<TFilterGroup> FilterGroups { get; set; }
		IEnumerable<TFilter> Filters { get; set; }
	}
}
