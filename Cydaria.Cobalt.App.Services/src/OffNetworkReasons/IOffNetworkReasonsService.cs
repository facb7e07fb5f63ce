/*
 * Declares a contract to fetch off-network reasons without parameters, store a batch, and read one
 * by Guid or all of them synchronously.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.OffNetworkReasons;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.OffNetworkReasons
{
    public interface IOffNetworkReasonsService
    {
        Task<IEnumerable<OffNetworkReason>> DownloadOffNetworkReasonsAsync();
        Task<OffNetworkReason> GetOffNetworkReason(Guid offNetworkReasonId);
        Task AddOffNetworkReasonsAsync(IEnumerable<OffNetworkReason> offNetworkReasons);
        IEnumerable<OffNetworkReason> GetOffNetworkReasons();
        /// <summary>
        /// Dispose is declared here directly rather than through IDisposable, so a using statement
        /// cannot dispose the service through this interface.
        /// </summary>
        void Dispose();
    }
}
