/*
 * Declares a factory that builds an inventory items service for one package identifier and returns
 * the concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.InventoryItems
{
    public interface IInventoryItemsServiceFactory
    {
        InventoryItemsService Create(Guid packageId);
    }
}
