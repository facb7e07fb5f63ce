using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;

namespace Cydaria.Cobalt.SDK.Models.Sync
{
    /// <summary>
    /// Pairs one condition set with the sync action to apply to it.
    /// </summary>
    public class SyncConditionSet : SyncBase
    {
        public ConditionSet ConditionSet { get; set; }
    }
}
