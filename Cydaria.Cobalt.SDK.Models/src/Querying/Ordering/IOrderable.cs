/*
 * Exposes a settable list of OrderBy entries for types that can be ordered.
 */
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Querying.Ordering
{
    public interface IOrderable
	{
		List<OrderBy> OrderBys { get; set; }
	}
}
