/*
 * Declares a factory that builds an inventory sets service for one package identifier and returns
 * the concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.InventorySets
{
    public interface IInventorySetsServiceFactory
    {
        InventorySetsService Create(Guid packageId);
    }
}
