using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Querying.Sorting
{
    /// <summary>
    /// An ordered list of sort definitions applied one after another.
    /// </summary>
    public interface ISortGroup<TSortDefinition, TModel> : IEnumerable<TSortDefinition>
        where TSortDefinition : ISortDefinition<TModel>
    {
    }
}
