/*
 * Declares the contract for Nrmrs. It covers bulk fetches keyed by asset identifiers and fetches
 * keyed by parent entity type, reads by parent, Guid or visible number, counts, keyed
 * dictionaries, and add, update and delete operations.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Nrmrs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Nrmrs
{
    public interface INrmrsService
    {
        Task DownloadAndPersistNrmrsAsync(IEnumerable<Guid> assetIds);
        Task DownloadAndUpdateNrmrsAsync(IEnumerable<Guid> assetIds);
        /// <summary>
        /// Returns SDK models, which the bulk add and update members below accept, while
        /// single-item members use the extended app model.
        /// </summary>
        Task<IEnumerable<SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements.NonRoutineMaintenanceRequirement>> DownloadNrmrsAsync(EntityType parentEntityType, IEnumerable<Guid> ids);
        Task<IEnumerable<NrmrExtended>> GetNrmrsAsync(EntityType parentEntityType, Guid parentId);
        Task<NrmrExtended> GetNrmrAsync(Guid nrmrId);
        /// <summary>
        /// Looks up a record by its integer visible identifier instead of its Guid.
        /// </summary>
        Task<NrmrExtended> GetNrmrAsync(int visibleId);
        Task<IDictionary<NrmrSummary, NrmrExtended>> GetNrmrsDictionaryAsync(EntityType parentEntityType, Guid parentId);
        Task<int> GetNrmrsCountAsync(EntityType parentEntityType, Guid parentId);
        Task AddNrmrAsync(NrmrExtended nrmr);
        Task AddNrmrsAsync(IEnumerable<SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements.NonRoutineMaintenanceRequirement> nrmrs);
        Task UpdateNrmrAsync(NrmrExtended nrmr);
        Task UpdateNrmrsAsync(IEnumerable<SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements.NonRoutineMaintenanceRequirement> nrmrs);
        Task DeleteNrmrAsync(NrmrExtended nrmr);
    }
}
