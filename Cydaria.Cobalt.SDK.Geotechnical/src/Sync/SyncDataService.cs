using System.Threading.Tasks;
using JetBrains.Annotations;
using Cydaria.Cobalt.SDK.Models.Sync;
using Cydaria.Cobalt.Utilities.Http;

namespace Cydaria.Cobalt.SDK.Geotechnical.Sync
{
    /// <summary>
    /// Geotechnical Data Service for Sync API
    /// </summary>
    public class SyncDataService : ISyncDataService
    {
        private readonly string _syncUrl;
 
        private readonly IHttpService _httpService;
        
        public SyncDataService(string apiUrl, IHttpService httpService)
        {
            // Both sync calls share this one URL and differ only by HTTP verb: POST exchanges
            // data, DELETE removes synced files.
            _syncUrl = apiUrl + "/geotechnical/sync";
            _httpService = httpService;
        }

        /// <summary>
        /// Sends and receives data that needs to be synced to and from Cobalt
        /// </summary>
        [PublicAPI]
        public async Task<SyncResponse> SyncData(SyncParameters parameters)
        {
            // The parameters are the POST body, and one call both sends and receives the data to
            // be synced.
            return await _httpService.PostAsync<SyncResponse>(_syncUrl, parameters);
        }

        /// <summary>
        /// Deletes the synced files from the database
        /// </summary>
        /// <param name="ids">The Ids of the synced files that we want removed</param>
        [PublicAPI]
        public async Task DeleteSyncedFiles(params System.Guid[] ids)
        {
            // The ids go as the body of a DELETE to the shared sync URL; calling with no arguments
            // sends an empty array.
            await _httpService.DeleteAsync(_syncUrl, ids);
        }
    }
}
