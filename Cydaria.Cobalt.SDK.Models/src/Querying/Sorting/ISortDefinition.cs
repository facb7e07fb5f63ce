/*
 * Read-only pair of a field name and an OrderDirection, typed by TModel.
 */
using Cydaria.Cobalt.SDK.Models.Querying.Ordering;

namespace Cydaria.Cobalt.SDK.Models.Querying.Sorting
{
    public interface ISortDefinition<TModel>
	{
		string Field { get; }
		OrderDirection Direction { get; }
	}
}
