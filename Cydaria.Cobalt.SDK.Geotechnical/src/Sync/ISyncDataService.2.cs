using Cydaria.Cobalt.SDK.Models.Sync;
using System;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Geotechnical.Sync
{
    /// <summary>
    /// The <see cref="SyncDataService"/> implements this interface.
    /// </summary>
    public interface ISyncDataService
    {
        /// <summary>
        /// Syncs the data and returns the <see cref="SyncResponse"/>.
        /// </summary>
        Task<SyncResponse> SyncData(SyncParameters parameters);

        /// <summary>
        /// Deletes the sync files on the FNE for the provided <paramref name="ids"/>.
        /// </summary>
        /// <param name="ids">The record ids to delete the files for.</param>
        Task DeleteSyncedFiles(params Guid[] ids);
    }
}
