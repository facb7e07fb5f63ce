/*
 * Declares a factory that builds a picklists service for one package identifier and returns the
 * concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.Picklists
{
    public interface IPicklistsServiceFactory
    {
        PicklistsService Create(Guid packageId);
    }
}
