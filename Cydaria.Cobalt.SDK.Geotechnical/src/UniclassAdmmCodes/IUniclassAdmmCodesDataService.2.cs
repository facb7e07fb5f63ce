using Cydaria.Cobalt.SDK.Models.Geotechnical.UniclassAdmmCodes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.SDK.Geotechnical.UniclassAdmmCodes
{
    /// <summary>
    /// The <see cref="UniclassAdmmCodesDataService"/> implements this interface.
    /// </summary>
    public interface IUniclassAdmmCodesDataService
    {
        /// <summary>
        /// Retrieves all Uniclass Admm codes.
        /// </summary>
        Task<IEnumerable<UniclassAdmm>> GetUniclassAdmmCodesAsync();
    }
}
