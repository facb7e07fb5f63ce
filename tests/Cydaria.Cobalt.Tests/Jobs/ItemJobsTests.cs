/*
 * End-to-end tests that drive the app's view models as a user would, through an AppSession,
 * against the "M40 cuttings" seed package. Each test uses the JobSteps helpers to open the
 * package, optionally add an activity dated today, and open asset 1001. It then runs commands,
 * fills form inputs, and waits for each next screen's view model. Finally it opens a fresh
 * persistence context with Package(packageId) and checks what was saved. Tests share
 * session.Answer, which is the reply given to confirmation dialogs, and session.Dialogs, which
 * records their texts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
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
using Cydaria.Cobalt.App.ViewModels.Shared.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Microsoft.EntityFrameworkCore;
using MvvmCross;
using Xunit;
using static Cydaria.Cobalt.Tests.Jobs.JobSteps;

namespace Cydaria.Cobalt.Tests.Jobs
{
    /// <summary>
    /// xUnit runs test classes in the same collection one at a time, so these tests never run
    /// alongside others that resolve services from the static Mvx.IoCProvider.
    /// </summary>
    [Collection("App")]
    public class ItemJobsTests
    {
        [Fact]
        public void EditingAnInventoryItemSavesItAgainstTheDefaultActivity() => AppSession.Run(async session =>
        {
            // The nested awaits run inside out: open the package, add today's activity (which
            // returns to the package contents), then open the asset with visible ID 1001.
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            // PackageId calls Single on the package list, so it is read only after
            // OpenPackageAsync has created the one package.
            var packageId = PackageId();
            await session.RunAsync(Row(asset.Contents, "Inventory Items"));
            // Selecting the row whose ID property is 1 is what moves the app on to that item's
            // contents screen, which the next line waits for.
            Select((await session.WaitForAsync<InventoryItemsViewModel>()).InventoryItemsGrid, 1);
            await session.RunAsync((await session.WaitForAsync<InventoryItemContentsViewModel>()).ViewDetailsCommand);
            var details = await session.WaitForAsync<InventoryItemDetailsViewModel>();

            Assert.True(details.ShowEdit);
            await session.RunAsync(details.EditCommand);
            Set(details.FormInputs, "Description", "Toe ditch, silted up");
            Pick(details.FormInputs, "Drainage type", "Culvert");
            // First the user declines the default activity and picks it from the list, which saves and
            // closes: the same details screen comes back and is saved again.
            session.Answer = false;
            // With Answer set to false, the default-activity confirmation shown by this submit is
            // declined, which leads to the activity selection screen.
            await session.RunAsync(details.SubmitCommand);
            // Answer goes back to true so that the prompt raised by the second submit below is
            // accepted.
            session.Answer = true;
            var select = await session.WaitForAsync<SelectActivityViewModel>();
            // Only today's activity exists, so the grid has exactly one row; the object overload
            // of Select takes that row as it is.
            Select(select.ActivitiesGrid, select.ActivitiesGrid.ItemsSource.Cast<object>().Single());
            await session.RunAsync(select.SelectCommand);
            // Assert.Same checks that the same details instance comes back after the save, not a
            // newly built screen.
            Assert.Same(details, await session.WaitForAsync<InventoryItemDetailsViewModel>());
            // The first save has already reached the database: the picked drainage type is read
            // back as the AdmmCode the test expects.
            using (var package = Package(packageId))
                Assert.Equal("DCU", (await package.Drainage.SingleAsync(d => d.VisibleId == 1)).AdmmCode);
            Set(details.FormInputs, "Description", "Toe ditch, cleared");
            await session.RunAsync(details.SubmitCommand);

            // The activity made today is the default one; the user applies it.
            Assert.Contains("currently set as the default", session.Dialogs.Last());
            // Accepting the dialog finishes the save in the background, so the test polls until
            // editing has ended.
            await UntilAsync(() => !details.IsEditing);
            using (var package = Package(packageId))
            {
                Assert.Equal("Toe ditch, cleared", (await package.Drainage.SingleAsync(d => d.VisibleId == 1)).Description);
                // Two saves were made against the same item and activity, yet only one activity
                // link row exists.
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

            // A condition item's details screen shows the confirm option here, not only edit.
            Assert.True(details.ShowConfirm);
            await session.RunAsync(details.EditCommand);
            Set(details.FormInputs, "Description", "Erosion scar, widening");
            await session.RunAsync(details.SubmitCommand);

            Assert.Contains("currently set as the default", session.Dialogs.Last());
            // Both flags are waited on, since the save clears editing and confirming after the
            // dialog is answered.
            await UntilAsync(() => !details.IsEditing && !details.ShowConfirm);
            using (var package = Package(packageId))
            {
                // The package holds exactly one erosion record, which is the typed record behind
                // the condition item edited above.
                Assert.Equal("Erosion scar, widening", (await package.Erosion.SingleAsync()).Description);
                Assert.Equal(1, await package.ActivityConditionItems.CountAsync());
            }
        });

        [Fact]
        public void NoActivityIsOfferedAsTheDefaultWhenTheLatestIsFromThisDayOfAnEarlierYear() => AppSession.Run(async session =>
        {
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            // A fresh context is used for the change; SingleAsync holds because today's activity
            // is the only one.
            using (var package = Package(PackageId()))
            {
                var activity = await package.Activities.SingleAsync();
                // Date is nullable and is shifted to the same day of the previous year; for 29
                // February, DateTime.AddYears gives 28 February.
                activity.Date = activity.Date.Value.AddYears(-1);
                await package.SaveChangesAsync();
            }
            await session.RunAsync(Row(asset.Contents, "Condition Items"));
            Select((await session.WaitForAsync<ConditionItemsViewModel>()).ConditionItemsGrid, 1);
            await session.RunAsync((await session.WaitForAsync<ConditionItemContentsViewModel>()).ViewDetailsCommand);
            var details = await session.WaitForAsync<ConditionItemDetailsViewModel>();
            await session.RunAsync(details.EditCommand);
            Set(details.FormInputs, "Description", "Erosion scar, widening");
            await session.RunAsync(details.SubmitCommand);

            // The selection screen appears instead of a default offer, and no recorded dialog
            // mentions a default.
            await session.WaitForAsync<SelectActivityViewModel>();
            Assert.DoesNotContain(session.Dialogs, d => d.Contains("currently set as the default"));
        });

        [Fact]
        public void DeletingALocalInventoryItemOfATypeWithNoTypedRecordRemovesIt() => AppSession.Run(async session =>
        {
            // No activity is added in this test; only the deletion is exercised.
            var asset = await session.OpenAssetAsync(await session.OpenPackageAsync("M40 cuttings"), 1001);
            var packageId = PackageId();
            using (var package = Package(packageId))
            {
                // The inventory item types group is found by the enum member's name as stored in
                // the Name column.
                var types = await package.PicklistGroups.SingleAsync(g => g.Name == GeotechnicalPicklistGroup.INVENTORY_ITEMS_TYPES.ToString());
                // A new type entry that has no typed record of its own, unlike Drainage.
                var retainingWall = new Picklist { Id = Guid.NewGuid(), PicklistGroup = types.Id, Value = "Retaining Wall" };
                package.Picklists.Add(retainingWall);
                // The picklist row is saved before the raw SQL so that the Id written into
                // InventoryItems already exists.
                await package.SaveChangesAsync();
                // The interpolated value is sent as a parameter. Setting Discriminator to the base
                // type name makes EF Core's table-per-hierarchy mapping load the row as a plain
                // InventoryItem, and IsLocal = 1 marks it as local.
                await package.Database.ExecuteSqlInterpolatedAsync($"UPDATE InventoryItems SET Type = {retainingWall.Id}, Discriminator = 'InventoryItem', IsLocal = 1 WHERE VisibleId = 1");
            }
            await session.RunAsync(Row(asset.Contents, "Inventory Items"));
            Select((await session.WaitForAsync<InventoryItemsViewModel>()).InventoryItemsGrid, 1);
            await session.RunAsync((await session.WaitForAsync<InventoryItemContentsViewModel>()).ViewDetailsCommand);
            // Deleting returns the app to the asset's contents, which the next line waits for
            // before the database is checked.
            await session.RunAsync((await session.WaitForAsync<InventoryItemDetailsViewModel>()).DeleteCommand);

            await session.WaitForAsync<GeotechnicalAssetContentsViewModel>();
            using (var package = Package(packageId))
                Assert.False(await package.InventoryItems.AnyAsync(i => i.VisibleId == 1));
        });

        [Fact]
        public void AddingAnInventoryItemLocatesItOnTheMapAndSavesItWithItsActivityLink() => AppSession.Run(async session =>
        {
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            var packageId = PackageId();
            await session.RunAsync(Row(asset.Contents, "Inventory Items"));
            var items = await session.WaitForAsync<InventoryItemsViewModel>();
            // The item list must offer creation before its command is run.
            Assert.True(items.ShowCreateItem);
            await session.RunAsync(items.NewInventoryItemCommand);
            var map = await session.WaitForAsync<NewInventoryItemViewModel>();
            // A first try is cancelled, which goes back to the asset's item list.
            await session.RunAsync(map.NewInventoryItemInitialDetailsFormViewModel.CancelCommand);
            items = await session.WaitForAsync<InventoryItemsViewModel>();
            // The cancelled attempt saved nothing; the list still holds only the seed item.
            Assert.Single(items.InventoryItemsGrid.ItemsSource.Cast<object>());
            await session.RunAsync(items.NewInventoryItemCommand);
            // Re-entering gives a new wizard, so map is fetched again rather than reused.
            map = await session.WaitForAsync<NewInventoryItemViewModel>();

            // Located by its start and end: details, start (tapped, snapped to the asset's line), IAM-IS, start slope
            // geometry with a temporary end, end, IAM-IS, no end slope geometry, link.
            await session.RunAsync(map.NewInventoryItemInitialDetailsFormViewModel.NextCommand);
            // The start and end taps share a northing and are 180 apart in easting; each is
            // snapped to the asset's line.
            await PlaceByStartAndEndAsync(session, map, new SimplePointGeometry(450160, 199985), new SimplePointGeometry(450340, 199985));
            // Linking joins the start and end locations, and saving then moves the wizard on to
            // the details form.
            await session.RunAsync(map.LinkLocationsFormViewModel.LinkCommand);
            await session.RunAsync(map.LinkLocationsFormViewModel.SaveCommand);

            var details = await session.WaitForAsync<NewInventoryItemDetailsViewModel>();
            // Choosing Drainage is what leads to the drainage-specific custom details page that
            // follows.
            Pick(details.FormInputs, "Type", "Drainage");
            await session.RunAsync(details.SubmitCommand);
            var custom = await session.WaitForAsync<NewInventoryItemCustomDetailsViewModel>();
            Pick(custom.FormInputs, "Drainage position", "Crest");
            Pick(custom.FormInputs, "Drainage type", "Filter drain");
            await session.RunAsync(custom.SubmitCommand);

            var contents = await session.WaitForAsync<InventoryItemContentsViewModel>();
            // Its type and status are read back under the groups the list reads.
            await session.RunAsync(contents.ViewInventoryItemsCommand);
            // Two rows: the seed item plus the one just added.
            Assert.Equal(2, (await session.WaitForAsync<InventoryItemsViewModel>()).InventoryItemsGrid.ItemsSource.Cast<object>().Count());
            using (var package = Package(packageId))
            {
                // The new record is the only local drainage row, so SingleAsync finds it.
                var added = await package.Drainage.SingleAsync(d => d.IsLocal);
                Assert.Equal((await package.GeotechnicalAssets.SingleAsync(a => a.VisibleId == 1001)).Id, added.GeotechnicalAsset);
                Assert.True(await package.ActivityInventoryItems.AnyAsync(l => l.Entity == added.Id));
                // Both ends, at their chainages along the asset's line from its start, the length between them, and
                // the start slope geometry.
                Assert.Equal(450340m, (await package.Locations.SingleAsync(l => l.Id == added.EndLocation)).GpsEasting);
                // The expected chainages give 240.367 − 59.8 = 180.567, which must equal
                // ItemLength on the next lines.
                Assert.Equal(59.8m, added.StartChainage);
                Assert.Equal(240.367m, added.EndChainage);
                Assert.Equal(added.EndChainage - added.StartChainage, added.ItemLength);
                // Angle 30 is the start slope angle set by PlaceByStartAndEndAsync; its chainage
                // matches the item's start.
                Assert.Equal(added.StartChainage, (await package.SlopeGeometries.SingleAsync(g => g.IsLocal && g.Angle == 30)).Chainage);
            }
        });

        [Fact]
        public void AddingAConditionItemToAnInventoryItemLocatesItOnTheItemAndSavesItWithItsActivityLink() => AppSession.Run(async session =>
        {
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            var packageId = PackageId();
            await session.RunAsync(Row(asset.Contents, "Inventory Items"));
            Select((await session.WaitForAsync<InventoryItemsViewModel>()).InventoryItemsGrid, 1);
            // This time the Condition Items row is opened from the inventory item's contents
            // rather than the asset's.
            await session.RunAsync(Row((await session.WaitForAsync<InventoryItemContentsViewModel>()).Contents, "Condition Items"));
            var items = await session.WaitForAsync<ConditionItemsViewModel>();
            Assert.True(items.ShowCreateItem);
            await session.RunAsync(items.NewConditionItemCommand);
            var map = await session.WaitForAsync<NewConditionItemViewModel>();

            // Located by its start and end on the toe ditch, snapped to the ditch's line, with a temporary end.
            await session.RunAsync(map.NewConditionItemInitialDetailsFormViewModel.NextCommand);
            // Both taps share a northing and are 85 apart in easting (450265 − 450180), the same
            // as the expected ItemLength below.
            await PlaceByStartAndEndAsync(session, map, new SimplePointGeometry(450180, 199972), new SimplePointGeometry(450265, 199972));
            await session.RunAsync(map.LinkLocationsFormViewModel.LinkCommand);
            await session.RunAsync(map.LinkLocationsFormViewModel.SaveCommand);

            var details = await session.WaitForAsync<NewConditionItemDetailsViewModel>();
            Pick(details.FormInputs, "Type", "Seepage");
            // A number input, so Set writes the value by reflection rather than picking from a
            // list.
            Set(details.FormInputs, "Min distance to safety barrier (m)", 2.5);
            await session.RunAsync(details.SubmitCommand);
            // The seepage custom details page is submitted with nothing entered.
            await session.RunAsync((await session.WaitForAsync<NewConditionItemCustomDetailsViewModel>()).SubmitCommand);

            var contents = await session.WaitForAsync<ConditionItemContentsViewModel>();
            // The asset's condition items (its own and its inventory items'), the new one among them.
            await session.RunAsync(contents.ViewConditionItemsCommand);
            // Three rows: the asset's own condition items and its inventory items' condition
            // items, including the new one.
            Assert.Equal(3, (await session.WaitForAsync<ConditionItemsViewModel>()).ConditionItemsGrid.ItemsSource.Cast<object>().Count());
            using (var package = Package(packageId))
            {
                var added = await package.Seepage.SingleAsync(c => c.IsLocal);
                // The new condition item points at its parent inventory item by that item's fixed
                // seed Id.
                Assert.Equal(Guid.Parse("17e70000-0000-4000-8000-000000000001"), added.InventoryItem);
                Assert.True(await package.ActivityConditionItems.AnyAsync(l => l.Entity == added.Id));
                // Chainages along the ditch, which starts 20 m along the asset.
                Assert.Equal(450265m, (await package.Locations.SingleAsync(l => l.Id == added.EndLocation)).GpsEasting);
                // End minus start chainage, 165 − 80, gives the asserted length of 85.
                Assert.Equal(80m, added.StartChainage);
                Assert.Equal(165m, added.EndChainage);
                Assert.Equal(85m, added.ItemLength);
                Assert.Equal(2.5m, added.MinDistanceSafetyBarrier);
                // Angle 30 again identifies the start slope geometry made by the helper, placed at
                // the start chainage.
                Assert.Equal(80m, (await package.SlopeGeometries.SingleAsync(g => g.IsLocal && g.Angle == 30)).Chainage);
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
            // The locations screen must offer editing before the edit wizard can be opened.
            Assert.True(locations.ShowEditLocations);
            await session.RunAsync(locations.EditLocationsCommand);
            var map = await session.WaitForAsync<EditInventoryItemLocationsViewModel>();

            // The start is moved 30 m along the cutting and snapped; the end, its IAM-IS pages and the link follow.
            await session.RunAsync(map.InventoryItemInitialDetailsFormViewModel.NextCommand);
            // This stands in for a map tap at the new start point.
            map.OnPickedPointChange(new SimplePointGeometry(450150, 199972));
            await session.RunAsync(map.LocationFormViewModel.SnapCommand);
            // Next on the start form, then on its IAM-IS page, then on the end form left as it
            // was, then on the end's IAM-IS page; this wizard has no slope geometry page.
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
                // The new easting must appear both on the start Location row and in the item's own
                // StartEasting copy.
                Assert.Equal(450150m, (await package.Locations.SingleAsync(l => l.Id == item.StartLocation)).GpsEasting);
                Assert.Equal(450150m, item.StartEasting);
                Assert.True(await package.ActivityInventoryItems.AnyAsync(l => l.Entity == item.Id));
            }
        });

        /// <summary>
        /// The location steps of a new inventory or condition item placed by its start and end: the start tapped on the
        /// map and snapped, its IAM-IS page, its slope geometry created with "Create temporary end" ticked; the end
        /// likewise, without an end slope geometry. The wizard swaps its pages (properties named after their types).
        /// </summary>
        private static async Task PlaceByStartAndEndAsync(AppSession session, object map, SimplePointGeometry start, SimplePointGeometry end)
        {
            // The wizard replaces its page objects as it moves on, so each page is read from the
            // property named exactly after its type at the moment it is needed; if no such
            // property exists, GetProperty returns null and the call throws.
            T Page<T>() => (T)map.GetType().GetProperty(typeof(T).Name).GetValue(map);
            // Two passes, start then end; the flag only changes which slope geometry inputs are
            // set.
            foreach (var (point, isStart) in new[] { (start, true), (end, false) })
            {
                // map is typed as object so that either the inventory item or the condition item
                // wizard can be passed, and the tap is therefore invoked by method name.
                map.GetType().GetMethod("OnPickedPointChange").Invoke(map, new object[] { point });
                // Each page is fetched again after every command because the previous step may
                // have replaced it.
                await session.RunAsync(Page<LocationFormViewModel>().SnapCommand);
                await session.RunAsync(Page<LocationFormViewModel>().NextCommand);
                await session.RunAsync(Page<LocationIamsViewModel>().NextCommand);
                var slope = Page<SlopeGeometryFormViewModel>();
                if (isStart)
                {
                    // The temporary end is ticked together with the start slope geometry; the
                    // angle, length and bearing are given as doubles.
                    Set(slope.FormInputs, "Create temporary end", true);
                    Set(slope.FormInputs, "Create start slope geometry", true);
                    Set(slope.FormInputs, "Start slope angle (°)", 30d);
                    Set(slope.FormInputs, "Start slope length (m)", 10d);
                    Set(slope.FormInputs, "Start slope bearing (°)", 180d);
                }
                else
                    Set(slope.FormInputs, "Create end slope geometry", false);
                // After the end's pass, this Next leaves the location steps, and the caller goes
                // on to link and save.
                await session.RunAsync(slope.NextCommand);
            }
        }

        // Waits for what a dialog's answer sets going in the background.
        private static async Task UntilAsync(Func<bool> condition)
        {
            // Polls up to 100 times at 50 ms intervals, about five seconds, and stops as soon as
            // the condition holds.
            for (var i = 0; i < 100 && !condition(); i++) await Task.Delay(50);
            // The final check makes a timeout fail the test instead of passing silently.
            Assert.True(condition());
        }
    }
}
