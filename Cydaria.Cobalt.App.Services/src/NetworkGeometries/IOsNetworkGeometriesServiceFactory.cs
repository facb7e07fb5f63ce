/*
 * Declares a factory that builds an OS network geometries service for one package identifier and
 * returns the concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.NetworkGeometries
{
    public interface IOsNetworkGeometriesServiceFactory
    {
        OsNetworkGeometriesService Create(Guid packageId);
    }
}
