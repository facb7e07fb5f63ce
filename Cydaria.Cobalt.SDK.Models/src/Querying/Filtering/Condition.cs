/*
 * Two ways of joining filters, numbered by declaration: AND is 0 and OR is 1.
 */
namespace Cydaria.Cobalt.SDK.Models.Querying.Filtering
{
    public enum Condition
    {
        AND,
        OR
    }
}
