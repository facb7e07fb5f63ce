/*
 * Pairs a network location with its sync action.
 */
using Cydaria.Cobalt.SDK.Models.Network.Locations;
namespace Cydaria.Cobalt.SDK.Models.Sync
{
    public class SyncLocation : SyncBase
    {
        public Location Location { get; set; }
    }
}
