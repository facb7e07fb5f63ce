/*
 * Drives the contents page for one existing activity. Prepare stores the navigation parameter, and
 * Initialize uses its package ID to create activities, documents and picklists services.
 * Initialize then loads the activity, turns its type into a label and builds seven contents rows,
 * each pairing a link count with a command that opens a child list scoped to this activity.
 * Initialize must finish before the row commands or ViewDetails run, because they read the loaded
 * activity. The services live until the view disappears, when all three are disposed.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.Packages.ExistingPackage;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.ConditionItems;
using Cydaria.Cobalt.App.ViewModels.ConditionSets;
using Cydaria.Cobalt.App.ViewModels.Documents;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.InventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventorySets;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using Cydaria.Cobalt.App.ViewModels.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity
{
    /// <summary>
    /// Typed on ActivityContentsNavParam so MvvmCross passes the navigation parameter to Prepare
    /// before Initialize runs.
    /// </summary>
    public class ActivityContentsViewModel : MvxViewModel<ActivityContentsNavParam>
    {
        #region Fields

        /// <summary>
        /// Injected factories are only used in Initialize, where each builds a service bound to the
        /// current package ID.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;

        /// <summary>
        /// These services stay null until Initialize creates them, and ViewDisappeared assumes they
        /// exist.
        /// </summary>
        private ActivitiesService _activitiesService;
        private DocumentsService _documentsService;
        private PicklistsService _picklistsService;
        /// <summary>
        /// Set in Prepare; supplies the PackageId used by every navigation and the ActivityId
        /// loaded in Initialize.
        /// </summary>
        private ActivityContentsNavParam _parameter;
        /// <summary>
        /// Null until Initialize awaits the load; ViewDetails and the row navigation methods
        /// dereference it.
        /// </summary>
        private Activity _activity;
        private IEnumerable<ContentsItemViewModel> _contents;
        private string _activityType;

        #endregion

        #region Commands

        /// <summary>
        /// Header commands that move up the hierarchy to the package contents, the activities list,
        /// or this activity's details page.
        /// </summary>
        public IMvxAsyncCommand ViewPackageCommand { get; private set; }

        public IMvxAsyncCommand ViewActivitiesCommand { get; private set; }

        public IMvxAsyncCommand ViewDetailsCommand { get; private set; }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// This reads _activity directly and shows no ID if it is bound before Initialize has loaded the
        /// activity.
        /// </summary>
        public string ActivityTitle => $"Activity ID {_activity?.VisibleId}";

        /// <summary>
        /// Assigned once, as a whole list at the end of Initialize, so bindings see a single change
        /// notification.
        /// </summary>
        public IEnumerable<ContentsItemViewModel> Contents
        {
            get { return _contents; }
            private set { SetProperty(ref _contents, value); }
        }

        /// <summary>
        /// Holds the display string built from the picklist value, already prefixed with "Type: ".
        /// </summary>
        public string ActivityType
        {
            get { return _activityType; }
            private set { SetProperty(ref _activityType, value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores dependencies and wires commands; no data is loaded here, since the parameter
        /// is not yet known.
        /// </summary>
        public ActivityContentsViewModel(IMvxNavigationService navigationService, IActivitiesServiceFactory activitiesServiceFactory, IDocumentsServiceFactory documentsServiceFactory,
                                         IPicklistsServiceFactory picklistsServiceFactory)
        {
            _navigationService = navigationService;
            _activitiesServiceFactory = activitiesServiceFactory;
            _documentsServiceFactory = documentsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;

            ViewPackageCommand = new MvxAsyncCommand(() => OpenPackage());
            ViewActivitiesCommand = new MvxAsyncCommand(() => OpenActivities());
            ViewDetailsCommand = new MvxAsyncCommand(() => ViewDetails());
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// Runs before Initialize; the stored parameter is what Initialize reads to pick the
        /// package and activity.
        /// </summary>
        public override void Prepare(ActivityContentsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        /// <summary>
        /// Builds the page in strict order: services, activity, type label, then counts, because
        /// each later step needs the loaded activity.
        /// </summary>
        public async override Task Initialize()
        {
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _documentsService = _documentsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);

            await base.Initialize();

            // Every later step and every navigation method reads _activity, so this load must
            // finish before the type and counts are fetched; until then ActivityTitle shows no ID.
            _activity = await _activitiesService.GetActivityAsync(_parameter.ActivityId);
            RaisePropertyChanged(nameof(ActivityTitle));

            // The activity's Type value is used as the picklist key; for example, a picklist entry
            // whose Value is "Inspection" yields the label "Type: Inspection".
            var activityType = await _picklistsService.GetPicklistAsync(_activity.Type.Value);
            this.ActivityType = $"Type: {activityType.Value}";

            // Each count is awaited in turn, in list order, so the seven service calls run one
            // after another rather than in parallel. Six rows count links from the activity
            // through the activities service by entity type. The last counts documents through the
            // documents service, keyed by EntityType.Activity.
            var contents = new List<ContentsItemViewModel>
            {
                new ContentsItemViewModel("Geotechnical Assets", new MvxAsyncCommand(() => ViewGeotechnicalAssets()), await _activitiesService.GetLinksCountAsync(_activity.Id, EntityType.GeotechnicalAsset)),
                new ContentsItemViewModel("Slope Geometries", new MvxAsyncCommand(() => ViewSlopeGeometries()), await _activitiesService.GetLinksCountAsync(_activity.Id, EntityType.SlopeGeometry)),
                new ContentsItemViewModel("Inventory Items", new MvxAsyncCommand(() => ViewInventoryItems()), await _activitiesService.GetLinksCountAsync(_activity.Id, EntityType.InventoryItem)),
                new ContentsItemViewModel("Condition Items", new MvxAsyncCommand(() => ViewConditionItems()), await _activitiesService.GetLinksCountAsync(_activity.Id, EntityType.ConditionItem)),
                new ContentsItemViewModel("Inventory Sets", new MvxAsyncCommand(() => ViewInventorySets()),await _activitiesService.GetLinksCountAsync(_activity.Id, EntityType.InventorySet)),
                new ContentsItemViewModel("Condition Sets", new MvxAsyncCommand(() => ViewConditionSets()),await _activitiesService.GetLinksCountAsync(_activity.Id, EntityType.ConditionSet)),
                new ContentsItemViewModel("Attached Files", new MvxAsyncCommand(() => ViewAttachedFiles()), await _documentsService.GetDocumentsCountAsync(_activity.Id, EntityType.Activity))
            };

            // Publishing the finished list here means the page shows no rows until every count has
            // returned.
            this.Contents = contents;
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Collapses the system back button while this page is shown, leaving navigation to the
            // page's own commands.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        public override void ViewDisappeared()
        {
            // Disposes all three package-scoped services created in Initialize before the base
            // call.
            _activitiesService.Dispose();
            _picklistsService.Dispose();
            _documentsService.Dispose();
            base.ViewDisappeared();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike the other row targets, this passes the activity only as ActivityId, with no
        /// parent type or visible ID.
        /// </summary>
        public async Task ViewGeotechnicalAssets()
        {
            await _navigationService.Navigate<GeotechnicalAssetsViewModel, GeotechnicalAssetsNavParam>(new GeotechnicalAssetsNavParam()
            {
                PackageId = _parameter.PackageId,
                ActivityId = _activity.Id,
            });
        }

        public async Task ViewSlopeGeometries()
        {
            // Passes the activity's ID both as ParentId and as ActivityId, with
            // EntityType.Activity as the parent type. ParentVisibleId reads VisibleId.Value.
            await _navigationService.Navigate<SlopeGeometriesViewModel, SlopeGeometriesNavParam>(new SlopeGeometriesNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.Activity,
                ParentVisibleId = _activity.VisibleId.Value,
                ParentId = _activity.Id,
                ActivityId = _activity.Id,
            });
        }

        /// <summary>
        /// Identifies the activity only through the parent fields, with no separate ActivityId.
        /// </summary>
        public async Task ViewInventoryItems()
        {
            await _navigationService.Navigate<InventoryItemsViewModel, InventoryItemsNavParam>(new InventoryItemsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.Activity,
                ParentVisibleId = _activity.VisibleId.Value,
                ParentId = _activity.Id
            });
        }

        /// <summary>
        /// Same parent shape as inventory items: ParentId, ParentType and ParentVisibleId all come
        /// from the loaded activity.
        /// </summary>
        public async Task ViewConditionItems()
        {
            await _navigationService.Navigate<ConditionItemsViewModel, ConditionItemsNavParam>(new ConditionItemsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentId = _activity.Id,
                ParentType = EntityType.Activity,
                ParentVisibleId = _activity.VisibleId.Value
            });
        }

        /// <summary>
        /// Sets use ActivityId rather than ParentId, alongside the Activity parent type and the
        /// visible ID.
        /// </summary>
        public async Task ViewInventorySets()
        {
            await _navigationService.Navigate<InventorySetsViewModel, InventorySetsNavParam>(new InventorySetsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.Activity,
                ActivityId = _activity.Id,
                ParentVisibleId = _activity.VisibleId.Value
            });
        }

        /// <summary>
        /// Mirrors ViewInventorySets with the condition sets view model and parameter type.
        /// </summary>
        public async Task ViewConditionSets()
        {
            await _navigationService.Navigate<ConditionSetsViewModel, ConditionSetsNavParam>(new ConditionSetsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.Activity,
                ActivityId = _activity.Id,
                ParentVisibleId = _activity.VisibleId.Value
            });
        }

        /// <summary>
        /// Besides the parent fields, the documents view also receives the parent type as the
        /// literal string "Activity".
        /// </summary>
        public async Task ViewAttachedFiles()
        {
            await _navigationService.Navigate<DocumentsViewModel, DocumentsNavParam>(new DocumentsNavParam()
            {
                PackageId = _parameter.PackageId,
                ParentId = _activity.Id,
                ParentType = EntityType.Activity,
                ParentTypeString = "Activity",
                ParentVisibleId = _activity.VisibleId.Value
            });
        }

        /// <summary>
        /// Reads only the navigation parameter, so it works even before Initialize has loaded the
        /// activity.
        /// </summary>
        private async Task OpenPackage()
        {
            await _navigationService.Navigate<PackageContentsViewModel, PackageContentsNavParam>(new PackageContentsNavParam()
            {
                PackageId = _parameter.PackageId
            });
        }

        /// <summary>
        /// Like OpenPackage, depends only on PackageId and opens the package's activities list.
        /// </summary>
        private async Task OpenActivities()
        {
            await _navigationService.Navigate<ActivitiesViewModel, ActivitiesNavParam>(new ActivitiesNavParam()
            {
                PackageId = _parameter.PackageId
            });
        }

        /// <summary>
        /// Hands over the loaded Activity object itself rather than its ID, so the details page
        /// gets the instance fetched in Initialize.
        /// </summary>
        private async Task ViewDetails()
        {
            await _navigationService.Navigate<ActivityDetailsViewModel, ActivityDetailsNavParam>(new ActivityDetailsNavParam()
            {
                PackageId = _parameter.PackageId,
                Activity = _activity
            });
        }

        #endregion
    }
}
