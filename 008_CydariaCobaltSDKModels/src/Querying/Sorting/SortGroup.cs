using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Querying.Sorting
{
    /// <summary>
    /// A plain list of sort definitions, serialised as a JSON array.
    /// </summary>
    public class SortGroup<TModel> : List<SortDefinition<TModel>>, ISortGroup<SortDefinition<TModel>, TModel>
        where TModel : class
    {
    }
}
