/*
 * Contract for creating a GeometryRecalculationsService bound to one package id.
 */
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.GeometryRecalculations
{
    public interface IGeometryRecalculationsServiceFactory
    {
        GeometryRecalculationsService Create(System.Guid packageId);
    }
}
