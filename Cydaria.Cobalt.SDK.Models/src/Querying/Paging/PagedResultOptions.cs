/*
 * Default paging behaviour: totals are included, history is off, and the default sort returns the
 * orderable unchanged.
 */
using Cydaria.Cobalt.SDK.Models.Querying.Ordering;
using System;
using System.Linq;

namespace Cydaria.Cobalt.SDK.Models.Querying.Paging
{
    public class PagedResultOptions : IPagedResultOptions
    {
        public bool IncludeTotal { get; set; } = true;
        public Func<IOrderable, IOrderable> DefaultSort { get; set; } = orderable => orderable;
        public bool EnableHistory { get; set; } = false;
    }
}
