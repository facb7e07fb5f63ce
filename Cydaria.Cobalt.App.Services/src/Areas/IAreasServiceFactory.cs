/*
 * Contract for creating an AreasService bound to one package id.
 */
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.Areas
{
    public interface IAreasServiceFactory
    {
        AreasService Create(System.Guid packageId);
    }
}
