/*
 * Contract for creating a GeotechnicalAssetsService bound to one package id.
 */
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.GeotechnicalAssets
{
    public interface IGeotechnicalAssetsServiceFactory
    {
        GeotechnicalAssetsService Create(System.Guid packageId);
    }
}
