/*
 * Declares creation of a UniclassAdmmCodesService for a given package id.
 */
using System;

namespace Cydaria.Cobalt.App.Services.UniclassAdmmCodes
{
    public interface IUniclassAdmmCodesServiceFactory
    {
        UniclassAdmmCodesService Create(Guid packageId);
    }
}
