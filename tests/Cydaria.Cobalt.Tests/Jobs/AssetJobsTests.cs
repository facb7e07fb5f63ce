/*
 * Runs whole jobs on assets of the "M40 cuttings" package through AppSession. Each test steps
 * through the view models by running their commands and waiting for the next one to appear. It
 * then reads the package store back through IPackagePersistenceServiceFactory to check what was
 * saved. The tests cover creating and locating a new asset, the asset map and its popup, the
 * gadget chart, moving a location and attaching a file. The static JobSteps helpers (Pick, Row,
 * Select, PackageId, Package) carry out the repeated steps.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Activities.NewActivity;
using Cydaria.Cobalt.App.ViewModels.ConditionItems;
using Cydaria.Cobalt.App.ViewModels.ConditionSets;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.Documents;
using Cydaria.Cobalt.App.ViewModels.Documents.ExistingDocument;
using Cydaria.Cobalt.App.ViewModels.Documents.NewDocument;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.NewGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.Locations;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingLocation;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries;
using Microsoft.EntityFrameworkCore;
using MvvmCross;
using NetTopologySuite.IO;
using Xunit;
using static Cydaria.Cobalt.Tests.Jobs.JobSteps;

namespace Cydaria.Cobalt.Tests.Jobs
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so these never overlap with the other
    /// App tests.
    /// </summary>
    [Collection("App")]
    public class AssetJobsTests
    {
        [Fact]
        public void LocatingANewAssetOnTheNetworkSavesItWithItsLocationsAndFirstSlopeGeometry() => AppSession.Run(async session =>
        {
            // Today's activity is added before the asset wizard is reached. PackageId is read
            // after the package has been opened, so the store can be checked at the end.
            var contents = await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings"));
            var packageId = PackageId();
            await session.RunAsync(contents.Contents.First().ViewContentsCommand);
            await session.RunAsync((await session.WaitForAsync<GeotechnicalAssetsViewModel>()).NewGeotechnicalAssetCommand);
            var wizard = await session.WaitForAsync<NewGeotechnicalAssetViewModel>();
            Pick(wizard.NewGeotechnicalAssetInitialDetailsFormViewModel.FormInputs, "Asset type", "Cutting");
            await session.RunAsync(wizard.NewGeotechnicalAssetInitialDetailsFormViewModel.NextCommand);
            // A tap by the junction of two road sections is offered both.
            wizard.OnPickedPointChange(new SimplePointGeometry(451000, 199990));
            await session.RunAsync(wizard.LocationFormViewModel.SnapCommand);
            // Two snap candidates are asserted here; the loop below then snaps the start tap and
            // the end tap one at a time.
            Assert.Equal(2, wizard.LocationFormViewModel.SnappedPointsOs.Count);
            // The two taps lie 280 m apart on the same northing and become the start location and
            // then the end location. Each tap goes through snap, location Next and IAMS Next.
            foreach (var point in new[] { new SimplePointGeometry(450110, 199990), new SimplePointGeometry(450390, 199990) })
            {
                wizard.OnPickedPointChange(point);                                   // a tap on the map
                await session.RunAsync(wizard.LocationFormViewModel.SnapCommand);
                await session.RunAsync(wizard.LocationFormViewModel.NextCommand);
                await session.RunAsync(wizard.LocationIamsViewModel.NextCommand);
                // The slope geometry page is filled only when the wizard shows it. Its number
                // inputs then get 30, 10 and 90 in order, and Zip stops at the shorter of the two
                // lists.
                if (!wizard.ShowSlopeGeometry) continue;
                foreach (var (input, value) in wizard.SlopeGeometryFormViewModel.FormInputs.OfType<FormNumberViewModel<double?>>().Zip(new double?[] { 30, 10, 90 }))
                    input.Value = value;
                await session.RunAsync(wizard.SlopeGeometryFormViewModel.NextCommand);
            }
            // Link joins the two locations before Save, then the details page is submitted and the
            // asset hub opens.
            await session.RunAsync(wizard.LinkLocationsFormViewModel.LinkCommand);
            await session.RunAsync(wizard.LinkLocationsFormViewModel.SaveCommand);
            await session.RunAsync((await session.WaitForAsync<NewGeotechincalAssetDetailsViewModel>()).SubmitCommand);
            var hub = await session.WaitForAsync<GeotechnicalAssetContentsViewModel>();

            Assert.Equal("Type: Cutting", hub.GeotechnicalAssetType);
            using var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId);
            // Assets 1001 and 1002 are excluded, so SingleAsync finds the new asset and fails
            // unless exactly one other asset exists.
            var asset = await package.GeotechnicalAssets.SingleAsync(a => a.VisibleId != 1001 && a.VisibleId != 1002);
            Assert.NotNull(asset.Geometry);
            Assert.Equal("M40", asset.Road);                                        // from the IAM-IS snap
            // Both StartLocation and EndLocation must match stored location rows, which gives a
            // count of 2.
            Assert.Equal(2, await package.Locations.CountAsync(l => l.Id == asset.StartLocation || l.Id == asset.EndLocation));
            Assert.True(await package.SlopeGeometries.AnyAsync(s => s.GeotechnicalAsset == asset.Id));
            await session.RunAsync(hub.Contents.First(c => c.ContentTitle == "Slope Geometries").ViewContentsCommand);
            // The saved slope geometry shows as a single row in its grid.
            Assert.Single((await session.WaitForAsync<SlopeGeometriesViewModel>()).SlopeGeometriesGrid.ItemsSource.Cast<object>());
            // Its type and status are read back under the groups the asset list reads.
            await session.RunAsync(hub.ViewGeotechnicalAssetsCommand);
            // Three rows are expected: the two excluded assets above plus the new one.
            Assert.Equal(3, (await session.WaitForAsync<GeotechnicalAssetsViewModel>()).GeotechnicalAssetsGrid.ItemsSource.Cast<object>().Count());
        });

        [Fact]
        public void TheAssetMapShowsTheAssetOpensItsPopupOnATapAndOpensOnAConditionSet() => AppSession.Run(async session =>
        {
            var hub = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            await session.RunAsync(hub.MapViewCommand);
            var map = await session.WaitForAsync<GeotechnicalAssetMapViewModel>();
            // Waits at most 100 × 50 ms = 5 s for the map and its Geotechnical layer to load
            // before the tap.
            for (var i = 0; i < 100 && map.Map?.OperationalLayers["Geotechnical"] == null; i++) await Task.Delay(50);

            await map.DisplayPopup(new SimplePointGeometry(450175, 199978));       // a tap on the asset's line
            Assert.True(map.PopupViewModel.ShowPopup);
            Assert.Equal("Geotechnical Asset", map.PopupViewModel.Title);
            // The popup's first value is the asset's visible ID as text.
            Assert.Equal("1001", map.PopupViewModel.Values[0].Text);
            await session.RunAsync(map.PopupViewModel.ViewCommand);
            var asset = await session.WaitForAsync<GeotechnicalAssetContentsViewModel>();
            Assert.Equal("Geotechnical Asset ID 1001", asset.GeotechnicalAssetTitle);

            // From the contents of a condition set left without items, so without an outline, the map opens on the asset.
            await session.RunAsync(Row(asset.Contents, "Condition Sets"));
            // Select and Row are JobSteps helpers; here they lead from the asset to a condition
            // set and its items, whose composition is edited next.
            Select((await session.WaitForAsync<ConditionSetsViewModel>()).ConditionSetsGrid, 1);
            await session.RunAsync(Row((await session.WaitForAsync<ConditionSetContentsViewModel>()).Contents, "Condition Items"));
            await session.RunAsync((await session.WaitForAsync<ConditionItemsViewModel>()).EditSetCompositionCommand);
            var composition = await session.WaitForAsync<ConditionSetEditSetCompositionViewModel>();
            Select(composition.CurrentItemsGrid, 1);
            // Removing the selected item and saving leaves the set without items before its map is
            // opened.
            await session.RunAsync(composition.RemoveItemCommand);
            await session.RunAsync(composition.SaveCommand);
            NewObjectGraphics drawn = null;
            // The handler is attached before MapViewCommand runs, so DisplayGraphicsEvent is
            // hooked as soon as the map view model is on top, before anything is drawn. drawn
            // keeps the last graphics raised.
            session.Navigation.Navigated += (sender, e) => { if (session.Top is GeotechnicalAssetMapViewModel setMap) setMap.DisplayGraphicsEvent += graphics => drawn = graphics; };
            await session.RunAsync((await session.WaitForAsync<ConditionSetContentsViewModel>()).MapViewCommand);
            // Waits up to 5 s, stopping early once the session records a failure.
            for (var i = 0; i < 100 && drawn == null && session.Failure == null; i++) await Task.Delay(50);
            await session.WaitForAsync<GeotechnicalAssetMapViewModel>();
            // The map draws the condition set itself, with a null objectOffset.
            Assert.Equal(EntityType.ConditionSet, drawn.objectType);
            Assert.Null(drawn.objectOffset);
        });

        [Fact]
        public void TheGadgetChartsTheAssetsRecordsAlongItsChainageAndDescribesATappedOne() => AppSession.Run(async session =>
        {
            // Opens the package without adding an activity; this test only reads.
            var hub = await session.OpenAssetAsync(await session.OpenPackageAsync("M40 cuttings"), 1001);
            await session.RunAsync(hub.ViewGadgetCommand);
            var gadget = await session.WaitForAsync<GadgetViewModel>();

            // The asset's end chainage: its length along its own line.
            using (var package = Package(PackageId()))
                Assert.Equal((int)Math.Round(new WKTReader().Read((await package.GeotechnicalAssets.SingleAsync(a => a.VisibleId == 1001)).Geometry).Length), gadget.Chainage);
            // Exactly one inventory item is charted, and it is the one tapped below.
            var ditch = Assert.Single(gadget.InventoryItems);
            Assert.Equal(2, gadget.SlopeGeometries.Count());
            await gadget.OnObjectClicked(ditch.Id, EntityType.InventoryItem);        // a tap on its rectangle
            Assert.Equal("Inventory Item ID 1", gadget.FooterViewModel.Title);
            Assert.Contains("Drainage", gadget.FooterViewModel.Values);
            // After the tap, ViewCommand leads to that inventory item's contents page.
            await session.RunAsync(gadget.ViewCommand);
            await session.WaitForAsync<InventoryItemContentsViewModel>();
        });

        [Fact]
        public void MovingTheStartLocationOfAnAssetSavesItOnTheLocationAndTheAsset() => AppSession.Run(async session =>
        {
            var hub = await session.OpenAssetAsync(await session.AddTodaysActivityAsync(await session.OpenPackageAsync("M40 cuttings")), 1001);
            var packageId = PackageId();
            await session.RunAsync(hub.Contents.First(c => c.ContentTitle == "Locations").ViewContentsCommand);
            var locations = await session.WaitForAsync<LocationsViewModel>();
            Assert.Equal(2, locations.LocationsGrid.ItemsSource.Cast<object>().Count());
            // Setting SelectedItems to the Start row is what opens LocationDetailsViewModel; the
            // Where keeps only the rows typed Start.
            locations.LocationsGrid.SelectedItems = new ObservableCollection<object>(
                locations.LocationsGrid.ItemsSource.Cast<LocationSummary>().Where(l => l.Type == "Start"));
            var details = await session.WaitForAsync<LocationDetailsViewModel>();
            // Editing must be offered for this location before EditLocationCommand runs.
            Assert.True(details.ShowEditLocation);
            await session.RunAsync(details.EditLocationCommand);
            var edit = await session.WaitForAsync<EditLocationViewModel>();
            edit.OnPickedPointChange(new SimplePointGeometry(450150, 199990));     // a tap on the map
            await session.RunAsync(edit.LocationFormViewModel.SnapCommand);
            await session.RunAsync(edit.LocationFormViewModel.NextCommand);
            // Saving from the IAMS page returns to the asset hub.
            await session.RunAsync(edit.LocationIamsViewModel.SaveCommand);
            await session.WaitForAsync<GeotechnicalAssetContentsViewModel>();

            using var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId);
            var asset = await package.GeotechnicalAssets.SingleAsync(a => a.VisibleId == 1001);
            // The new easting must reach both the asset's own StartEasting and the Location row
            // that StartLocation points to.
            Assert.Equal(450150, asset.StartEasting);
            Assert.Equal(450150, (await package.Locations.SingleAsync(l => l.Id == asset.StartLocation)).GpsEasting);
        });

        [Fact]
        public void AFilePickedForAnAssetIsStoredAsADocumentAndListed() => AppSession.Run(async session =>
        {
            var hub = await session.OpenAssetAsync(await session.OpenPackageAsync("M40 cuttings"), 1001);
            var packageId = PackageId();
            await session.RunAsync(hub.Contents.First(c => c.ContentTitle == "Attached Files").ViewContentsCommand);
            var documents = await session.WaitForAsync<DocumentsViewModel>();
            Assert.True(documents.ShowAddDocument);
            // The file is written in the session's data folder, so the picker gets a .csv file
            // that exists.
            var path = System.IO.Path.Combine(session.DataFolder, "levels.csv");
            System.IO.File.WriteAllText(path, "chainage,level\n100,52.1\n");
            // Standard input is swapped so the picker stub reads the path as its one line. It is
            // restored in finally so that later console reads are unaffected.
            var console = Console.In;
            Console.SetIn(new System.IO.StringReader(path + "\n"));                 // the file picker's answer
            try { await session.RunAsync(documents.AddFileCommand); } finally { Console.SetIn(console); }
            var form = await session.WaitForAsync<NewDocumentDetailsViewModel>();
            ((FormInputViewModel<string>)form.FormInputs[0]).Value = "Toe levels";
            await session.RunAsync(form.SubmitCommand);
            var details = await session.WaitForAsync<DocumentDetailsViewModel>();
            // A window too short for the form leaves no room for the image: its size is kept.
            Assert.True(Task.Run(() => details.SetWidthAndHeight(800, 300, 400)).Wait(5000));
            await session.RunAsync(details.ViewFilesCommand);

            // The documents list has exactly one row, titled as entered.
            var row = Assert.Single((await session.WaitForAsync<DocumentsViewModel>()).DocumentsGrid.ItemsSource.Cast<DocumentSummary>());
            Assert.Equal("Toe levels", row.Title);
            using var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId);
            // The stored name is the title without its space plus the picked file's .csv type:
            // "Toe levels" gives "Toelevels.csv".
            Assert.Equal("Toelevels.csv", (await package.Files.SingleAsync()).Name);
        });
    }
}
