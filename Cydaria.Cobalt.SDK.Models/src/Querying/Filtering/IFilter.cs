/*
 * Describes a single condition on a TModel field, which Not can negate.
 */
namespace Cydaria.Cobalt.SDK.Models.Querying.Filtering
{
	public interface IFilter<TModel> where TModel : class
	{
		FilterType Operator { get; set; }
		string Field { get; set; }
		object Value { get; set; }
		bool Not { get; set; }
	}
}
