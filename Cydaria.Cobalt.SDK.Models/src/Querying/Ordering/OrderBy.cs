/*
 * Names a sort alias and a direction, which defaults to ascending.
 */
namespace Cydaria.Cobalt.SDK.Models.Querying.Ordering
{
    public class OrderBy
    {
        public string Alias { get; set; }
        public OrderDirection Direction { get; set; } = OrderDirection.ASC;
    }
}
