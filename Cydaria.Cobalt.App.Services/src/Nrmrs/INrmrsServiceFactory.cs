/*
 * Declares a factory that builds an Nrmrs service for one package identifier and returns the
 * concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.Nrmrs
{
    public interface INrmrsServiceFactory
    {
        NrmrsService Create(Guid packageId);
    }
}
