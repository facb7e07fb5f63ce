/*
 * Contract for area data: downloading, lookup by Guid or by code, bulk add, and a synchronous
 * listing.
 */
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Areas
{
    public interface IAreasService
    {
        Task<IEnumerable<Area>> DownloadAreasAsync();
        Task<Area> GetAreaAsync(Guid areaId);
        Task<Area> GetAreaAsync(string areaCode);
        Task AddAreasAsync(IEnumerable<Area> areas);
        /// <summary>
        /// The only synchronous member, returning IEnumerable directly rather than a Task.
        /// </summary>
        IEnumerable<Area> GetAreas();
    }
}
