/*
 * Extends BaseNavParam with the whole Activity object rather than its ID.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;

namespace Cydaria.Cobalt.App.Models.Activities.ExistingActivity
{
    public class ActivityDetailsNavParam : BaseNavParam
    {
        public Activity Activity { get; set; }
    }
}
