/*
 * Lists the two sort directions, ascending and descending, used by ISortDefinition.
 */
namespace Cydaria.Cobalt.SDK.Models.Querying.Ordering
{
    public enum OrderDirection
	{
		ASC,
		DESC
	}
}
