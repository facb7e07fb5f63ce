/*
 * Navigation parameter for a new condition set under a geotechnical asset. Each instance starts
 * with a new local set and an empty item list, so neither is null by default.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.App.Models.ConditionSets.NewConditionSet
{
    public class NewConditionSetDetailsNavParam : BaseNavParam
    {
        public Guid GeotechnicalAssetId { get; set; }
        public ConditionSetExtended ConditionSet { get; set; } = new ConditionSetExtended();
        public List<ConditionItem> ConditionItems { get; set; } = new List<ConditionItem>();
    }
}
