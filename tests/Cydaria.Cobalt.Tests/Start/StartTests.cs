/*
 * Launches the real UWP App object against a fresh data folder holding one package and checks the
 * first screen lists it. The package is written through MasterPersistenceService before launch,
 * the folder is named through the COBALT_DATA_FOLDER environment variable, and the navigation
 * service is polled until a view model appears or an unhandled exception is caught.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.Packages;
using MvvmCross;
using MvvmCross.Navigation;
using Xunit;

namespace Cydaria.Cobalt.Tests.Start
{
    // Tests that launch App share the one MvvmCross container, so they run one at a time.
    [Collection("App")]
    public class StartTests
    {
        [Fact]
        public async Task LaunchShowsThePackagesStoredInTheDataFolder()
        {
            // A new unique folder each run, so no earlier package is present and the single-row
            // check below holds.
            var dataFolder = Directory.CreateTempSubdirectory("cobalt-start-").FullName;
            // Set before the App object is created.
            Environment.SetEnvironmentVariable("COBALT_DATA_FOLDER", dataFolder);
            var package = new Package { Title = "A66 Brough cutting", InitialDownload = DateTime.Now };
            using (var master = new MasterPersistenceService(dataFolder))
            {
                await master.Packages.AddAsync(package);
                await master.SaveChangesAsync();
            }

            var app = new Cydaria.Cobalt.App.Views.UWP.App();
            Exception failure = null;
            app.UnhandledException += (sender, e) => failure = e.Exception;
            app.Launch();
            var navigation = (MvxNavigationService)Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            // Polls at most 200 times 50 ms, about 10 seconds, stopping early on a failure or once
            // a view model is current.
            for (var i = 0; i < 200 && failure == null && navigation.CurrentViewModel == null; i++)
                await Task.Delay(50);

            // Checked first, so a launch exception is reported rather than a missing or wrong view
            // model.
            Assert.Null(failure);
            var packages = Assert.IsType<PackagesViewModel>(navigation.CurrentViewModel);
            var row = Assert.Single(packages.Packages);
            Assert.Equal(package.Id, row.Package.Id);
            Assert.Equal("A66 Brough cutting", row.PackageTitle);
        }
    }
}
