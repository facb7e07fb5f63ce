using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Activities.NewActivity;
using Cydaria.Cobalt.App.ViewModels.ConditionItems;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.ViewModels.Locations;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Microsoft.EntityFrameworkCore;
using MvvmCross;
using Xunit;
using static Cydaria.Cobalt.Tests.Jobs.JobSteps;

namespace Cydaria.Cobalt.Tests.Jobs
{
    [Collection("App")]
    public class ItemJobsTests
    {
        [Fact]
        public void EditingAnInventoryItemSavesItAgainstTheDefaultActivity() => AppSession.Run(async session =>
        {
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            var packageId = PackageId();
            await session.RunAsync(Row(asset.Contents, "Inventory Items"));
            Select((await session.WaitForAsync<InventoryItemsViewModel>()).InventoryItemsGrid, 1);
            await session.RunAsync((await session.WaitForAsync<InventoryItemContentsViewModel>()).ViewDetailsCommand);
            var details = await session.WaitForAsync<InventoryItemDetailsViewModel>();

            Assert.True(details.ShowEdit);
            await session.RunAsync(details.EditCommand);
            Set(details.FormInputs, "Description", "Toe ditch, silted up");
            // First the user declines the default activity and picks it from the list, which saves and
            // closes: the same details screen comes back and is saved again.
            session.Answer = false;
            await session.RunAsync(details.SubmitCommand);
            session.Answer = true;
            var select = await session.WaitForAsync<SelectActivityViewModel>();
            Select(select.ActivitiesGrid, select.ActivitiesGrid.ItemsSource.Cast<object>().Single());
            await session.RunAsync(select.SelectCommand);
            Assert.Same(details, await session.WaitForAsync<InventoryItemDetailsViewModel>());
            Set(details.FormInputs, "Description", "Toe ditch, cleared");
            await session.RunAsync(details.SubmitCommand);

            // The activity made today is the default one; the user applies it.
            Assert.Contains("currently set as the default", session.Dialogs.Last());
            await UntilAsync(() => !details.IsEditing);
            using (var package = Package(packageId))
            {
                Assert.Equal("Toe ditch, cleared", (await package.Drainage.SingleAsync(d => d.VisibleId == 1)).Description);
                Assert.Equal(1, await package.ActivityInventoryItems.CountAsync());
            }
        });

        [Fact]
        public void EditingAConditionItemSavesItsTypedRecordAgainstTheDefaultActivity() => AppSession.Run(async session =>
        {
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            var packageId = PackageId();
            await session.RunAsync(Row(asset.Contents, "Condition Items"));
            Select((await session.WaitForAsync<ConditionItemsViewModel>()).ConditionItemsGrid, 1);
            await session.RunAsync((await session.WaitForAsync<ConditionItemContentsViewModel>()).ViewDetailsCommand);
            var details = await session.WaitForAsync<ConditionItemDetailsViewModel>();

            Assert.True(details.ShowConfirm);
            await session.RunAsync(details.EditCommand);
            Set(details.FormInputs, "Description", "Erosion scar, widening");
            await session.RunAsync(details.SubmitCommand);

            Assert.Contains("currently set as the default", session.Dialogs.Last());
            await UntilAsync(() => !details.IsEditing && !details.ShowConfirm);
            using (var package = Package(packageId))
            {
                Assert.Equal("Erosion scar, widening", (await package.Erosion.SingleAsync()).Description);
                Assert.Equal(1, await package.ActivityConditionItems.CountAsync());
            }
        });

