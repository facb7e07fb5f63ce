/*
 * Declares creation of a per-package persistence service and lookup of a package's path as a
 * string.
 */
using System;

namespace Cydaria.Cobalt.App.Services.Persistence
{
    public interface IPackagePersistenceServiceFactory
    {
        PackagePersistenceService Create(Guid packageId);

        string PackagePath(Guid packageId);
    }
}
