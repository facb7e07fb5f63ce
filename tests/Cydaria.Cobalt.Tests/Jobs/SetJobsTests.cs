/*
 * Four end-to-end tests that walk the app's screens from a new package down to a set, slope
 * geometry or Nrmr screen with the JobSteps helpers, then check both what the view models show and
 * the rows written to the package database. Three of them first add today's activity, so their
 * saves are expected to leave a link row in ActivityInventorySets, ActivityConditionSets or
 * ActivitySlopeGeometries; the Nrmr test skips that step. Each navigation step is a RunAsync on a
 * command followed by WaitForAsync for the next view model, so the order of these calls has to
 * follow the app's screen order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Activities.NewActivity;
using Cydaria.Cobalt.App.ViewModels.ConditionItems;
using Cydaria.Cobalt.App.ViewModels.ConditionSets;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.NewConditionSet;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventorySets;
using Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.ViewModels.Locations;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingLocation;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.Nrmrs;
using Cydaria.Cobalt.App.ViewModels.Nrmrs.ExistingNrmr;
using Cydaria.Cobalt.App.ViewModels.Nrmrs.NewNrmr;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries.NewSlopeGeometry;
using Microsoft.EntityFrameworkCore;
using MvvmCross;
using Xunit;
using static Cydaria.Cobalt.Tests.Jobs.JobSteps;

namespace Cydaria.Cobalt.Tests.Jobs
{
    [Collection("App")]
    public class SetJobsTests
    {
        [Fact]
        public void RemovingAnInventorySetsItemFreesTheItemAndEmptiesTheSetUnderTodaysActivity() => AppSession.Run(async session =>
        {
            // Read inside out: create the package, add today's activity and return to its
            // contents, then open asset 1001.
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("Sets")), 1001);
            // PackageId uses Single over the master database, so it is read after the package
            // exists and throws unless it is the only one.
            var packageId = PackageId();
            await session.RunAsync(asset.Contents.Single(c => c.ContentTitle == "Inventory Sets").ViewContentsCommand);
            var sets = await session.WaitForAsync<InventorySetsViewModel>();
            // Selecting set 1 by its row object navigates to that set's contents, which the next
            // line waits for.
            Select(sets.InventorySetsGrid, sets.InventorySetsGrid.ItemsSource.Cast<InventorySetSummary>().Single(s => s.ID == 1));
            await session.RunAsync((await session.WaitForAsync<InventorySetContentsViewModel>()).Contents.Single(c => c.ContentTitle == "Inventory Items").ViewContentsCommand);
            var items = await session.WaitForAsync<InventoryItemsViewModel>();
            // The edit command is only run once the view model reports it as shown.
            Assert.True(items.ShowEditSetComposition);
            await session.RunAsync(items.EditSetCompositionCommand);

            // Item 1 is selected in the set's current items and removed; CanSave turning true
            // shows the removal counted as a change.
            var composition = await session.WaitForAsync<InventorySetEditSetCompositionViewModel>();
            Select(composition.CurrentItemsGrid, composition.CurrentItemsGrid.ItemsSource.Cast<InventoryItemSummary>().Single(i => i.ID == 1));
            await session.RunAsync(composition.RemoveItemCommand);
            Assert.True(composition.CanSave);
            // Saving returns to the set's contents, from which the set list is reopened.
            await session.RunAsync(composition.SaveCommand);

            // The set list reads the status the save gave the set in the set status group.
            await session.RunAsync((await session.WaitForAsync<InventorySetContentsViewModel>()).ViewInventorySetsCommand);
            Assert.Equal("Active", (await session.WaitForAsync<InventorySetsViewModel>()).InventorySetsGrid.ItemsSource.Cast<InventorySetSummary>().Single(s => s.ID == 1).Status);
            using (var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId))
            {
                // The grid ID and the stored VisibleId are the same number, so set 1 in the list
                // is this row.
                var set = await package.InventorySets.SingleAsync(s => s.VisibleId == 1);
                // Inventory item 1 is stored in the Drainage table; after the removal it no longer
                // points at a set.
                Assert.Null((await package.Drainage.SingleAsync(i => i.VisibleId == 1)).InventorySet);
                // The set's geometry is expected to be cleared once its item is removed.
                Assert.Null(set.Geometry);
                // The link row whose Entity is the set's Id ties the change to today's activity.
                Assert.True(await package.ActivityInventorySets.AnyAsync(a => a.Entity == set.Id));
            }
        });

        [Fact]
        public void CreatingAConditionSetMovesThePickedItemIntoItUnderTodaysActivity() => AppSession.Run(async session =>
        {
            // Same route as the first test, but onto asset 1002.
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("Sets")), 1002);
            var packageId = PackageId();
            await session.RunAsync(asset.Contents.Single(c => c.ContentTitle == "Condition Sets").ViewContentsCommand);
            await session.RunAsync((await session.WaitForAsync<ConditionSetsViewModel>()).NewConditionSetCommand);
            var details = await session.WaitForAsync<NewConditionSetDetailsFormViewModel>();
            // Description is not a picklist, so Set writes the string into the input's Value by
            // reflection.
            Set(details.FormInputs, "Description", "Slip zone");
            await session.RunAsync(details.SubmitCommand);

            var items = await session.WaitForAsync<NewConditionSetItemsFormViewModel>();
            // Item 3 is picked from all items and added to the new set before saving.
            Select(items.AllItemsGrid, items.AllItemsGrid.ItemsSource.Cast<ConditionItemSummary>().Single(i => i.ID == 3));
            await session.RunAsync(items.AddItemCommand);
            Assert.True(items.CanSave);
            // The user first declines the default activity and backs out of the list, then saves again.
            session.Answer = false;
            await session.RunAsync(items.SaveCommand);
            // Reset to true before backing out so the second save accepts the default activity.
            session.Answer = true;
            await session.Navigation.Close(await session.WaitForAsync<SelectActivityViewModel>());
            // Assert.Same checks that closing the list lands back on the same form instance, with
            // item 3 still added, not on a fresh form.
            Assert.Same(items, await session.WaitForAsync<NewConditionSetItemsFormViewModel>());
            await session.RunAsync(items.SaveCommand);

            await session.RunAsync((await session.WaitForAsync<ConditionSetContentsViewModel>()).ViewConditionSetsCommand);
            var sets = await session.WaitForAsync<ConditionSetsViewModel>();
            var summary = sets.ConditionSetsGrid.ItemsSource.Cast<ConditionSetSummary>().Single(s => s.Description == "Slip zone");
            // A newly created set is listed with the status ServiceAvailable.
            Assert.Equal("ServiceAvailable", summary.Status);
            using (var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId))
            {
                var set = await package.ConditionSets.SingleAsync(s => s.Description == "Slip zone");
                // Item 3's ConditionSet column now holds the new set's Id.
                Assert.Equal(set.Id, (await package.ConditionItems.SingleAsync(i => i.VisibleId == 3)).ConditionSet);
                // Compared as an exact decimal, so any rounding of the stored chainage fails this
                // check.
                Assert.Equal(201.206m, set.StartChainage);
                Assert.True(await package.ActivityConditionSets.AnyAsync(a => a.Entity == set.Id));
            }

            // A membership change marks the set for recalculation, in the set status group the list reads.
            Select(sets.ConditionSetsGrid, summary);
            await session.RunAsync(Row((await session.WaitForAsync<ConditionSetContentsViewModel>()).Contents, "Condition Items"));
            await session.RunAsync((await session.WaitForAsync<ConditionItemsViewModel>()).EditSetCompositionCommand);
            var composition = await session.WaitForAsync<ConditionSetEditSetCompositionViewModel>();
            // The ID overload finds the row by reading each row's ID property by reflection, so
            // item 3 is selected without its summary type.
            Select(composition.CurrentItemsGrid, 3);
            await session.RunAsync(composition.RemoveItemCommand);
            await session.RunAsync(composition.SaveCommand);
            await session.RunAsync((await session.WaitForAsync<ConditionSetContentsViewModel>()).ViewConditionSetsCommand);
            // The set is looked up by ID in a freshly waited list, since the earlier summary
            // belongs to the previous list instance.
            Assert.Equal("RequiresRecalculation", (await session.WaitForAsync<ConditionSetsViewModel>()).ConditionSetsGrid.ItemsSource.Cast<ConditionSetSummary>().Single(s => s.ID == summary.ID).Status);
        });

        [Fact]
        public void AnIntermediateSlopeGeometryLocatedOnTheAssetIsSavedWithItsLocationUnderTodaysActivity() => AppSession.Run(async session =>
        {
            // Same route as the inventory set test, onto asset 1001.
            var asset = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("Sets")), 1001);
            var packageId = PackageId();
            await session.RunAsync(asset.Contents.Single(c => c.ContentTitle == "Slope Geometries").ViewContentsCommand);
            var slopes = await session.WaitForAsync<SlopeGeometriesViewModel>();
            // The intermediate slope is only created once the list reports the option as shown.
            Assert.True(slopes.ShowCreateIntermSlope);
            await session.RunAsync(slopes.NewSlopeGeometryCommand);

            var map = await session.WaitForAsync<NewSlopeGeometryViewModel>();
            // Stands in for a tap on the map at this point; the snap command then moves the
            // location onto the asset.
            map.OnPickedPointChange(new SimplePointGeometry(450330, 199990));
            await session.RunAsync(map.LocationFormViewModel.SnapCommand);
            await session.RunAsync(map.LocationFormViewModel.NextCommand);
            // After the location form and the LocationIamsViewModel step, the slope geometry form
            // is shown.
            await session.RunAsync(map.LocationIamsViewModel.NextCommand);
            // The values are boxed doubles; reflection's SetValue does no numeric conversion, so
            // they must match the type of the input's Value property or it throws.
            Set(map.SlopeGeometryFormViewModel.FormInputs, "Intermediate slope angle (°)", 30d);
            Set(map.SlopeGeometryFormViewModel.FormInputs, "Intermediate slope length (m)", 10d);
            Set(map.SlopeGeometryFormViewModel.FormInputs, "Intermediate slope bearing (°)", 180d);
            await session.RunAsync(map.SlopeGeometryFormViewModel.SaveCommand);

            var contents = await session.WaitForAsync<SlopeGeometryContentsViewModel>();
            using (var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId))
            {
                // IsLocal picks out the slope geometry made in this test; SingleAsync requires
                // exactly one such row.
                var slope = await package.SlopeGeometries.SingleAsync(s => s.IsLocal);
                var location = await package.Locations.SingleAsync(l => l.Id == slope.Location);
                // Snapped onto the asset's line: the chainage is the distance along it from its start.
                Assert.Equal(location.Chainage, slope.Chainage);
                // InRange is inclusive, so any chainage from 230 to 231 passes.
                Assert.InRange(slope.Chainage.Value, 230m, 231m);
                // The stored angle is the 30 entered on the form.
                Assert.Equal(30, slope.Angle);
                Assert.True(await package.ActivitySlopeGeometries.AnyAsync(a => a.Entity == slope.Id));
            }

            // The start slope geometry lies at the asset's start location: its Locations row and its Map open.
            await session.RunAsync(contents.ViewSlopeGeometriesCommand);
            // Slope geometry 1 is selected by ID to open the start slope's contents.
            Select((await session.WaitForAsync<SlopeGeometriesViewModel>()).SlopeGeometriesGrid, 1);
            var start = await session.WaitForAsync<SlopeGeometryContentsViewModel>();
            await session.RunAsync(Row(start.Contents, "Locations"));
            var locations = await session.WaitForAsync<LocationsViewModel>();
            // The start slope has exactly one location row; Single fails on any other count.
            Select(locations.LocationsGrid, locations.LocationsGrid.ItemsSource.Cast<object>().Single());
            var details = await session.WaitForAsync<LocationDetailsViewModel>();
            // The Easting input is read as an int number input, and 450100 is expected for the
            // start location.
            Assert.Equal(450100, details.FormInputs.OfType<FormNumberViewModel<int>>().Single(i => i.AttributeName == "Easting").Value);
            // Closing the details, then the list, returns to the start slope's contents, where the
            // map command is run.
            await session.Navigation.Close(details);
            await session.Navigation.Close(locations);
            await session.RunAsync(start.MapViewCommand);
            // The map title is expected to be the asset's name for asset 1001.
            Assert.Equal("GA_1001", (await session.WaitForAsync<GeotechnicalAssetMapViewModel>()).Title);
        });

        [Fact]
        public void AnNrmrAddedToAnInventoryItemIsSavedUnderItAndShown() => AppSession.Run(async session =>
        {
            // No activity is added first, so no activity link row is checked here.
            var asset = await session.OpenAssetAsync(await session.OpenPackageAsync("Sets"), 1001);
            var packageId = PackageId();
            await session.RunAsync(asset.Contents.Single(c => c.ContentTitle == "Inventory Items").ViewContentsCommand);
            var items = await session.WaitForAsync<InventoryItemsViewModel>();
            // Inventory item 1 is selected to open its contents.
            Select(items.InventoryItemsGrid, items.InventoryItemsGrid.ItemsSource.Cast<InventoryItemSummary>().Single(i => i.ID == 1));
            await session.RunAsync((await session.WaitForAsync<InventoryItemContentsViewModel>()).Contents.Single(c => c.ContentTitle == "Non Routine Maintenance Requirements").ViewContentsCommand);
            var nrmrs = await session.WaitForAsync<NrmrsViewModel>();
            Assert.True(nrmrs.ShowCreateNrmr);
            await session.RunAsync(nrmrs.NewNrmrCommand);

            var form = await session.WaitForAsync<NewNrmrDetailsFormViewModel>();
            // Pick returns the Id it set, kept to compare with the stored Type at the end.
            var type = Pick(form.FormInputs, "Type", "Vegetation clearance");
            Set(form.FormInputs, "Details", "Cut back the hedge");
            // A null value takes the first entry offered, for both frequency inputs.
            Pick(form.FormInputs, "Frequency", null);
            Pick(form.FormInputs, "Frequency unit", null);
            await session.RunAsync(form.SubmitCommand);

            // The item's NRMR list reads the new one's type and frequency back.
            await session.RunAsync((await session.WaitForAsync<NrmrDetailsViewModel>()).ViewNrmrsCommand);
            // Two rows are expected: the one just added and one other.
            Assert.Equal(2, (await session.WaitForAsync<NrmrsViewModel>()).NrmrsGrid.ItemsSource.Cast<object>().Count());
            using (var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId))
            {
                // Inventory item 1 lives in the Drainage table; the new Nrmr must reference its
                // Id.
                var item = await package.Drainage.SingleAsync(i => i.VisibleId == 1);
                var nrmr = await package.Nrmrs.SingleAsync(n => n.Details == "Cut back the hedge");
                Assert.Equal(item.Id, nrmr.InventoryItem);
                Assert.Equal(type, nrmr.Type);
            }
        });
    }
}
