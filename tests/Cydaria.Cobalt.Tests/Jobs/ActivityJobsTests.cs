/*
 * End-to-end activity tests. Each one runs in its own AppSession, which has its own data folder.
 * Every test first creates an inspection through the screens with CreateInspectionAsync. The base
 * details form sets the type and description, and the custom details form sets the inspection's
 * own fields. The tests then check what the screens show and read the package database directly
 * through the package persistence factory.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Activities.NewActivity;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Microsoft.EntityFrameworkCore;
using MvvmCross;
using Xunit;
using static Cydaria.Cobalt.Tests.Jobs.JobSteps;

namespace Cydaria.Cobalt.Tests.Jobs
{
    [Collection("App")]
    public class ActivityJobsTests
    {
        [Fact]
        public void CreatingAnInspectionSavesItWithItsOwnFieldsAndOpensIt() => AppSession.Run(async session =>
        {
            var activity = await CreateInspectionAsync(session);

            Assert.Equal("Type: Inspection", activity.ActivityType);
            // The new context reads the saved row straight from the package database.
            using (var package = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>().Create(PackageId()))
            {
                var inspection = await package.Inspections.SingleAsync();
                // Accuracy is entered as the double 2 and read back as the decimal 2.
                Assert.Equal(("Slopes after the storm", "Binoculars", "JS", 2m), (inspection.Description, inspection.Equipment, inspection.InspectorsInitials, inspection.Accuracy));
            }
        });

        [Fact]
        public void BrowsingActivitiesListsThemAndOpensTheSelectedOne() => AppSession.Run(async session =>
        {
            var created = await CreateInspectionAsync(session);
            await session.RunAsync(created.ViewActivitiesCommand);
            var activities = await session.WaitForAsync<ActivitiesViewModel>();

            // There is exactly one row, because each session starts from an empty data folder.
            var row = Assert.Single(activities.ActivitiesGrid.ItemsSource.Cast<ActivitySummary>());
            Assert.Equal(("Inspection", "Slopes after the storm"), (row.Type, row.Description));
            // Setting the selection alone opens the activity; no command is run.
            activities.ActivitiesGrid.SelectedItems = new ObservableCollection<object> { row };
            var activity = await session.WaitForAsync<ActivityContentsViewModel>();
            Assert.Equal("Type: Inspection", activity.ActivityType);
            Assert.Equal(7, activity.Contents.Count());
        });

        [Fact]
        public void AnActivityWithoutLinksCanBeEditedAndDeleted() => AppSession.Run(async session =>
        {
            var contents = await CreateInspectionAsync(session);
            await session.RunAsync(contents.ViewDetailsCommand);
            var details = await session.WaitForAsync<ActivityDetailsViewModel>();
            // ShowDelete is true for an activity that has no links.
            Assert.True(details.ShowDelete);
            // Its type picker reads the group the type is written under, so it shows the type.
            var type = (FormPicklistViewModel)details.FormInputs.Single(i => i.AttributeName == "Type");
            Assert.Equal("Inspection", type.Picklists.Single(p => p.Id == type.Value).Value);

            // Edit runs before the field is changed, and Submit then saves the change.
            await session.RunAsync(details.EditCommand);
            Set(details.FormInputs, "Equipment", "Drone");
            await session.RunAsync(details.SubmitCommand);
            var factory = Mvx.IoCProvider.Resolve<IPackagePersistenceServiceFactory>();
            // A new context is created for each check, so the values are read from the file and
            // not from an earlier context.
            using (var package = factory.Create(PackageId()))
                Assert.Equal("Drone", (await package.Inspections.SingleAsync()).Equipment);

            // Deleting the activity returns to the package contents and leaves no activities in
            // the database.
            await session.RunAsync(details.DeleteCommand);
            await session.WaitForAsync<PackageContentsViewModel>();
            using (var package = factory.Create(PackageId()))
                Assert.False(await package.Activities.AnyAsync());
        });

        /// <summary>Creates an inspection from the package's activities list, as the user does.</summary>
        private static async Task<ActivityContentsViewModel> CreateInspectionAsync(AppSession session)
        {
            var contents = await session.OpenPackageAsync("Activities");
            await session.RunAsync(Row(contents.Contents, "Activities"));
            await session.RunAsync((await session.WaitForAsync<ActivitiesViewModel>()).NewActivityCommand);

            var details = await session.WaitForAsync<NewActivityDetailsViewModel>();
            // Type and description go on the base details form. The inspection's own fields come
            // next, on the custom details form.
            Set(details.FormInputs, "Type", "Inspection");
            Set(details.FormInputs, "Description", "Slopes after the storm");
            await session.RunAsync(details.SubmitCommand);
            var custom = await session.WaitForAsync<NewActivityCustomDetailsViewModel>();
            Set(custom.FormInputs, "Inspection type", "Principal");
            Set(custom.FormInputs, "Method", "Walkover");
            Set(custom.FormInputs, "Equipment", "Binoculars");
            Set(custom.FormInputs, "Inspector's Initials", "JS");
            // Accuracy is passed as a double, 2d, and the first test expects it saved as 2.
            Set(custom.FormInputs, "Accuracy (m)", 2d);
            Set(custom.FormInputs, "Weather", "Dry");
            await session.RunAsync(custom.SubmitCommand);
            return await session.WaitForAsync<ActivityContentsViewModel>();
        }
    }
}
