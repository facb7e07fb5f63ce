/*
 * Pairs a non-routine maintenance requirement with its sync action.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;

namespace Cydaria.Cobalt.SDK.Models.Sync
{
    public class SyncNrmr : SyncBase
    {
        public NonRoutineMaintenanceRequirement Nrmr { get; set; }
    }
}
