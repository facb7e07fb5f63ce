/*
 * Request body pairing a condition set with a list of condition item Guids.
 */
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets
{
    public class PostConditionSetsParameters
    {
        public List<Guid> ConditionItems { get; set; }

        public ConditionSet ConditionSet { get; set; }
    }
}
