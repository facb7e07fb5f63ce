/*
 * Declares creation of a SlopeGeometriesService for a given package id.
 */
using System;

namespace Cydaria.Cobalt.App.Services.SlopeGeometries
{
    public interface ISlopeGeometriesServiceFactory
    {
        SlopeGeometriesService Create(Guid packageId);
    }
}
