/*
 * Bundles a history selection with a root filter group, for requests that filter results of
 * TModel.
 */
using Cydaria.Cobalt.SDK.Models.Querying.Filtering;
using Cydaria.Cobalt.SDK.Models.Querying.Temporal;

namespace Cydaria.Cobalt.SDK.Models.Querying.Filtering
{
    public class FilterResultParameters<TModel> where TModel: class
    {
        public History History { get; set; }
        public FilterGroup<TModel> Filter { get; set; }
    }
}
