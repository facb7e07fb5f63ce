/*
 * Activities navigation parameter; it adds no members to BaseNavParam.
 */
namespace Cydaria.Cobalt.App.Models.Activities
{
    public class ActivitiesNavParam : BaseNavParam
    {
    }
}
