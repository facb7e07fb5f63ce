/*
 * Declares a factory that builds a locations service for one package identifier and returns the
 * concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.Locations
{
    public interface ILocationsServiceFactory
    {
        LocationsService Create(Guid packageId);
    }
}
