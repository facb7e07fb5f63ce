/*
 * Paging options: an IncludeTotal flag, an EnableHistory flag, and a DefaultSort function that
 * maps one IOrderable to another.
 */
using Cydaria.Cobalt.SDK.Models.Querying.Ordering;
using System;

namespace Cydaria.Cobalt.SDK.Models.Querying.Paging
{
	public interface IPagedResultOptions
	{
		bool IncludeTotal { get; set; }

		Func<IOrderable, IOrderable> DefaultSort { get; set; }

		bool EnableHistory { get; set; }
	}
}
