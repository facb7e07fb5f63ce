/*
 * Reports a sync outcome as a boolean status and a message.
 */
namespace Cydaria.Cobalt.SDK.Models.Sync
{
    public class SyncResponse
    {
        public bool SyncStatus { get; set; }
        public string Message { get; set; }
    }
}