        [Fact]
        public void AddingAnInventoryItemLocatesItOnTheMapAndSavesItWithItsActivityLink() => AppSession.Run(async session =>
        {
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            var packageId = PackageId();
            await session.RunAsync(Row(asset.Contents, "Inventory Items"));
            var items = await session.WaitForAsync<InventoryItemsViewModel>();
            Assert.True(items.ShowCreateItem);
            await session.RunAsync(items.NewInventoryItemCommand);
            var map = await session.WaitForAsync<NewInventoryItemViewModel>();

            // Located by its mid point: details, mid location (tapped, snapped), IAM-IS, slope geometry, link.
            Set(map.NewInventoryItemInitialDetailsFormViewModel.FormInputs, "Mid point and length", true);
            await session.RunAsync(map.NewInventoryItemInitialDetailsFormViewModel.NextCommand);
            map.OnPickedPointChange(new SimplePointGeometry(450200, 199990));
            await session.RunAsync(map.LocationFormViewModel.SnapCommand);
            await session.RunAsync(map.LocationFormViewModel.NextCommand);
            await session.RunAsync(map.LocationIamsViewModel.NextCommand);
            Set(map.SlopeGeometryFormViewModel.FormInputs, "Mid slope angle (°)", 30d);
            Set(map.SlopeGeometryFormViewModel.FormInputs, "Mid slope length (m)", 10d);
            Set(map.SlopeGeometryFormViewModel.FormInputs, "Mid slope bearing (°)", 180d);
            await session.RunAsync(map.SlopeGeometryFormViewModel.NextCommand);
            Set(map.LinkLocationsFormViewModel.SecondaryFormInputs, "Length", 40d);
            await session.RunAsync(map.LinkLocationsFormViewModel.LinkCommand);
            await session.RunAsync(map.LinkLocationsFormViewModel.SaveCommand);

            var details = await session.WaitForAsync<NewInventoryItemDetailsViewModel>();
            Pick(details.FormInputs, "Type", "Drainage");
            await session.RunAsync(details.SubmitCommand);
            var custom = await session.WaitForAsync<NewInventoryItemCustomDetailsViewModel>();
            Pick(custom.FormInputs, "Drainage position", "Crest");
            Pick(custom.FormInputs, "Drainage type", "Filter drain");
            await session.RunAsync(custom.SubmitCommand);

            var contents = await session.WaitForAsync<InventoryItemContentsViewModel>();
            // Its type and status are read back under the groups the list reads.
            await session.RunAsync(contents.ViewInventoryItemsCommand);
            Assert.Equal(2, (await session.WaitForAsync<InventoryItemsViewModel>()).InventoryItemsGrid.ItemsSource.Cast<object>().Count());
            using (var package = Package(packageId))
            {
                var added = await package.Drainage.SingleAsync(d => d.IsLocal);
                Assert.Equal((await package.GeotechnicalAssets.SingleAsync(a => a.VisibleId == 1001)).Id, added.GeotechnicalAsset);
                Assert.True(await package.ActivityInventoryItems.AnyAsync(l => l.Entity == added.Id));
            }
        });

