using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Activities.NewActivity;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using MvvmCross;
using MvvmCross.Commands;

namespace Cydaria.Cobalt.Tests.Jobs
{
    /// <summary>
    /// The steps a user takes on the way to the screens the job tests look at, and what the views do
    /// with a form or a grid.
    /// </summary>
    internal static class JobSteps
    {
        /// <summary>Creates a package from the seed data and opens its contents.</summary>
        public static async Task<PackageContentsViewModel> OpenPackageAsync(this AppSession session, string title)
        {
            var packages = await session.CreatePackageAsync(title);
            await session.RunAsync(packages.Packages.Single().ViewPackageCommand);
            return await session.WaitForAsync<PackageContentsViewModel>();
        }

        /// <summary>
        /// From the package contents: a data-capture activity dated today, which the saves offer as the
        /// default activity (the confirmation is answered yes); ends on the package contents.
        /// </summary>
        public static async Task<PackageContentsViewModel> AddTodaysActivityAsync(this AppSession session, PackageContentsViewModel contents)
        {
            await session.RunAsync(Row(contents.Contents, "Activities"));
            await session.RunAsync((await session.WaitForAsync<ActivitiesViewModel>()).NewActivityCommand);
            var details = await session.WaitForAsync<NewActivityDetailsViewModel>();
            Pick(details.FormInputs, "Type", "DataCapture");
            await session.RunAsync(details.SubmitCommand);
            var custom = await session.WaitForAsync<NewActivityCustomDetailsViewModel>();
            Pick(custom.FormInputs, "Data source", "Site survey");
            await session.RunAsync(custom.SubmitCommand);
            await session.RunAsync((await session.WaitForAsync<ActivityContentsViewModel>()).ViewPackageCommand);
            return await session.WaitForAsync<PackageContentsViewModel>();
        }

        /// <summary>From the package contents: the asset list, and the asset with that ID selected.</summary>
        public static async Task<GeotechnicalAssetContentsViewModel> OpenAssetAsync(this AppSession session, PackageContentsViewModel contents, int visibleId)
        {
            await session.RunAsync(Row(contents.Contents, "Geotechnical Assets"));
            Select((await session.WaitForAsync<GeotechnicalAssetsViewModel>()).GeotechnicalAssetsGrid, visibleId);
            return await session.WaitForAsync<GeotechnicalAssetContentsViewModel>();
        }

        /// <summary>The one package in the master database.</summary>
        public static Guid PackageId() => Mvx.IoCProvider.Resolve<IPackagesService>().GetPackagesAsync().Result.Single().Id;

        public static PackagePersistenceService Package(Guid packageId) =>
            Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(packageId);

        public static IMvxAsyncCommand Row(IEnumerable<ContentsItemViewModel> contents, string title) =>
            contents.Single(c => c.ContentTitle == title).ViewContentsCommand;

        /// <summary>Selects the grid row with the given ID, as a tap on the row does.</summary>
        public static void Select(GridViewModel grid, int id) =>
            grid.SelectedItems = new ObservableCollection<object>(grid.ItemsSource.Cast<object>().Where(r => (int)r.GetType().GetProperty("ID").GetValue(r) == id));

        /// <summary>Selects a row, as the grid control does on a row click.</summary>
        public static void Select(GridViewModel grid, object row) => grid.SelectedItems = new ObservableCollection<object> { row };

        /// <summary>Enters a value as the form's input control does; a picklist takes the entry with that text.</summary>
        public static void Set(IEnumerable<IFormInputViewModel> inputs, string name, object value)
        {
            var input = inputs.Single(i => i.AttributeName == name);
            if (input is FormPicklistViewModel && value is string text) Pick(inputs, name, text);
            else input.GetType().GetProperty("Value").SetValue(input, value);
        }

        /// <summary>Picks the entry with that text, or the first one offered when none is named.</summary>
        public static Guid Pick(IEnumerable<IFormInputViewModel> inputs, string name, string value)
        {
            var input = (FormPicklistViewModel)inputs.Single(i => i.AttributeName == name);
            input.Value = (value == null ? input.Picklists.First() : input.Picklists.Single(p => p.Value == value)).Id;
            return input.Value.Value;
        }
    }
}
