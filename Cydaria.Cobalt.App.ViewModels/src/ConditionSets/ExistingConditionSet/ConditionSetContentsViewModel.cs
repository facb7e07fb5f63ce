/*
 * A screen model that shows the contents of one existing condition set: its title, its status and
 * a list of sections (locations, condition items, non-routine maintenance requirements, attached
 * files), each with an item count. Prepare stores the navigation parameter, and Initialize uses
 * that package id to create one service of each kind, loads the condition set and its parent
 * asset, and builds the section list. Warning and error counts are worked out only when the parent
 * asset's inspection status is Active. The services are disposed in ViewDisappeared. The remaining
 * methods only build navigation parameters from the loaded condition set and parent asset and
 * navigate to related screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Nrmrs;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.ConditionItems;
using Cydaria.Cobalt.App.ViewModels.Locations;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.ViewModels.Nrmrs;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.ViewModels.Documents;
using Windows.UI.Core;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.Services.Activities;

namespace Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet
{
    /// <summary>
    /// Takes a ConditionSetContentsNavParam, which supplies the package id and condition set id
    /// that every service call and navigation here relies on.
    /// </summary>
    public class ConditionSetContentsViewModel : MvxViewModel<ConditionSetContentsNavParam>
    {
        /// <summary>
        /// Injected factories; the concrete services are built from them in Initialize, per
        /// package, rather than injected directly.
        /// </summary>
        private readonly IMvxNavigationService _navigationService;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
        private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
        private readonly INrmrsServiceFactory _nrmrsServiceFactory;
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        private readonly IActivitiesServiceFactory _activitiesServiceFactory;

        /// <summary>
        /// Per-package services, all null until Initialize runs and all disposed together in
        /// ViewDisappeared.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private ConditionItemsService _conditionItemsService;
        private ConditionSetsService _conditionSetsService;
        private NrmrsService _nrmrsService;
        private DocumentsService _documentsService;
        private PicklistsService _picklistsService;
        private ActivitiesService _activitiesService;


        /// <summary>
        /// Set in Prepare; MvvmCross calls Prepare before Initialize, so Initialize can read the
        /// package and condition set ids from it.
        /// </summary>
        private ConditionSetContentsNavParam _parameter;

        /// <summary>
        /// Both loaded in Initialize; the navigation commands read them, so they should only run
        /// after Initialize has finished.
        /// </summary>
        private ConditionSetExtended _conditionSet;
        private GeotechnicalAssetExtended _parentAsset;

        public IMvxAsyncCommand ViewParentCommand { get; private set; }
        public IMvxAsyncCommand ViewConditionSetsCommand { get; private set; }
        public IMvxAsyncCommand MapViewCommand { get; private set; }
        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }
        public IMvxAsyncCommand ViewDetailsCommand { get; private set; }

        /// <summary>
        /// Computed from the loaded condition set; before loading it reads "Condition Set ID " with
        /// nothing after it, because the null-conditional gives null, which interpolates as empty.
        /// It raises no change notification itself, so Initialize raises one by hand.
        /// </summary>
        public string ConditionSetTitle { get => $"Condition Set ID {_conditionSet?.VisibleId}"; }

        /// <summary>
        /// Assigned once in Initialize; each entry carries its own command and counts.
        /// </summary>
        private IEnumerable<ContentsItemViewModel> _contents;
        public IEnumerable<ContentsItemViewModel> Contents
        {
            get
            {
                return _contents;
            }
            private set
            {
                SetProperty(ref _contents, value);
            }
        }

        private string _conditionSetStatus;
        public string ConditionSetStatus
        {
            get => _conditionSetStatus;
            private set
            {
                SetProperty(ref _conditionSetStatus, value);
            }
        }

        /// <summary>
        /// Set to true only when the condition set itself has no activity links; that check runs
        /// only for assets whose inspection status is Active.
        /// </summary>
        private bool _showConditionSetWarningCount = false;
        public bool ShowConditionSetWarningCount
        {
            get => _showConditionSetWarningCount;
            private set => SetProperty(ref _showConditionSetWarningCount, value);
        }

        /// <summary>
        /// Counts of condition items with no activity links (warnings) and with no end location
        /// (errors), filled in by InitializeWarningsAndErrors.
        /// </summary>
        private int _conditionItemsWarningCount = 0;
        public int ConditionItemsWarningCount
        {
            get => _conditionItemsWarningCount;
            private set => SetProperty(ref _conditionItemsWarningCount, value);
        }

        private int _conditionItemsErrorCount = 0;
        public int ConditionItemsErrorCount
        {
            get => _conditionItemsErrorCount;
            private set => SetProperty(ref _conditionItemsErrorCount, value);
        }

        /// <summary>
        /// Counts only the condition set itself, so it is 0 or 1 after one Initialize.
        /// </summary>
        private int _conditionSetsWarningCount = 0;
        public int ConditionSetWarningCount
        {
            get => _conditionSetsWarningCount;
            private set => SetProperty(ref _conditionSetsWarningCount, value);
        }

        /// <summary>
        /// Stores the dependencies and wires the header commands to the private navigation methods;
        /// no data is loaded here.
        /// </summary>
        public ConditionSetContentsViewModel(
            IMvxNavigationService navigationService,
            IGeotechnicalAssetsServiceFactory assetsServiceFactory,
            IConditionItemsServiceFactory conditionItemsServiceFactory,
            IConditionSetsServiceFactory conditionSetsServiceFactory,
            INrmrsServiceFactory nrmrsServiceFactory,
            IDocumentsServiceFactory documentsServiceFactory,
            IPicklistsServiceFactory picklistsServiceFactory,
            IActivitiesServiceFactory activitiesServiceFactory)
        {
            _navigationService = navigationService;
            _assetsServiceFactory = assetsServiceFactory;
            _conditionItemsServiceFactory = conditionItemsServiceFactory;
            _conditionSetsServiceFactory = conditionSetsServiceFactory;
            _nrmrsServiceFactory = nrmrsServiceFactory;
            _documentsServiceFactory = documentsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;
            _activitiesServiceFactory = activitiesServiceFactory;

            ViewParentCommand = new MvxAsyncCommand(OpenParentView);
            ViewConditionSetsCommand = new MvxAsyncCommand(OpenConditionSetsView);
            MapViewCommand = new MvxAsyncCommand(OpenMapView);
            ViewGadgetCommand = new MvxAsyncCommand(OpenGadget);
            ViewDetailsCommand = new MvxAsyncCommand(ViewDetails);
        }

        public override void Prepare(ConditionSetContentsNavParam parameter)
        {
            base.Prepare();
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            //Create Services
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
            _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
            _nrmrsService = _nrmrsServiceFactory.Create(_parameter.PackageId);
            _documentsService = _documentsServiceFactory.Create(_parameter.PackageId);
            _activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);

            //Obtain Condition Set and Parent Asset
            _conditionSet = await _conditionSetsService.GetConditionSetAsync(_parameter.ConditionSetId);
            // Notifies the view that the computed title changed now that the condition set has
            // been loaded.
            RaisePropertyChanged(nameof(ConditionSetTitle));
            // Status is stored as a picklist key; the picklist lookup turns it into the display
            // value that follows "Status: ".
            ConditionSetStatus = "Status: " + (await _picklistsService.GetPicklistAsync(_conditionSet.Status.Value)).Value;
            _parentAsset = await _assetsService.GetAssetAsync(_conditionSet.GeotechnicalAsset.Value);

            // Warnings and errors are only worked out for active assets; otherwise all four counts
            // stay at their initial zero and false.
            if(_parentAsset.InspectionStatus == InspectionStatus.Active)
            {
                await InitializeWarningsAndErrors();
            }

            // Counts how many of the two optional locations are set, giving 0, 1 or 2; for
            // example, a start location with no end location gives 1.
            var locationCount = 0;
            if (_conditionSet.StartLocation != null)
                locationCount++;
            if (_conditionSet.EndLocation != null)
                locationCount++;

            // Must come after InitializeWarningsAndErrors, because the warning and error counts
            // are passed as int values, so the section keeps whatever they were at this point.
            // Each count is awaited from its service while the list is built.
            Contents = new List<ContentsItemViewModel>
            {
                new ContentsItemViewModel("Locations", new MvxAsyncCommand(ViewLocations), locationCount),
                new ContentsItemViewModel("Condition Items", new MvxAsyncCommand(ViewConditionItems), await _conditionItemsService.GetConditionItemsCountAsync(EntityType.ConditionSet, _conditionSet.Id), ConditionItemsWarningCount, ConditionItemsErrorCount),
                new ContentsItemViewModel("Non Routine Maintenance Requirements", new MvxAsyncCommand(ViewNrmrs), await _nrmrsService.GetNrmrsCountAsync(EntityType.ConditionSet, _conditionSet.Id)),
                new ContentsItemViewModel("Attached Files", new MvxAsyncCommand(ViewAttachedFiles), await _documentsService.GetDocumentsCountAsync(_conditionSet.Id, EntityType.ConditionSet)),
            };
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Hides the system title-bar back button on this page.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// Disposes every service created in Initialize before the base class handles the
        /// disappearance.
        /// </summary>
        public override void ViewDisappeared()
        {
            _activitiesService.Dispose();
            _assetsService.Dispose();
            _conditionItemsService.Dispose();
            _conditionSetsService.Dispose();
            _nrmrsService.Dispose();
            _documentsService.Dispose();
            _picklistsService.Dispose();

            base.ViewDisappeared();
        }

        /// <summary>
        /// Builds a location list from the condition set's optional start and end location ids,
        /// each tagged with its role. Start only gives one "Start" entry; end only gives one "End"
        /// entry; both give Start then End; neither leaves Locations at its default.
        /// </summary>
        public async Task ViewLocations()
        {
            var navParam = new LocationsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentId = _conditionSet.Id,
                ParentType = EntityType.ConditionSet,
                ParentVisibleId = _conditionSet.VisibleId,
            };
            if (_conditionSet.StartLocation.HasValue)
                navParam.Locations = new List<LocationTrimmed> {
                    new LocationTrimmed {
                        Id = _conditionSet.StartLocation.Value,
                        Type = "Start"
                    }
                };

            // The null-coalescing fallback covers a set with no start location. Append returns a
            // new sequence, so the result is assigned back to Locations rather than changing the
            // list in place.
            if (_conditionSet.EndLocation.HasValue)
                navParam.Locations = (navParam.Locations ?? new List<LocationTrimmed>())
                    .Append(new LocationTrimmed
                    {
                        Id = _conditionSet.EndLocation.Value,
                        Type = "End"
                    });

            await _navigationService.Navigate<LocationsViewModel, LocationsNavParam>(navParam);
        }

        public async Task ViewConditionItems()
        {
            await _navigationService.Navigate<ConditionItemsViewModel, ConditionItemsNavParam>(new ConditionItemsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.ConditionSet,
                ParentVisibleId = _conditionSet.VisibleId,
                ParentId = _conditionSet.Id,
            });
        }

        public async Task ViewNrmrs()
        {
            await _navigationService.Navigate<NrmrsViewModel, NrmrsNavParam>(new NrmrsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.ConditionSet,
                ParentVisibleId = _conditionSet.VisibleId,
                ParentId = _conditionSet.Id,
            });
        }

        /// <summary>
        /// Unlike the other child screens, the documents screen is also given a readable parent
        /// type label.
        /// </summary>
        public async Task ViewAttachedFiles()
        {
            await _navigationService.Navigate<DocumentsViewModel, DocumentsNavParam>(new DocumentsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentId = _conditionSet.Id,
                ParentType = EntityType.ConditionSet,
                ParentTypeString = "Condition Set",
                ParentVisibleId = _conditionSet.VisibleId
            });
        }

        /// <summary>
        /// Goes up to the parent geotechnical asset, using only its id from the condition set.
        /// </summary>
        private async Task OpenParentView()
        {
            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(
                new GeotechnicalAssetContentsNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAssetId = _conditionSet.GeotechnicalAsset.Value,
                });
        }

        /// <summary>
        /// Opens the list of condition sets that belong to the loaded parent asset, passing the
        /// asset object itself.
        /// </summary>
        private async Task OpenConditionSetsView()
        {
            await _navigationService.Navigate<ConditionSetsViewModel, ConditionSetsNavParam>(
                new ConditionSetsNavParam
                {
                    PackageId = _parameter.PackageId,
                    ParentType = EntityType.GeotechnicalAsset,
                    ParentVisibleId = _parentAsset.VisibleId,
                    GeotechnicalAsset = _parentAsset,
                });
        }

        /// <summary>
        /// Opens the asset map with both the parent asset and this condition set, so the map can
        /// show the set in the context of its asset.
        /// </summary>
        private async Task OpenMapView()
        {
            await _navigationService.Navigate<GeotechnicalAssetMapViewModel, GeotechnicalAssetMapNavParam>(
                new GeotechnicalAssetMapNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAsset = _parentAsset,
                    ConditionSet = _conditionSet
                });
        }

        /// <summary>
        /// Opens the gadget screen with the asset-details parameter type, which carries only the
        /// parent asset.
        /// </summary>
        private async Task OpenGadget()
        {
            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(
                new GeotechnicalAssetDetailsNavParam
                {
                    PackageId = _parameter.PackageId,
                    GeotechnicalAsset = _parentAsset
                });
        }

        /// <summary>
        /// Passes the loaded condition set object itself to the details screen instead of its id.
        /// </summary>
        private async Task ViewDetails()
        {
            await _navigationService.Navigate<ConditionSetDetailsViewModel, ConditionSetDetailsNavParam>(new ConditionSetDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionSet = _conditionSet
            });
        }

        /// <summary>
        /// Loads every condition item in the set and runs one awaited activity-link count per item
        /// in sequence, so the number of calls grows with the item count. Counts only ever go up
        /// here and are never reset first. Example: three items, one with no links and two with no
        /// end location, gives 1 warning and 2 errors.
        /// </summary>
        private async Task InitializeWarningsAndErrors()
        {
            var conditionItems = await _conditionItemsService.GetConditionItemsAsync(EntityType.ConditionSet, _conditionSet.Id);

            foreach(var conditionItem in conditionItems)
            {
                // A condition item with zero linked activities counts as a warning.
                var linkCount = await _activitiesService.GetLinksForEntityCountAsync(conditionItem.Id, EntityType.ConditionItem);
                if (linkCount == 0) ConditionItemsWarningCount++;

                // A missing end location counts as an error, not a warning.
                if (conditionItem.EndLocation == null) ConditionItemsErrorCount++;
            }

            // The condition set's own activity links are checked separately. Zero links raises its
            // warning count and turns on the flag the view uses to show that count.
            var conditionSetLinkCount = await _activitiesService.GetLinksForEntityCountAsync(_conditionSet.Id, EntityType.ConditionSet);
            if(conditionSetLinkCount == 0)
            {
                ConditionSetWarningCount++;
                ShowConditionSetWarningCount = true;
            }
        }
    }
}