        [Fact]
        public void AddingAConditionItemToAnInventoryItemLocatesItOnTheItemAndSavesItWithItsActivityLink() => AppSession.Run(async session =>
        {
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            var packageId = PackageId();
            await session.RunAsync(Row(asset.Contents, "Inventory Items"));
            Select((await session.WaitForAsync<InventoryItemsViewModel>()).InventoryItemsGrid, 1);
            await session.RunAsync(Row((await session.WaitForAsync<InventoryItemContentsViewModel>()).Contents, "Condition Items"));
            var items = await session.WaitForAsync<ConditionItemsViewModel>();
            Assert.True(items.ShowCreateItem);
            await session.RunAsync(items.NewConditionItemCommand);
            var map = await session.WaitForAsync<NewConditionItemViewModel>();

            // Located by its mid point on the toe ditch, snapped to the ditch's line.
            Set(map.NewConditionItemInitialDetailsFormViewModel.FormInputs, "Mid point and length", true);
            await session.RunAsync(map.NewConditionItemInitialDetailsFormViewModel.NextCommand);
            map.OnPickedPointChange(new SimplePointGeometry(450250, 199972));
            await session.RunAsync(map.LocationFormViewModel.SnapCommand);
            await session.RunAsync(map.LocationFormViewModel.NextCommand);
            await session.RunAsync(map.LocationIamsViewModel.NextCommand);
            Set(map.SlopeGeometryFormViewModel.FormInputs, "Mid slope angle (°)", 30d);
            Set(map.SlopeGeometryFormViewModel.FormInputs, "Mid slope length (m)", 10d);
            Set(map.SlopeGeometryFormViewModel.FormInputs, "Mid slope bearing (°)", 180d);
            await session.RunAsync(map.SlopeGeometryFormViewModel.NextCommand);
            Set(map.LinkLocationsFormViewModel.SecondaryFormInputs, "Length", 2d);
            await session.RunAsync(map.LinkLocationsFormViewModel.LinkCommand);
            await session.RunAsync(map.LinkLocationsFormViewModel.SaveCommand);

            var details = await session.WaitForAsync<NewConditionItemDetailsViewModel>();
            Pick(details.FormInputs, "Type", "Seepage");
            await session.RunAsync(details.SubmitCommand);
            await session.RunAsync((await session.WaitForAsync<NewConditionItemCustomDetailsViewModel>()).SubmitCommand);

            var contents = await session.WaitForAsync<ConditionItemContentsViewModel>();
            // The asset's condition items (its own and its inventory items'), the new one among them.
            await session.RunAsync(contents.ViewConditionItemsCommand);
            Assert.Equal(3, (await session.WaitForAsync<ConditionItemsViewModel>()).ConditionItemsGrid.ItemsSource.Cast<object>().Count());
            using (var package = Package(packageId))
            {
                var added = await package.Seepage.SingleAsync(c => c.IsLocal);
                Assert.Equal(Guid.Parse("17e70000-0000-4000-8000-000000000001"), added.InventoryItem);
                Assert.True(await package.ActivityConditionItems.AnyAsync(l => l.Entity == added.Id));
            }
        });

        [Fact]
        public void RelocatingAnInventoryItemRewritesItsStartAgainstTheDefaultActivity() => AppSession.Run(async session =>
        {
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            var packageId = PackageId();
            await session.RunAsync(Row(asset.Contents, "Inventory Items"));
            Select((await session.WaitForAsync<InventoryItemsViewModel>()).InventoryItemsGrid, 1);
            await session.RunAsync(Row((await session.WaitForAsync<InventoryItemContentsViewModel>()).Contents, "Locations"));
            var locations = await session.WaitForAsync<LocationsViewModel>();
            Assert.True(locations.ShowEditLocations);
            await session.RunAsync(locations.EditLocationsCommand);
            var map = await session.WaitForAsync<EditInventoryItemLocationsViewModel>();

            // The start is moved 30 m along the cutting and snapped; the end, its IAM-IS pages and the link follow.
            await session.RunAsync(map.InventoryItemInitialDetailsFormViewModel.NextCommand);
            map.OnPickedPointChange(new SimplePointGeometry(450150, 199972));
            await session.RunAsync(map.LocationFormViewModel.SnapCommand);
            await session.RunAsync(map.LocationFormViewModel.NextCommand);
            await session.RunAsync(map.LocationIamsViewModel.NextCommand);
            await session.RunAsync(map.LocationFormViewModel.NextCommand);
            await session.RunAsync(map.LocationIamsViewModel.NextCommand);
            await session.RunAsync(map.LinkLocationsFormViewModel.LinkCommand);
            await session.RunAsync(map.LinkLocationsFormViewModel.SaveCommand);

            await session.WaitForAsync<InventoryItemContentsViewModel>();
            using (var package = Package(packageId))
            {
                var item = await package.Drainage.SingleAsync(d => d.VisibleId == 1);
                Assert.Equal(450150m, (await package.Locations.SingleAsync(l => l.Id == item.StartLocation)).GpsEasting);
                Assert.Equal(450150m, item.StartEasting);
                Assert.True(await package.ActivityInventoryItems.AnyAsync(l => l.Entity == item.Id));
            }
        });

        // Waits for what a dialog's answer sets going in the background.
        private static async Task UntilAsync(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++) await Task.Delay(50);
            Assert.True(condition());
        }
    }
}
