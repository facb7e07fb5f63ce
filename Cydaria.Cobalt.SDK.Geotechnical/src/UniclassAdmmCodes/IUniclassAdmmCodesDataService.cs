using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Cydaria.Cobalt.SDK.Models.Geotechnical.UniclassAdmmCodes;
using Cydaria.Cobalt.Utilities.Http;

namespace Cydaria.Cobalt.SDK.Geotechnical.UniclassAdmmCodes
{
    /// <summary>
    /// Geotechnical data service for Uniclass Admm Codes
    /// </summary>
    public interface IUniclassAdmmCodesDataService
    {
        /// <summary>
        /// Quick call to get Uniclass Admm Codes
        /// </summary>
        [PublicAPI]
        Task<IEnumerable<UniclassAdmm>> GetUniclassAdmmCodesAsync();
    }
}
