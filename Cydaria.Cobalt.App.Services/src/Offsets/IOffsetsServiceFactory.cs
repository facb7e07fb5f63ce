/*
 * Declares a factory that builds an offsets service for one package identifier and returns the
 * concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.Offsets
{
    public interface IOffsetsServiceFactory
    {
        OffsetsService Create(Guid packageId);
    }
}
