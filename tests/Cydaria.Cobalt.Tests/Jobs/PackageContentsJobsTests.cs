/*
 * These tests drive the app end to end through an AppSession: each opens a package by its title,
 * runs commands on view models and waits for the next screen's view model to appear. State is then
 * checked in three places: the view models, services resolved from the static Mvx.IoCProvider, and
 * the package data and folders the app keeps on disk. The JobSteps helpers Row and Select act on
 * grids and content rows the way a user's tap would. Each test body runs inside AppSession.Run,
 * which gives it a fresh session.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.Packages;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Esri.ArcGISRuntime.Mapping;
using Microsoft.EntityFrameworkCore;
using MvvmCross;
using Xunit;
using static Cydaria.Cobalt.Tests.Jobs.JobSteps;

namespace Cydaria.Cobalt.Tests.Jobs
{
    /// <summary>
    /// xUnit runs test classes that share the "App" collection one at a time, never in parallel
    /// with each other.
    /// </summary>
    [Collection("App")]
    public class PackageContentsJobsTests
    {
        [Fact]
        public void OpeningAPackageSummarisesItsAssetsAndActivities() => AppSession.Run(async session =>
        {
            var contents = await session.OpenPackageAsync("A46 slopes");

            Assert.Equal("Package A46 slopes", contents.PackageTitle);
            // Contents is checked in order, so the asset row must come before the activity row.
            Assert.Equal(new[] { "Geotechnical Assets", "Activities" }, contents.Contents.Select(c => c.ContentTitle));
            // ContentCount is nullable; this package has two assets and no activities.
            Assert.Equal(new int?[] { 2, 0 }, contents.Contents.Select(c => c.ContentCount));
            // Nothing has been inspected yet, so there is nothing to upload.
            Assert.False(contents.CanSync);
        });

        [Fact]
        public void ThePackageMapShowsTheGeotechnicalLayersAndATapOnAnAssetOpensIt() => AppSession.Run(async session =>
        {
            // OpenPackageAsync finds the package by its title, so the title must match the package
            // exactly.
            var contents = await session.OpenPackageAsync("Map");
            await session.RunAsync(contents.MapViewCommand);
            var map = await session.WaitForAsync<PackageMapViewModel>();
            // The map loads its layers in the background. This polls up to 100 times at 50 ms,
            // about 5 seconds, and then lets the type check below fail if the group layer still
            // has not appeared.
            for (var i = 0; i < 100 && map.Map?.OperationalLayers["Geotechnical"] == null; i++) await Task.Delay(50);

            var geotechnical = Assert.IsType<GroupLayer>(map.Map.OperationalLayers["Geotechnical"]);
            // The Geotechnical group layer must hold exactly six sublayers.
            Assert.Equal(6, geotechnical.Layers.Count);
            // A tap on asset 1001's line between its start and the slope geometry, as PackageMapView sends it.
            await map.DisplayPopup(new SimplePointGeometry(450175m, 199977.5m));
            // ShowPopup only turns true when the tap point hits a feature.
            Assert.True(map.PopupViewModel.ShowPopup);
            Assert.Equal("Geotechnical Asset", map.PopupViewModel.Title);
            // The first popup value holds the asset's visible ID as text.
            Assert.Equal("1001", map.PopupViewModel.Values[0].Text);

            await session.RunAsync(map.PopupViewModel.ViewCommand);
            var asset = await session.WaitForAsync<GeotechnicalAssetContentsViewModel>();
            // The title uses the visible ID, so it reads 1001 rather than the asset's Guid.
            Assert.Equal("Geotechnical Asset ID 1001", asset.GeotechnicalAssetTitle);

            // Back on the map, a tap on the toe ditch's outline, south of the asset, opens that inventory item.
            await session.Navigation.Close(asset);
            // The same wait runs again after closing the asset screen, so the next tap lands on
            // loaded layers.
            for (var i = 0; i < 100 && map.Map?.OperationalLayers["Geotechnical"] == null; i++) await Task.Delay(50);
            // This point differs from the first tap only in its northing, 199968.5 against
            // 199977.5.
            await map.DisplayPopup(new SimplePointGeometry(450175m, 199968.5m));
            Assert.Equal("Inventory Item", map.PopupViewModel.Title);
            await session.RunAsync(map.PopupViewModel.ViewCommand);
            Assert.Equal("Inventory Item ID 1", (await session.WaitForAsync<InventoryItemContentsViewModel>()).InventoryItemTitle);
        });

        [Fact]
        public void SyncingUploadsTheAssetsWhoseInspectionWasCompleted() => AppSession.Run(async session =>
        {
            // Today's activity touches nothing of asset 1002.
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("Sync")), 1002);
            // Completing the inspection is what makes the asset count as ready to upload.
            await session.RunAsync(asset.CompleteInspectionCommand);
            await session.RunAsync(asset.ViewGeotechnicalAssetsCommand);
            // The test goes from the asset screen to the asset list and on to the package, so the
            // package screen it reaches is the one that was navigated to.
            await session.RunAsync((await session.WaitForAsync<GeotechnicalAssetsViewModel>()).ViewPackageCommand);
            var contents = await session.WaitForAsync<PackageContentsViewModel>();
            Assert.True(contents.CanSync);
            // To the asset list and back: the same screen comes back, its services created again.
            await session.RunAsync(Row(contents.Contents, "Geotechnical Assets"));
            await session.Navigation.Close(await session.WaitForAsync<GeotechnicalAssetsViewModel>());
            // Assert.Same requires the very same instance, not an equal copy.
            Assert.Same(contents, await session.WaitForAsync<PackageContentsViewModel>());

            // After the sync, the app shows the asset list and reports the result as a dialog.
            await session.RunAsync(contents.SyncCommand);
            await session.WaitForAsync<GeotechnicalAssetsViewModel>();
            // On failure, every dialog shown is joined with " / " into the message.
            Assert.True(session.Dialogs.Contains("1/1 assets synced!"), string.Join(" / ", session.Dialogs));
            // The gateway answered the post and holds the asset; the app took its copy back, still closed.
            using (var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create((await Mvx.IoCProvider.Resolve<IPackagesService>().GetPackagesAsync()).Single().Id))
            {
                var local = await package.GeotechnicalAssets.SingleAsync(a => a.VisibleId == 1002);
                // The gateway is queried by the asset's Id, not by its VisibleId of 1002.
                var served = await Mvx.IoCProvider.Resolve<IAssetsDataService>().GetAssetsAsync(new GetAssetsParameters { GeotechnicalAssetsIds = new[] { local.Id } });
                Assert.Equal(local.Description, served.Results.Single().Description);
                Assert.Equal(InspectionStatus.Closed, local.InspectionStatus);
                // Its slope geometry taken back has its height and morphology worked out again.
                var slope = await package.SlopeGeometries.SingleAsync(g => g.VisibleId == 3);
                // Height and the presence of a morphology factor are compared as one tuple, so a
                // failure shows both values.
                Assert.Equal((3.71368m, true), (slope.Height, slope.MorphologyFactor != null));
                // The sync of asset 1002 leaves the area of an activity that is not its own as it was.
                Assert.Null((await package.Activities.SingleAsync()).Area);
            }
        });

        [Fact]
        public void DeletingAPackageNeedsItsTitleRetypedAndRemovesItsData() => AppSession.Run(async session =>
        {
            // The package is opened by the title that must be retyped below.
            var contents = await session.OpenPackageAsync("Old package");
            // The delete runs from a package screen that was first left for the asset list and
            // then returned to.
            await session.RunAsync(Row(contents.Contents, "Geotechnical Assets"));
            await session.Navigation.Close(await session.WaitForAsync<GeotechnicalAssetsViewModel>());
            Assert.Same(contents, await session.WaitForAsync<PackageContentsViewModel>());
            await session.RunAsync(contents.DeleteCommand);
            var delete = await session.WaitForAsync<DeletePackageViewModel>();
            ((FormInputViewModel<string>)delete.FormInputs[1]).Value = "Old package";
            await session.RunAsync(delete.SubmitCommand);

            var packages = await session.WaitForAsync<PackagesViewModel>();
            // Removal is checked in three places: the list on screen, the service's stored
            // packages, and the Packages directory on disk, which must have no subfolders left.
            Assert.Empty(packages.Packages);
            Assert.Empty(await Mvx.IoCProvider.Resolve<IPackagesService>().GetPackagesAsync());
            Assert.Empty(Directory.GetDirectories(Path.Combine(session.DataFolder, "Packages")));
        });

        [Fact]
        public void BrowsingThePackageAssetsListsThemAndOpensTheSelectedOne() => AppSession.Run(async session =>
        {
            var contents = await session.OpenPackageAsync("Assets");
            await session.RunAsync(Row(contents.Contents, "Geotechnical Assets"));
            var assets = await session.WaitForAsync<GeotechnicalAssetsViewModel>();
            // The IDs are sorted before the comparison, so the grid's own row order does not
            // matter.
            Assert.Equal(new[] { 1001, 1002 }, assets.GeotechnicalAssetsGrid.ItemsSource.Cast<GeotechnicalAssetSummary>().Select(a => a.ID).OrderBy(id => id));
            // Selecting the row with ID 1002 opens that asset, which the title and type checks
            // then confirm.
            Select(assets.GeotechnicalAssetsGrid, 1002);
            var asset = await session.WaitForAsync<GeotechnicalAssetContentsViewModel>();
            Assert.Equal("Geotechnical Asset ID 1002", asset.GeotechnicalAssetTitle);
            Assert.Equal("Type: Embankment", asset.GeotechnicalAssetType);
        });
    }
}
