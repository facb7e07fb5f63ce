/*
 * Sets up the app through a subclass of AppSetup over a temporary folder, then seeds one package
 * through the container's service factories. The seed data is an activity-type group and its
 * picklist entry, a status entry, a type entry, an asset, and an activity of that type.
 * OpenSelectActivityForNewItem navigates to SelectActivityViewModel carrying an unsaved inventory
 * item and its Drainage record. Each test then selects or cancels and checks the database through
 * newly created services. Dispose clears the SQLite connection pools before deleting the folder.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.Views.UWP;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Microsoft.Data.Sqlite;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Xunit;

namespace Cydaria.Cobalt.Tests.AppViewModels
{
    /// <summary>
    /// Saving a new inventory item against an activity the user picks, through the app's own
    /// setup (AppSetup, CoreApp) and a package database in a temporary folder.
    /// </summary>
    // Tests that set up the app share the one MvvmCross container, so they run one at a time.
    [Collection("App")]
    public class SelectActivityViewModelTests : IDisposable
    {
        /// <summary>
        /// Overrides only CreateApp. The rest of AppSetup's initialisation runs unchanged.
        /// </summary>
        private class TestSetup : AppSetup
        {
            private readonly string _folder;

            public TestSetup(string folder)
            {
                _folder = folder;
            }

            /// <summary>
            /// MasterPath points the app's data at the temporary folder. The authentication action
            /// is empty, so invoking it does nothing.
            /// </summary>
            protected override IMvxApplication CreateApp() => new CoreApp { MasterPath = _folder, AuthenticationAction = _ => { } };
        }

        private readonly string _folder = Directory.CreateTempSubdirectory("cobalt-select-activity-").FullName;
        private readonly Guid _packageId = Guid.NewGuid();
        private readonly GeotechnicalAssetExtended _asset = new GeotechnicalAssetExtended();
        private readonly Activity _activity = new Activity { VisibleId = 1, Date = DateTime.UtcNow.AddDays(-2) };
        private readonly Picklist _status = new Picklist { Id = Guid.NewGuid(), Value = "Active" };
        private readonly Picklist _type = new Picklist { Id = Guid.NewGuid(), Value = "Drainage" };
        private readonly MvxNavigationService _navigationService;

        public SelectActivityViewModelTests()
        {
            // Initialize must run first, because every service and the navigation service below
            // are resolved from the container it fills.
            new TestSetup(_folder).Initialize();
            _navigationService = (MvxNavigationService)Mvx.IoCProvider.Resolve<IMvxNavigationService>();

            // Reference data and the asset, written through the package's own services.
            var group = new PicklistGroup { Id = Guid.NewGuid(), Name = GeotechnicalPicklistGroup.ActivityTypes.ToString() };
            // The type entry belongs to the group by Id, and the group is named after the
            // ActivityTypes enum member.
            var activityType = new Picklist { Id = Guid.NewGuid(), PicklistGroup = group.Id, Value = "Inspection" };
            // The activity stores the Id of its type entry.
            _activity.Type = activityType.Id;
            using (var picklistsService = Mvx.IoCProvider.Resolve<IPicklistsServiceFactory>().Create(_packageId))
            {
                // A constructor cannot await, so each call is waited on synchronously. Each
                // service is disposed before the next one is created.
                picklistsService.AddPicklistGroupsAsync(new[] { group }).GetAwaiter().GetResult();
                picklistsService.AddPicklistsAsync(new[] { activityType, _status, _type }).GetAwaiter().GetResult();
            }
            using (var assetsService = Mvx.IoCProvider.Resolve<IGeotechnicalAssetsServiceFactory>().Create(_packageId))
            {
                assetsService.AddAssetAsync(_asset).GetAwaiter().GetResult();
            }
            using (var activitiesService = Mvx.IoCProvider.Resolve<IActivitiesServiceFactory>().Create(_packageId))
            {
                activitiesService.AddActivityAsync(_activity).GetAwaiter().GetResult();
            }
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the database files open. Clearing the pools first
            // lets the folder be deleted.
            SqliteConnection.ClearAllPools();
            // An IOException from a file still in use is ignored, so cleanup alone cannot fail the
            // test.
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// What NewInventoryItemCustomDetailsViewModel hands over for a new Drainage item: the
        /// base item, its typed record (same Id) and its start location.
        /// </summary>
        private async Task<(SelectActivityViewModel ViewModel, InventoryItem Item)> OpenSelectActivityForNewItem()
        {
            var startLocation = new LocationExtended { GpsEasting = 450000, GpsNorthing = 200000, Chainage = 10 };
            // The item, its start location and the Drainage record exist only in memory. None of
            // them is saved here.
            var item = new InventoryItem { GeotechnicalAsset = _asset.Id, Status = _status.Id, Type = _type.Id, StartLocation = startLocation.Id, StartChainage = 10, IsLocal = true };
            // The Drainage record copies the base item's fields, so both describe the same item.
            var drainage = new Drainage { Id = item.Id, GeotechnicalAsset = item.GeotechnicalAsset, Status = item.Status, Type = item.Type, StartLocation = item.StartLocation, StartChainage = item.StartChainage, IsLocal = true };

            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _packageId,
                InventoryItem = item,
                AccessConstraint = new AccessConstraint(),
                Drainage = drainage,
                StartLocation = startLocation,
                EntityType = EntityType.InventoryItem,
                ActionType = ActionType.AddNew
            });
            // The cast fails if navigation ended on a different view model.
            return ((SelectActivityViewModel)_navigationService.CurrentViewModel, item);
        }

        [Fact]
        public async Task PickingAnActivitySavesTheNewItemLinkedToIt()
        {
            var (viewModel, item) = await OpenSelectActivityForNewItem();
            // The grid lists the one seeded activity. Single fails if there is none or more than
            // one.
            var summary = viewModel.ActivitiesGrid.ItemsSource.Cast<ActivitySummary>().Single();
            viewModel.ActivitiesGrid.SelectedItems = new ObservableCollection<object> { summary };

            await viewModel.SelectCommand.ExecuteAsync();

            Assert.IsType<InventoryItemContentsViewModel>(_navigationService.CurrentViewModel);
            // These are new service instances, so the checks read what was saved to the database.
            using var inventoryItemsService = Mvx.IoCProvider.Resolve<IInventoryItemsServiceFactory>().Create(_packageId);
            using var activitiesService = Mvx.IoCProvider.Resolve<IActivitiesServiceFactory>().Create(_packageId);
            Assert.NotNull(await inventoryItemsService.GetDrainageAsync(item.Id));
            // One activity link exists for the asset, and it ties the seeded activity to the new
            // item's Id.
            var link = Assert.Single(await activitiesService.GetActivityInventoryItemsAsync(_asset.Id));
            Assert.Equal(_activity.Id, link.Activity);
            Assert.Equal(item.Id, link.Entity);
        }

        [Fact]
        public async Task CancelSavesNothing()
        {
            var (viewModel, item) = await OpenSelectActivityForNewItem();
            // A row is selected before cancelling, which shows that a selection alone saves
            // nothing.
            viewModel.ActivitiesGrid.SelectedItems = new ObservableCollection<object> { viewModel.ActivitiesGrid.ItemsSource.Cast<ActivitySummary>().Single() };

            await viewModel.CancelCommand.ExecuteAsync();

            using var inventoryItemsService = Mvx.IoCProvider.Resolve<IInventoryItemsServiceFactory>().Create(_packageId);
            using var activitiesService = Mvx.IoCProvider.Resolve<IActivitiesServiceFactory>().Create(_packageId);
            // Neither the item nor any link for the asset reaches the database.
            Assert.Null(await inventoryItemsService.GetInventoryItemAsync(item.Id));
            Assert.Empty(await activitiesService.GetActivityInventoryItemsAsync(_asset.Id));
        }
    }
}
