using System;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Activities.NewActivity;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.NewGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries;
using Microsoft.EntityFrameworkCore;
using MvvmCross;
using Xunit;

namespace Cydaria.Cobalt.Tests.Jobs
{
    [Collection("App")]
    public class ScratchSlopeCheckTests
    {
        [Fact]
        public void NewAssetSlopeListOpens() => AppSession.Run(async session =>
        {
            var row = (await session.CreatePackageAsync("M40 cuttings")).Packages.Single();
            await session.RunAsync(row.ViewPackageCommand);
            var contents = await session.WaitForAsync<PackageContentsViewModel>();
            await session.RunAsync(contents.Contents.Last().ViewContentsCommand);
            await session.RunAsync((await session.WaitForAsync<ActivitiesViewModel>()).NewActivityCommand);
            var details = await session.WaitForAsync<NewActivityDetailsViewModel>();
            Pick(details.FormInputs[0], "DataCapture");
            await session.RunAsync(details.SubmitCommand);
            var custom = await session.WaitForAsync<NewActivityCustomDetailsViewModel>();
            Pick(custom.FormInputs[0], "Site survey");
            await session.RunAsync(custom.SubmitCommand);
            await session.RunAsync((await session.WaitForAsync<ActivityContentsViewModel>()).ViewPackageCommand);
            contents = await session.WaitForAsync<PackageContentsViewModel>();
            var packageId = row.Package.Id;

            using (var db = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId))
            {
                foreach (var v in new[] { "Start", "Intermediate", "Preliminary" })
                {
                    var first = await db.Picklists.FirstOrDefaultAsync(p => p.Value == v);
                    var all = await db.Picklists.Where(p => p.Value == v).Join(db.PicklistGroups, p => p.PicklistGroup, g => g.Id, (p, g) => new { p.Id, g.Name }).ToListAsync();
                    System.IO.File.AppendAllText("/tmp/scratch_slope.txt", $"SCRATCH {v}: first={first?.Id} ({all.FirstOrDefault(a => a.Id == first?.Id)?.Name}); all=" + string.Join(", ", all.Select(a => $"{a.Name}:{a.Id}")) + "\n");
                }
                var conn = db.Database.GetDbConnection(); await conn.OpenAsync();
                using var cmd = conn.CreateCommand(); cmd.CommandText = "SELECT sql FROM sqlite_master WHERE name LIKE '%Picklist%'";
                using var r = await cmd.ExecuteReaderAsync(); while (await r.ReadAsync()) System.IO.File.AppendAllText("/tmp/scratch_slope.txt", "SCRATCH SQL " + r.GetValue(0) + "\n");
            }

            await session.RunAsync(contents.Contents.First().ViewContentsCommand);
            await session.RunAsync((await session.WaitForAsync<GeotechnicalAssetsViewModel>()).NewGeotechnicalAssetCommand);
            var wizard = await session.WaitForAsync<NewGeotechnicalAssetViewModel>();
            Pick(wizard.NewGeotechnicalAssetInitialDetailsFormViewModel.FormInputs[0], "Cutting");
            await session.RunAsync(wizard.NewGeotechnicalAssetInitialDetailsFormViewModel.NextCommand);
            foreach (var point in new[] { new SimplePointGeometry(450110, 199990), new SimplePointGeometry(450390, 199990) })
            {
                wizard.OnPickedPointChange(point);
                await session.RunAsync(wizard.LocationFormViewModel.SnapCommand);
                await session.RunAsync(wizard.LocationFormViewModel.NextCommand);
                await session.RunAsync(wizard.LocationIamsViewModel.NextCommand);
                if (!wizard.ShowSlopeGeometry) continue;
                foreach (var (input, value) in wizard.SlopeGeometryFormViewModel.FormInputs.OfType<FormNumberViewModel<double?>>().Zip(new double?[] { 30, 10, 90 }))
                    input.Value = value;
                await session.RunAsync(wizard.SlopeGeometryFormViewModel.NextCommand);
            }
            await session.RunAsync(wizard.LinkLocationsFormViewModel.LinkCommand);
            await session.RunAsync(wizard.LinkLocationsFormViewModel.SaveCommand);
            await session.RunAsync((await session.WaitForAsync<NewGeotechincalAssetDetailsViewModel>()).SubmitCommand);
            var hub = await session.WaitForAsync<GeotechnicalAssetContentsViewModel>();
            using (var db = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId))
            {
                var asset = await db.GeotechnicalAssets.SingleAsync(a => a.VisibleId != 1001 && a.VisibleId != 1002);
                var s = await db.SlopeGeometries.SingleAsync(x => x.GeotechnicalAsset == asset.Id);
                var tg = await db.Picklists.Where(p => p.Id == s.Type).Join(db.PicklistGroups, p => p.PicklistGroup, g => g.Id, (p, g) => g.Name).SingleAsync();
                var sg = await db.Picklists.Where(p => p.Id == s.Status).Join(db.PicklistGroups, p => p.PicklistGroup, g => g.Id, (p, g) => g.Name).SingleAsync();
                System.IO.File.AppendAllText("/tmp/scratch_slope.txt", $"SCRATCH new slope type group={tg}, status group={sg}" + "\n");
            }
            await session.RunAsync(hub.Contents.First(c => c.ContentTitle == "Slope Geometries").ViewContentsCommand);
            var list = await session.WaitForAsync<SlopeGeometriesViewModel>();
            System.IO.File.AppendAllText("/tmp/scratch_slope.txt", "SCRATCH rows=" + list.SlopeGeometriesGrid.ItemsSource.Cast<object>().Count() + "\n");
            Assert.Single(list.SlopeGeometriesGrid.ItemsSource.Cast<object>());
        });

        private static void Pick(object input, string value)
        {
            var picklist = (FormPicklistViewModel)input;
            picklist.Value = picklist.Picklists.First(p => p.Value == value).Id;
        }
    }
}
