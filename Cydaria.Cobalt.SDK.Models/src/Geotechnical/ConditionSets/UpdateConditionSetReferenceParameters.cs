/*
 * Carries an optional list of condition item Guids, which may be null.
 */
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets
{
    public class UpdateConditionSetReferenceParameters
    {
        public List<Guid>? ConditionItems { get; set; }
    }
}
