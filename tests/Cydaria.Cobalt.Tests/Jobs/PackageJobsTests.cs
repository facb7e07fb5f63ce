/*
 * Two end-to-end tests that drive the app through an AppSession and check what reaches the server
 * and what lands in a package's own database. The first opens the new-package flow from the
 * packages screen, checks the signed-in state, then makes a raw HTTP call while counting
 * LoggedInMessage broadcasts, to show the held token is reused. The second creates a package with
 * session.CreatePackageAsync and opens that package's database through the persistence factory to
 * count the rows the download wrote.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.Packages;
using Cydaria.Cobalt.App.ViewModels.Packages.NewPackage;
using Cydaria.Cobalt.SDK.Models.Configuration;
using Cydaria.Cobalt.Utilities.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Xunit;

namespace Cydaria.Cobalt.Tests.Jobs
{
    [Collection("App")]
    public class PackageJobsTests
    {
        [Fact]
        public void TheFirstCallSignsInThroughTheBrowserAndTheAppsProtocol() => AppSession.Run(async session =>
        {
            // The cast needs the session to start on the packages screen; any other top view model
            // throws InvalidCastException here.
            await session.RunAsync(((PackagesViewModel)session.Top).NewPackageCommand);
            var extents = await session.WaitForAsync<DefinePackageExtentsViewModel>();

            // The login page redirected to the app's protocol and App.OnActivated handed the code on.
            Assert.True(extents.IsLoggedIn);
            // The token it was exchanged for is held: the next call goes through with no new login.
            var logins = 0;
            // Disposing the subscription token ends the subscription, so only a login raised
            // during the GET below is counted; one such message makes the check after the block
            // fail.
            using (Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<LoggedInMessage>(message => logins++))
            {
                // The body is read as a raw string, so the next check is a plain substring search
                // in the response text.
                var groups = await Mvx.IoCProvider.Resolve<IHttpService>().GetAsync<string>(
                    Mvx.IoCProvider.Resolve<IOptions<ApiUrls>>().Value.GatewayUrl + "/geotechnical/picklistgroups");
                Assert.Contains("ActivityTypes", groups);
            }
            Assert.Equal(0, logins);
        });

        [Fact]
        public void CreatingAPackageDownloadsTheSelectedAssetsWithTheirChildren() => AppSession.Run(async session =>
        {
            var packages = await session.CreatePackageAsync("M40 cuttings");

            var row = Assert.Single(packages.Packages);
            Assert.Equal("M40 cuttings", row.PackageTitle);
            // The package database is opened by the ID of the listed row and disposed before the
            // session ends.
            using (var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(row.Package.Id))
            {
                // The visible IDs are sorted before comparing, so the check holds whatever order
                // the rows were stored in; exactly these two assets must be present.
                Assert.Equal(new[] { 1001, 1002 }, await package.GeotechnicalAssets.Select(a => a.VisibleId).OrderBy(v => v).ToArrayAsync());
                // A lower bound only: three or more slope geometries pass.
                Assert.True(await package.SlopeGeometries.CountAsync() >= 3);
                Assert.True(await package.InventoryItems.AnyAsync());
                Assert.True(await package.ConditionItems.AnyAsync());
                Assert.True(await package.Picklists.AnyAsync());
                Assert.Equal(2, await package.Areas.CountAsync());
            }
        });
    }
}
