using System;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.Packages;
using Cydaria.Cobalt.App.ViewModels.Packages.NewPackage;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Cydaria.Cobalt.Tests.Jobs
{
    [Collection("App")]
    public class PackageJobsTests
    {
        [Fact]
        public void TheFirstCallSignsInThroughTheBrowserAndTheAppsProtocol() => AppSession.Run(async session =>
        {
            await session.RunAsync(((PackagesViewModel)session.Top).NewPackageCommand);
            var extents = await session.WaitForAsync<DefinePackageExtentsViewModel>();

            // The login page redirected to the app's protocol, App.OnActivated handed the code on,
            // and the token it was exchanged for let the layers call through.
            for (var i = 0; i < 100 && !extents.IsLoggedIn; i++) await Task.Delay(50);
            Assert.True(extents.IsLoggedIn);
        });

        [Fact]
        public void CreatingAPackageDownloadsTheSelectedAssetsWithTheirChildren() => AppSession.Run(async session =>
        {
            var packages = await session.CreatePackageAsync("M40 cuttings");

            var row = Assert.Single(packages.Packages);
            Assert.Equal("M40 cuttings", row.PackageTitle);
            using (var package = MvvmCross.Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(row.Package.Id))
            {
                Assert.Equal(new[] { 1001, 1002 }, await package.GeotechnicalAssets.Select(a => a.VisibleId).OrderBy(v => v).ToArrayAsync());
                Assert.True(await package.SlopeGeometries.CountAsync() >= 3);
                Assert.True(await package.InventoryItems.AnyAsync());
                Assert.True(await package.ConditionItems.AnyAsync());
                Assert.True(await package.Picklists.AnyAsync());
                Assert.Equal(2, await package.Areas.CountAsync());
            }
        });
    }
}
