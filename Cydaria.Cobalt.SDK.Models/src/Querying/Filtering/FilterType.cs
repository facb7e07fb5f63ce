/*
 * Six comparison kinds numbered 0 to 5 in declared order; reordering them changes their numeric
 * values.
 */
namespace Cydaria.Cobalt.SDK.Models.Querying.Filtering
{
    public enum FilterType
    {
        Equals,
        StartsWith,
        EndsWith,
        Contains,
        GreaterThan,
        LessThan
    }
}
