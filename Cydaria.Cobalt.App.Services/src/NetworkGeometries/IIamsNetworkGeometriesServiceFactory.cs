/*
 * Declares a factory that builds an Iams network geometries service for one package identifier and
 * returns the concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.NetworkGeometries
{
    public interface IIamsNetworkGeometriesServiceFactory
    {
        IamsNetworkGeometriesService Create(Guid packageId);
    }
}
