/*
 * Declares a factory that builds an off-network reasons service for one package identifier and
 * returns the concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.OffNetworkReasons
{
    public interface IOffNetworkReasonsServiceFactory
    {
        OffNetworkReasonsService Create(Guid packageId);
    }
}
