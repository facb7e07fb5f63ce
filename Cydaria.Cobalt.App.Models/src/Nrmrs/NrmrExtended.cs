/*
 * Extends the base requirement type with IsLocal and HasBeenEdited flags. The parameterless
 * constructor marks a new instance local. The copying constructor copies identifiers, item and set
 * references, type, details and frequency from an existing instance. It marks the copy non-local
 * and leaves HasBeenEdited false.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using System;

namespace Cydaria.Cobalt.App.Models.Nrmrs
{
    public class NrmrExtended : NonRoutineMaintenanceRequirement
    {
        public bool IsLocal { get; set; }
        public bool HasBeenEdited { get; set; }

        public NrmrExtended()
        {
            IsLocal = true;
        }

        public NrmrExtended(NonRoutineMaintenanceRequirement nrmr)
        {
            Id = nrmr.Id;
            VisibleId = nrmr.VisibleId;
            InventoryItem = nrmr.InventoryItem;
            ConditionItem = nrmr.ConditionItem;
            ConditionSet = nrmr.ConditionSet;
            Type = nrmr.Type;
            Details = nrmr.Details;
            Frequency = nrmr.Frequency;
            FrequencyUnit = nrmr.FrequencyUnit;
            IsToBeConfirmed = nrmr.IsToBeConfirmed;
            IsLocal = false;
        }
    }
}
