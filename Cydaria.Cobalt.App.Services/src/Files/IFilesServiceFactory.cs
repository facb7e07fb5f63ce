/*
 * Contract for a package-bound files service; unlike its siblings, it returns the interface, not a
 * concrete class.
 */
using System;

namespace Cydaria.Cobalt.App.Services.Files
{
    public interface IFilesServiceFactory
    {
        IFilesService Create(System.Guid packageId);
    }
}
