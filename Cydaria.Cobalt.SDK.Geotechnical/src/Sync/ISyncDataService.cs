using System.Threading.Tasks;
using JetBrains.Annotations;
using Cydaria.Cobalt.SDK.Models.Sync;

namespace Cydaria.Cobalt.SDK.Geotechnical.Sync
{
    /// <summary>
    /// Geotechnical data service for Sync
    /// </summary>
    public interface ISyncDataService
    {
        /// <summary>
        /// Sends and receives data that needs to be synced to and from Cobalt
        /// </summary>
        [PublicAPI]
        Task<SyncResponse> SyncData(SyncParameters parameters);

        /// <summary>
        /// Deletes the synced files from the database
        /// </summary>
        /// <param name="ids">The Ids of the synced files that we want removed</param>
        [PublicAPI]
        Task DeleteSyncedFiles(params System.Guid[] ids);
    }
}
