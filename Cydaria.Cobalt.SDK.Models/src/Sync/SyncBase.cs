/*
 * Base for sync entries, giving each one the action to apply.
 */
namespace Cydaria.Cobalt.SDK.Models.Sync
{
    public class SyncBase
    {
        public SyncAction Action { get; set; }
    }
}
