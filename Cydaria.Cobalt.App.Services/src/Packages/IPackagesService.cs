/*
 * Declares package management: listing, fetching, adding and updating packages, and initialising
 * one from new-package navigation parameters. It also covers syncing, downloading synced data and
 * deleting a package's database.
 */
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Models.Packages.NewPackage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Packages
{
    public interface IPackagesService
    {
        Task<IEnumerable<Package>> GetPackagesAsync();
        Task<Package> GetPackageAsync(Guid packageId);
        Task<Package> AddPackageAsync(Package package);
        Task<Package> UpdatePackageAsync(Package package);
        Task InitializePackage(NewPackageNavParam parameters);

        /// <summary>
        /// Returns a list of extended asset models, the same type that DownloadSyncedData accepts
        /// along with the package.
        /// </summary>
        Task<List<GeotechnicalAssetExtended>> SyncData(Package package);

        Task DownloadSyncedData(Package package, IEnumerable<GeotechnicalAssetExtended> assets);

        Task DeleteDatabase(Package package);
    }
}
