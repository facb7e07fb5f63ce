/*
 * Declares downloading Uniclass ADMM codes, reading one by Guid or all of them, and adding a
 * batch.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.UniclassAdmmCodes;

namespace Cydaria.Cobalt.App.Services.UniclassAdmmCodes
{
    public interface IUniclassAdmmCodesService
    {
        Task<IEnumerable<UniclassAdmm>> DownloadUniclassAdmmCodesAsync();
        /// <summary>
        /// The single lookup's key parameter is named picklistId.
        /// </summary>
        Task<UniclassAdmm> GetUniclassAdmmCode(Guid picklistId);
        Task<IEnumerable<UniclassAdmm>> GetUniclassAdmmCodes();
        Task AddUniclassAdmmCodesAsync(IEnumerable<UniclassAdmm> uniclassAdmmCodes);
    }
}
