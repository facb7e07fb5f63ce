/*
 * Creates a persistence service for each package, rooted in its own folder named by the package id
 * under a "Packages" subfolder of the master path, and creates that folder on first use.
 */
using MvvmCross;
using MvvmCross.Logging;
using System;
using System.IO;

namespace Cydaria.Cobalt.App.Services.Persistence
{
    public class PackagePersistenceServiceFactory : IPackagePersistenceServiceFactory
    {
        private readonly string _masterPath;

        public string PackagePath(Guid packageId)
        {
            // For example, a master path "data" gives "data/Packages/" followed by the id in
            // hyphenated form.
            return Path.Combine(_masterPath, packageId.ToString());
        }


        public PackagePersistenceServiceFactory(string masterPath)
        {
            _masterPath = Path.Combine(masterPath, "Packages");
        }

        public PackagePersistenceService Create(Guid packageId)
        {
            var packagePath = PackagePath(packageId);

            if (!Directory.Exists(packagePath))
            {
                Directory.CreateDirectory(packagePath);
            }

            // An IMvxLogProvider must already be registered with the MvvmCross container before
            // Create is called.
            var logProvider = Mvx.IoCProvider.Resolve<IMvxLogProvider>();

            var log = logProvider.GetLogFor<PackagePersistenceService>();

            return new PackagePersistenceService(packagePath, log, packageId);
        }
    }
}
