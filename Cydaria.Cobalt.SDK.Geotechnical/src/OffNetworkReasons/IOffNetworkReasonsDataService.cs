using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Geotechnical.OffNetworkReasons;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;

namespace Cydaria.Cobalt.SDK.Geotechnical.OffNetworkReasons
{
    /// <summary>
    /// Represents a service for managing off network reasons.
    /// </summary>
    public interface IOffNetworkReasonsDataService
    {
        /// <summary>
        /// Returns a <see cref="OffNetworkReason"/> for the specified off network reason id.
        /// </summary>
        /// <param name="offNetworkReasonId">The off network reason id.</param>
        /// <returns>The <see cref="OffNetworkReason"/> for the specified off network reason id.</returns>
        Task<OffNetworkReason> GetOffNetworkReasonAsync(Guid offNetworkReasonId);

        /// <summary>
        /// Returns all available <see cref="OffNetworkReason"/>.
        /// </summary>
        /// <returns>All available <see cref="OffNetworkReason"/>.</returns>
        Task<IEnumerable<OffNetworkReason>> GetOffNetworkReasonsAsync();
    }
}
