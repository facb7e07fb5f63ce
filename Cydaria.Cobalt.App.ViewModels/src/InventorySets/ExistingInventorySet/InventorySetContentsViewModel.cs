/*
 * Drives the contents screen for one inventory set. Prepare stores the navigation parameter, and
 * Initialize then reads it to create package-scoped services, load the set, its status label and
 * its parent asset, and build three contents entries with counts. The commands and contents
 * entries open related screens, passing the package ID together with the loaded set or parent
 * asset. So Prepare must run before Initialize, and every navigation method depends on Initialize
 * having filled _inventorySet and _parentAsset. ViewDisappeared disposes the services that
 * Initialize created, and inventory item errors are counted only while the parent asset awaits
 * inspection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Documents;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems;
using Cydaria.Cobalt.App.ViewModels.Locations;
using Cydaria.Cobalt.App.ViewModels.Shared.Contents;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet
{
    public class InventorySetContentsViewModel :
        MvxViewModel<InventorySetContentsNavParam>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
        private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
        private readonly IInventorySetsServiceFactory _inventorySetsServiceFactory;
        private readonly IDocumentsServiceFactory _documentsServiceFactory;
        private readonly IPicklistsServiceFactory _picklistsServiceFactory;
        /// <summary>
        /// These service fields stay null until Initialize creates them from the factories for the
        /// package in _parameter, and ViewDisappeared disposes them.
        /// </summary>
        private GeotechnicalAssetsService _assetsService;
        private InventoryItemsService _inventoryItemsService;
        private InventorySetsService _inventorySetsService;
        private DocumentsService _documentsService;
        private PicklistsService _picklistsService;
        /// <summary>
        /// Prepare sets this field, and Initialize and every navigation method read its PackageId.
        /// </summary>
        private InventorySetContentsNavParam _parameter;
        /// <summary>
        /// Initialize loads this field, and the title, the contents counts and all navigation
        /// parameters are read from it.
        /// </summary>
        private InventorySetExtended _inventorySet;
        /// <summary>
        /// This is the asset named by the set's GeotechnicalAsset ID. The inventory sets, map and
        /// gadget screens receive it directly.
        /// </summary>
        private GeotechnicalAssetExtended _parentAsset;
        private IEnumerable<ContentsItemViewModel> _contents;
        private string _inventorySetStatus;
        /// <summary>
        /// This count stays 0 unless the parent asset's inspection status is Awaiting. In that case
        /// it is incremented once for each inventory item that has no end location.
        /// </summary>
        private int _inventoryItemsErrorCount;

        public IMvxAsyncCommand ViewParentCommand { get; private set; }
        public IMvxAsyncCommand ViewInventorySetsCommand { get; private set; }
        public IMvxAsyncCommand MapViewCommand { get; private set; }
        public IMvxAsyncCommand ViewGadgetCommand { get; private set; }
        public IMvxAsyncCommand ViewDetailsCommand { get; private set; }
        /// <summary>
        /// Reads _inventorySet, which is null until Initialize has loaded it. A binding read before
        /// that point shows no ID, and a change is raised once the set is loaded.
        /// </summary>
        public string InventorySetTitle => $"Inventory Set ID {_inventorySet?.VisibleId}";

        public IEnumerable<ContentsItemViewModel> Contents
        {
            get => _contents;
            // The setters are private because Initialize is the only place that fills these
            // properties. SetProperty raises a change notification so bindings refresh.
            private set => SetProperty(ref _contents, value);
        }

        public string InventorySetStatus
        {
            get => _inventorySetStatus;
            private set => SetProperty(ref _inventorySetStatus, value);
        }

        public int InventoryItemsErrorCount
        {
            get => _inventoryItemsErrorCount;
            private set => SetProperty(ref _inventoryItemsErrorCount, value);
        }

        public InventorySetContentsViewModel(
            IMvxNavigationService navigationService, 
            IGeotechnicalAssetsServiceFactory assetsServiceFactory, 
            IInventoryItemsServiceFactory inventoryItemsServiceFactory, 
            IInventorySetsServiceFactory inventorySetsServiceFactory, 
            IDocumentsServiceFactory documentsServiceFactory, 
            IPicklistsServiceFactory picklistsServiceFactory)
        {
            _navigationService = navigationService;
            _assetsServiceFactory = assetsServiceFactory;
            _inventoryItemsServiceFactory = inventoryItemsServiceFactory;
            _inventorySetsServiceFactory = inventorySetsServiceFactory;
            _documentsServiceFactory = documentsServiceFactory;
            _picklistsServiceFactory = picklistsServiceFactory;

            // Each command wraps a private navigation method, so bindings run the navigation
            // asynchronously.
            ViewParentCommand = 
                new MvxAsyncCommand(() => OpenParentView());
            ViewInventorySetsCommand = 
                new MvxAsyncCommand(() => OpenInventorySetsView());
            MapViewCommand = 
                new MvxAsyncCommand(() => OpenMapView());
            ViewGadgetCommand = 
                new MvxAsyncCommand(() => OpenGadget());
            ViewDetailsCommand = 
                new MvxAsyncCommand(() => ViewDetails());
        }

        public override void Prepare(InventorySetContentsNavParam parameter)  
        {
            base.Prepare();
            // Only the parameter is kept here. All loading waits for Initialize, which reads it.
            _parameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // All five services are created for the same package ID, so every read during this
            // screen's life comes from that one package.
            _assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
            _inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
            _inventorySetsService = _inventorySetsServiceFactory.Create(_parameter.PackageId);
            _documentsService = _documentsServiceFactory.Create(_parameter.PackageId);
            _picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);

            _inventorySet = await _inventorySetsService.GetInventorySetAsync(_parameter.InventorySetId);
            // InventorySetTitle is computed from _inventorySet and has no setter to raise a
            // notification, so the change is raised by hand once the set is loaded.
            RaisePropertyChanged(nameof(InventorySetTitle));

            // The status is stored as a picklist ID. It is resolved to its display value here, so
            // a set with Status 3 shows whatever label picklist 3 holds, prefixed with "Status: ".
            var picklist = await _picklistsService.GetPicklistAsync(_inventorySet.Status!.Value);

            InventorySetStatus = $"Status: {picklist.Value}";

            // Both the error check below and the parent, inventory sets, map and gadget commands
            // need this parent asset.
            _parentAsset = await _assetsService.GetAssetAsync(_inventorySet.GeotechnicalAsset!.Value);
            
            // Inventory items are scanned for errors only while the parent asset awaits
            // inspection. In any other state InventoryItemsErrorCount stays 0.
            if (_parentAsset.InspectionStatus == InspectionStatus.Awaiting)
            {
                await InitializeWarningsAndErrors();
            }

            // A set holds at most one start and one end location, so this count is 0, 1 or 2. For
            // example, a set with only a start location shows 1.
            var locationsCount = 0;

            if (_inventorySet.StartLocation != null)
            {
                locationsCount++;
            }

            if (_inventorySet.EndLocation != null)
            {
                locationsCount++;
            }

            // The order of this list sets the display order. The two count calls are awaited one
            // after another while the initializer runs, so Contents is assigned only after both
            // counts return.
            Contents = new List<ContentsItemViewModel>
            {
                new ContentsItemViewModel("Locations", new MvxAsyncCommand(() => ViewLocations()), locationsCount),
                new ContentsItemViewModel("Inventory Items", new MvxAsyncCommand(() => ViewInventoryItems()), await _inventoryItemsService.GetInventoryItemsCountAsync(EntityType.InventorySet, _inventorySet.Id)),
                new ContentsItemViewModel("Attached Files", new MvxAsyncCommand(() => ViewAttachedFiles()), await _documentsService.GetDocumentsCountAsync(_inventorySet.Id, EntityType.InventorySet))
            };
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The system back button is shown each time this view appears.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility =
                AppViewBackButtonVisibility.Visible;
        } 

        public override void ViewDisappeared()
        {
            // These calls dispose all five services that Initialize created.
            _assetsService.Dispose();
            _inventoryItemsService.Dispose();
            _inventorySetsService.Dispose();
            _documentsService.Dispose();
            _picklistsService.Dispose();
            base.ViewDisappeared();
        }

        public async Task ViewLocations()
        {
            // The locations screen is scoped to this set as its parent, and its Locations list is
            // filled below only from the set's own start and end IDs.
            var locationsNavParam = new LocationsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentId = _inventorySet.Id,
                ParentType = EntityType.InventorySet,
                ParentVisibleId = _inventorySet.VisibleId,
            };

            // The start location is added first, so it always comes before the end location in the
            // list.
            if (_inventorySet.StartLocation != null)
            {
                locationsNavParam.Locations = new List<LocationTrimmed>
                {
                    new LocationTrimmed() {Id = _inventorySet.StartLocation.Value, Type = "Start"}
                };
            }

            if (_inventorySet.EndLocation != null)
            {
                // If a start location exists, Append adds End after it, giving [Start, End]. If
                // there is none, Locations is null and a new list holding only End is used. When
                // neither location exists, Locations is never assigned.
                locationsNavParam.Locations = locationsNavParam.Locations?.Append(new LocationTrimmed() {Id = _inventorySet.EndLocation.Value, Type = "End"}) ??
                                              new List<LocationTrimmed>
                                              {
                                                  new LocationTrimmed() {Id = _inventorySet.EndLocation.Value, Type = "End"}
                                              };
            }

            await _navigationService.Navigate<LocationsViewModel, LocationsNavParam>(locationsNavParam);
        }

        public async Task ViewInventoryItems()
        {
            // The items screen receives the set's internal ID for lookups and its visible ID for
            // display.
            await _navigationService.Navigate<InventoryItemsViewModel, InventoryItemsNavParam>(new InventoryItemsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.InventorySet,
                ParentVisibleId = _inventorySet.VisibleId,
                ParentId = _inventorySet.Id
            });
        }

        public async Task ViewAttachedFiles()
        {
            // Besides the parent type, this parameter also passes a display string, "Inventory
            // Set".
            await _navigationService.Navigate<DocumentsViewModel, DocumentsNavParam>(new DocumentsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentId = _inventorySet.Id,
                ParentType = EntityType.InventorySet,
                ParentTypeString = "Inventory Set",
                ParentVisibleId = _inventorySet.VisibleId
            });
        }

        private async Task OpenParentView()
        {
            // Only the parent asset's ID is passed here, unlike the sibling commands, which pass
            // the loaded _parentAsset object.
            await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAssetId = _inventorySet.GeotechnicalAsset!.Value
            });
        }

        private async Task OpenInventorySetsView()
        {
            // This opens the inventory set list of the parent asset, so the parent type is
            // GeotechnicalAsset and not InventorySet.
            await _navigationService.Navigate<InventorySetsViewModel, InventorySetsNavParam>(new InventorySetsNavParam
            {
                PackageId = _parameter.PackageId,
                ParentType = EntityType.GeotechnicalAsset,
                ParentVisibleId = _parentAsset.VisibleId,
                GeotechnicalAsset = _parentAsset
            });
        }

        private async Task OpenMapView()
        {
            // The map receives both the parent asset and this set.
            await _navigationService.Navigate<GeotechnicalAssetMapViewModel, GeotechnicalAssetMapNavParam>(new GeotechnicalAssetMapNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parentAsset,
                InventorySet = _inventorySet
            });
        }
        
        private async Task OpenGadget()
        {
            // The gadget screen takes the asset details parameter, with the loaded parent asset as
            // its asset.
            await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(new GeotechnicalAssetDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                GeotechnicalAsset = _parentAsset
            });
        }

        private async Task ViewDetails()
        {
            // The details screen receives the already loaded set object and does not receive its
            // ID.
            await _navigationService.Navigate<InventorySetDetailsViewModel, InventorySetDetailsNavParam>(new InventorySetDetailsNavParam
            {
                PackageId = _parameter.PackageId,
                InventorySet = _inventorySet
            });
        }
        
        private async Task InitializeWarningsAndErrors()
        {
            // Every item belonging to this set is fetched, not just a count, because each item's
            // end location must be checked.
            var inventoryItems = await _inventoryItemsService.GetInventoryItemsAsync(EntityType.InventorySet, _inventorySet.Id);

            foreach (var inventoryItem in inventoryItems)
            {
                // An item with no end location counts as one error. For example, 5 items with 2
                // missing an end location give InventoryItemsErrorCount = 2.
                if (inventoryItem.EndLocation == null)
                {
                    InventoryItemsErrorCount++;
                }
            }
        }
    }
}
