/*
 * Extends BaseNavParam with a single Guid activity ID.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using System;

namespace Cydaria.Cobalt.App.Models.Activities.ExistingActivity
{
    public class ActivityContentsNavParam : BaseNavParam
    {
        public Guid ActivityId { get; set; }
    }
}
