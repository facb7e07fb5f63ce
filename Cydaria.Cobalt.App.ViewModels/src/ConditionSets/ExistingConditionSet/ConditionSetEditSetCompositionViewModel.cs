/*
 * Lets the user choose which of a geotechnical asset's condition items belong to one condition
 * set, then saves that choice. Prepare stores the navigation parameter, and Initialize builds
 * package-scoped services from it. Initialize then loads two item dictionaries keyed by summary:
 * the asset's items and the set's items. These feed two grids, and selecting in one grid clears
 * the other, so only one of add or remove is enabled at a time. Add and remove only edit an
 * in-memory summary list. Save writes the items, refits the set's extent and geometry, and then
 * either links a default activity and saves the set, or hands everything to the activity selection
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.InventoryItems;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.GeometryRecalculations;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet
{
	/// <summary>
	/// View model for the set composition editor; it receives a ConditionSetDetailsNavParam whose
	/// ConditionSet it changes in place when saving.
	/// </summary>
	public class ConditionSetEditSetCompositionViewModel : MvxViewModel<ConditionSetDetailsNavParam>
	{
		private readonly IMvxNavigationService _navigationService;
		private readonly IGeometriesService _geometriesService;
		private readonly IConversionsService _conversionsService;
		private readonly IActivitiesServiceFactory _activitiesServiceFactory;
		private readonly IGeotechnicalAssetsServiceFactory _assetsServiceFactory;
		private readonly IConditionItemsServiceFactory _conditionItemsServiceFactory;
		private readonly IInventoryItemsServiceFactory _inventoryItemsServiceFactory;
		private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
		private readonly ILocationsServiceFactory _locationsServiceFactory;
		private readonly IPicklistsServiceFactory _picklistsServiceFactory;
		private readonly IGeometryRecalculationsServiceFactory _geometryRecalculationsServiceFactory;
		/// <summary>
		/// Services bound to the package in _parameter; CreateServices replaces them and
		/// ViewDisappeared disposes them, so they are only usable between those two calls.
		/// </summary>
		private ActivitiesService _activitiesService;
		private GeotechnicalAssetsService _assetsService;
		private ConditionItemsService _conditionItemsService;
		private InventoryItemsService _inventoryItemsService;
		private ConditionSetsService _conditionSetsService;
		private LocationsService _locationsService;
		private PicklistsService _picklistsService;
		private GeometryRecalculationsService _geometryRecalculationsService;
		/// <summary>
		/// Set by ViewDisappeared and cleared by CreateServices; ViewAppearing reads it to decide
		/// whether the services must be rebuilt.
		/// </summary>
		private bool _servicesDisposed;
		/// <summary>
		/// Holds the package id and the condition set; OnSave overwrites the set's extents,
		/// geometry and status on this object.
		/// </summary>
		private ConditionSetDetailsNavParam _parameter;
		/// <summary>
		/// Every condition item of the geotechnical asset, keyed by its summary; every lookup from
		/// a selected summary tries this dictionary first.
		/// </summary>
		private IDictionary<ConditionItemSummary, Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem> _allConditionItemDictionary;
		/// <summary>
		/// The items on the condition set when the page loaded; it is the fallback lookup for
		/// summaries not found in the asset dictionary.
		/// </summary>
		private IDictionary<ConditionItemSummary, Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem> _currentConditionItemDictionary;
		/// <summary>
		/// Snapshot of the set's items at load; OnCancel compares against it and OnSave uses it to
		/// find items that were taken off the set.
		/// </summary>
		private List<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem> _initialConditionItems;
		private Cydaria.Cobalt.SDK.Models.Geotechnical.Assets.GeotechnicalAsset _geotechnicalAsset;
		private bool _canAddItem;
		private bool _canRemoveItem;
		private bool _canSave;
		private List<ConditionItemSummary> _allConditionItemsSummary;
		/// <summary>
		/// Working list of the set's summaries; AddItemToSet and RemoveItem edit it, and OnSave and
		/// OnCancel resolve it back to full items.
		/// </summary>
		private List<ConditionItemSummary> _currentConditionItemsSummary;

		public IMvxAsyncCommand AddItemCommand { get; private set; }
		public IMvxAsyncCommand RemoveItemCommand { get; private set; }
		public IMvxAsyncCommand SaveCommand { get; private set; }
		public IMvxAsyncCommand CancelCommand { get; private set; }
		public IMvxInteraction<ConfirmationMessage> ConfirmationInteraction => _confirmationInteraction;
		public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;
		public GridViewModel CurrentItemsGrid
		{
			get => _currentItemsGrid;
			set => SetProperty(ref _currentItemsGrid, value);
		}
		public GridViewModel AllItemsGrid
		{
			get => _allItemsGrid;
			set => SetProperty(ref _allItemsGrid, value);
		}
		public bool CanAddItem
		{
			get => _canAddItem;
			set => SetProperty(ref _canAddItem, value);
		}
        public bool CanRemoveItem
        {
            get => _canRemoveItem;
            set => SetProperty(ref _canRemoveItem, value);
        }
		public bool CanSave
		{
			get => _canSave;
			set => SetProperty(ref _canSave, value);
		}
		public string FormTitle { get; protected set; }
		public string FormSubtitle { get; protected set; }

		private readonly MvxInteraction<ConfirmationMessage> _confirmationInteraction =
			new MvxInteraction<ConfirmationMessage>();
		private readonly MvxInteraction<InformationMessage> _informationInteraction =
			new MvxInteraction<InformationMessage>();
		private GridViewModel _currentItemsGrid = new GridViewModel();
        private GridViewModel _allItemsGrid = new GridViewModel();

		public ConditionSetEditSetCompositionViewModel(
			IMvxNavigationService navigationService,
			IActivitiesServiceFactory activitiesServiceFactory,
			IGeotechnicalAssetsServiceFactory assetsServiceFactory,
	        IConditionItemsServiceFactory conditionItemsServiceFactory,
			IInventoryItemsServiceFactory inventoryItemsServiceFactory,
	        IConditionSetsServiceFactory conditionSetsServiceFactory,
			ILocationsServiceFactory locationsServiceFactory,
			IPicklistsServiceFactory picklistsServiceFactory,
			IGeometryRecalculationsServiceFactory geometryRecalculationsServiceFactory,
			IGeometriesService geometriesService,
			IConversionsService conversionsService)
		{
			_navigationService = navigationService;
			_activitiesServiceFactory = activitiesServiceFactory;
			_assetsServiceFactory = assetsServiceFactory;
			_conditionItemsServiceFactory = conditionItemsServiceFactory;
			_inventoryItemsServiceFactory = inventoryItemsServiceFactory;
			_conditionSetsServiceFactory = conditionSetsServiceFactory;
			_locationsServiceFactory = locationsServiceFactory;
			_picklistsServiceFactory = picklistsServiceFactory;
            _geometryRecalculationsServiceFactory = geometryRecalculationsServiceFactory;
            _geometriesService = geometriesService;
			_conversionsService = conversionsService;

            // Each command wraps a private async method, so the bound buttons await the whole
            // operation, including any confirmation it raises.
            AddItemCommand = new MvxAsyncCommand(() => AddItem());
            RemoveItemCommand = new MvxAsyncCommand(() => RemoveItem());
            SaveCommand = new MvxAsyncCommand(() => OnSave());
            CancelCommand = new MvxAsyncCommand(() => OnCancel());
		}

		/// <summary>
		/// Runs before Initialize; the stored parameter supplies the package id for CreateServices
		/// and the set being edited.
		/// </summary>
		public override void Prepare(ConditionSetDetailsNavParam parameter)
		{
			base.Prepare();
			_parameter = parameter;
		}

		public override async Task Initialize()
		{
			// Services must exist before anything below, because the asset and item lookups all go
			// through them.
			CreateServices();

            await base.Initialize();

            // The condition set must reference an asset, since its nullable id is read with Value.
            _geotechnicalAsset = await _assetsService.GetAssetAsync(_parameter.ConditionSet.GeotechnicalAsset.Value);

            FormTitle = "Edit condition set composition";
            // The subtitle prefixes the set's visible id, for example VisibleId 42 gives "COS_42".
            FormSubtitle = $"COS_{_parameter.ConditionSet.VisibleId}";

            _allConditionItemDictionary = await _conditionItemsService.GetConditionItemsDictionaryAsync(EntityType.GeotechnicalAsset, _geotechnicalAsset.Id);
            // ToList gives a separate list from the dictionary keys, so later edits to the summary
            // lists never change the dictionaries.
            _allConditionItemsSummary = _allConditionItemDictionary.Keys.Any() ? _allConditionItemDictionary.Keys.ToList() : new List<ConditionItemSummary>();
			_currentConditionItemDictionary = await _conditionItemsService.GetConditionItemsDictionaryAsync(EntityType.ConditionSet, _parameter.ConditionSet.Id);
			_currentConditionItemsSummary = _currentConditionItemDictionary.Keys.Any() ? _currentConditionItemDictionary.Keys.ToList() : new List<ConditionItemSummary>();
			// Copied so that the snapshot keeps the original membership while
			// _currentConditionItemsSummary is edited.
			_initialConditionItems = new List<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem>(_currentConditionItemDictionary.Values);

			// Each grid gets its own ObservableCollection copy of the summary list; later changes
			// to the lists reach a grid only when a new collection is assigned.
			AllItemsGrid.ItemsSource = new ObservableCollection<ConditionItemSummary>(_allConditionItemsSummary);
			CurrentItemsGrid.ItemsSource = new ObservableCollection<ConditionItemSummary>(_currentConditionItemsSummary);

			AllItemsGrid.DefaultSortColumn = "StartChainage";
			CurrentItemsGrid.DefaultSortColumn = "StartChainage";

			// Handlers are attached after the sources are set, and they react only when a grid
			// reports a new SelectedItems collection.
			AllItemsGrid.PropertyChanged += SelectAllItems;
			CurrentItemsGrid.PropertyChanged += SelectCurrentItems;
		}

		/// <summary>
		/// Back on this page (Back, or the page above closed): Initialize does not run again, so
		/// the services that ViewDisappeared disposed are created again before a command uses them.
		/// </summary>
		public override void ViewAppearing()
		{
			if (_servicesDisposed) CreateServices();
			base.ViewAppearing();
		}

		public override void ViewAppeared()
		{
			base.ViewAppeared();
			// Hides the title-bar back button, so the page is left through Cancel, which checks
			// for unsaved changes first.
			SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
		}

		public override void ViewDisappeared()
		{
			// Runs whenever the page is covered or left, including when Save navigates onward; the
			// flag set below makes ViewAppearing rebuild the services.
			_activitiesService.Dispose();
			_assetsService.Dispose();
			_conditionItemsService.Dispose();
			_inventoryItemsService.Dispose();
			_conditionSetsService.Dispose();
			_locationsService.Dispose();
			_picklistsService.Dispose();
            _geometryRecalculationsService.Dispose();
            _servicesDisposed = true;
			base.ViewDisappeared();
		}

		/// <summary>
		/// The services of the package passed in Prepare, which ViewDisappeared disposes.
		/// </summary>
		private void CreateServices()
		{
			// Every service is created for the same package id taken from the navigation
			// parameter.
			_activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
			_assetsService = _assetsServiceFactory.Create(_parameter.PackageId);
			_conditionItemsService = _conditionItemsServiceFactory.Create(_parameter.PackageId);
			_inventoryItemsService = _inventoryItemsServiceFactory.Create(_parameter.PackageId);
			_conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
			_locationsService = _locationsServiceFactory.Create(_parameter.PackageId);
			_picklistsService = _picklistsServiceFactory.Create(_parameter.PackageId);
			_geometryRecalculationsService = _geometryRecalculationsServiceFactory.Create(_parameter.PackageId);
			_servicesDisposed = false;
		}

		private void SelectAllItems(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
            // The grid may replace its SelectedItems collection. Each new collection gets a
            // CollectionChanged handler, so later ticks and unticks also update the buttons, and
            // the state is refreshed once at once.
            if (e.PropertyName == "SelectedItems" && AllItemsGrid.SelectedItems != null)
            {
                AllItemsGrid.SelectedItems.CollectionChanged += AllItems_CollectionChanged;
                AllItemsSelectionChanged();
            }
		}

		private void AllItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			AllItemsSelectionChanged();
		}

		private void AllItemsSelectionChanged()
		{
			// Keeps the two grids exclusive. Any selection here enables Add, disables Remove and
			// empties the current-items selection; clearing that selection can in turn run
			// CurrentItemsSelectionChanged with a count of zero.
			if (AllItemsGrid.SelectedItems.Count > 0)
			{
				CanAddItem = true;
				CanRemoveItem = false;
                CurrentItemsGrid.SelectedItems?.Clear();
                RaisePropertyChanged("CurrentItemsGrid");
			}
			else
			{
				CanAddItem = false;
			}

			// Raised again even when SetProperty saw no change, so bindings refresh after the
			// other grid's selection was cleared.
			RaisePropertyChanged("CanAddItem");
            RaisePropertyChanged("CanRemoveItem");
		}

        private void SelectCurrentItems(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItems" && CurrentItemsGrid.SelectedItems != null)
            {
                CurrentItemsGrid.SelectedItems.CollectionChanged += CurrentItems_CollectionChanged;
                CurrentItemsSelectionChanged();
            }
        }

        private void CurrentItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            CurrentItemsSelectionChanged();
        }

		/// <summary>
		/// Mirror of AllItemsSelectionChanged: a selection in the set's grid enables Remove and
		/// clears the asset grid's selection.
		/// </summary>
		private void CurrentItemsSelectionChanged()
		{
			if (CurrentItemsGrid.SelectedItems.Count > 0)
			{
				CanAddItem = false;
				CanRemoveItem = true;

                AllItemsGrid.SelectedItems?.Clear();
                RaisePropertyChanged("AllItemsGrid");
			}
			else
			{
				CanRemoveItem = false;
			}

			RaisePropertyChanged("CanAddItem");
			RaisePropertyChanged("CanRemoveItem");
		}

		private async Task AddItem()
		{
			var conditionItems = new List<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem>();

			// Resolves each selected summary to its full item, using the set's dictionary when the
			// summary is not a key of the asset's dictionary.
			foreach (ConditionItemSummary item in AllItemsGrid.SelectedItems)
			{
				if (_allConditionItemDictionary.Keys.Contains(item))
				{
					conditionItems.Add(_allConditionItemDictionary[item]);
				}
				else
				{
					conditionItems.Add(_currentConditionItemDictionary[item]);
				}
			}

            // Validation raises its own information messages, so a failed check simply ends the
            // add with no change.
            if (!await AreConditionItemsValid(conditionItems))
            {
                return;
            }

			// check for items that already belong to another condition set
			if (conditionItems.Any(i => i.ConditionSet.HasValue && i.ConditionSet.Value != _parameter.ConditionSet.Id))
			{
				// The add waits for the user's answer; only a yes runs AddItemToSet, which reads
				// the grid selection as it stands at that moment.
				var message = new ConfirmationMessage
				{
					Message = Confirmations.ConditionItemMoveFromExistingSet,
					NoText = "Cancel",
					ConfirmationCallback = async (ok) =>
					{
						if (ok)
						{
							await AddItemToSet();
						}
					}
				};

				// allow user to cancel before making any changes
				_confirmationInteraction.Raise(message);
			}
			else
			{
				await AddItemToSet();
			}
		}

        private async Task AddItemToSet()
        {
            foreach (ConditionItemSummary item in AllItemsGrid.SelectedItems)
            {
                // Skips items already on the set, checked both by full item and by summary; for
                // example, selecting three items where one is already present adds two and sets
                // CanSave.
                if (!(_currentConditionItemDictionary.Values.Contains(_allConditionItemDictionary[item]))
                    && !(_currentConditionItemsSummary.Contains(item)))
                {
                    _currentConditionItemsSummary.Add(item);
                    CanSave = true;
                }
            }

            // A fresh collection is assigned so the grid shows the edited list, and the selection
            // handler is attached to the grid again.
            CurrentItemsGrid.ItemsSource = new ObservableCollection<ConditionItemSummary>(_currentConditionItemsSummary);
            CurrentItemsGrid.PropertyChanged += SelectCurrentItems;

            await RaisePropertyChanged("CurrentItemsGrid");

            CanAddItem = false;

            await RaisePropertyChanged("CanAddItem");
        }

        private async Task RemoveItem()
        {
            foreach (ConditionItemSummary item in CurrentItemsGrid.SelectedItems)
            {
                // Removal only edits the working list; the item's own ConditionSet is cleared
                // later, in OnSave, through the snapshot comparison.
                _currentConditionItemsSummary.Remove(item);
                CanSave = true;
            }

            CurrentItemsGrid.ItemsSource = new ObservableCollection<ConditionItemSummary>(_currentConditionItemsSummary);
            CurrentItemsGrid.PropertyChanged += SelectCurrentItems;

            await RaisePropertyChanged("CurrentItemsGrid");

            CanRemoveItem = false;

            await RaisePropertyChanged("CanRemoveItem");
        }

		/// <summary>
		/// Copies the location id, chainage, easting and northing of the two locations onto the
		/// set's start and end, then returns the same instance.
		/// </summary>
		private ConditionSetExtended SetConditionSet(ConditionSetExtended conditionSet, Cydaria.Cobalt.SDK.Models.Network.Locations.Location startLocation, Cydaria.Cobalt.SDK.Models.Network.Locations.Location endLocation)
		{
			// set attributes of condition set to match start and end snap locations
			conditionSet.StartLocation = startLocation.Id;
			conditionSet.StartChainage = startLocation.Chainage;
			conditionSet.StartEasting = startLocation.GpsEasting;
			conditionSet.StartNorthing = startLocation.GpsNorthing;

			conditionSet.EndLocation = endLocation.Id;
			conditionSet.EndChainage = endLocation.Chainage;
			conditionSet.EndEasting = endLocation.GpsEasting;
			conditionSet.EndNorthing = endLocation.GpsNorthing;

            return conditionSet;
		}

		/// <summary>
		/// Clears both extents together with the geometry and offset strings; OnSave uses this when
		/// no items remain on the set.
		/// </summary>
		private ConditionSetExtended SetConditionSetToEmpty(ConditionSetExtended conditionSet)
		{
			// set attributes of condition set to empty
			conditionSet.StartLocation = null;
			conditionSet.StartChainage = null;
			conditionSet.StartEasting = null;
			conditionSet.StartNorthing = null;

			conditionSet.EndLocation = null;
			conditionSet.EndChainage = null;
			conditionSet.EndEasting = null;
			conditionSet.EndNorthing = null;

			// remove geometry
			conditionSet.Geometry = null;
			conditionSet.Offset = null;

			return conditionSet;
		}

		private async Task OnSave()
		{
			var currentConditionItems = new List<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem>();

			// Rebuilds full items from the working summaries with the same lookup order as
			// AddItem, so the rest of OnSave works on ConditionItem objects.
			foreach (ConditionItemSummary summary in _currentConditionItemsSummary)
			{
				if (_allConditionItemDictionary.Keys.Contains(summary))
				{
					currentConditionItems.Add(_allConditionItemDictionary[summary]);
				}
				else
				{
					currentConditionItems.Add(_currentConditionItemDictionary[summary]);
				}
			}

            // get ids of locations currently on condition items
            var locationIds = new List<Guid>();

            foreach (Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem item in currentConditionItems)
            {
                // Collects up to two location ids per item, keeping duplicates; for example, items
                // A(s1,e1) and B(s2,e2) give [s1, e1, s2, e2].
                if (item.StartLocation.HasValue)
                {
                    locationIds.Add(item.StartLocation.Value);
                }

                if (item.EndLocation.HasValue)
                {
                    locationIds.Add(item.EndLocation.Value);
                }
            }

            // update condition set geometry if condition items exist
			if (currentConditionItems.Any())
			{
                // only when every condition item has an end location
                if (!currentConditionItems.Any(item => !item.EndLocation.HasValue))
                {
                    // get locations currently on condition items
                    IEnumerable<Cydaria.Cobalt.SDK.Models.Network.Locations.Location> locations = await _locationsService.GetLocationsAsync(locationIds);

                    // get min and max locations
                    var startLocation = _locationsService.GetMinChainageLocation(locations);
                    // Only reached when every item has an end location; otherwise the extent and
                    // geometry stay unchanged. The set spans from the lowest to the highest
                    // chainage among the items' endpoints, so chainages 10, 40, 25 and 60 give a
                    // start at 10 and an end at 60.
                    var endLocation = _locationsService.GetMaxChainageLocation(locations);

                    // calculate geometry
                    var offsetGeometry = _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetParameters
                    {
                        Geometry = new Offset
                        {
                            Geometry = _conversionsService.GetGeometryFromString(_geotechnicalAsset.Geometry)
                        },
                        PickedStartPoint = new SimplePoint
                        {
                            GpsEasting = startLocation.GpsEasting,
                            GpsNorthing = startLocation.GpsNorthing
                        },
                        PickedEndPoint = new SimplePoint
                        {
                            GpsEasting = endLocation.GpsEasting,
                            GpsNorthing = endLocation.GpsNorthing
                        },
                        SnappedStartPoint = new SimplePoint
                        {
                            GpsEasting = startLocation.SnapEastingOS,
                            GpsNorthing = startLocation.SnapNorthingOS
                        },
                        SnappedEndPoint = new SimplePoint
                        {
                            GpsEasting = endLocation.SnapEastingOS,
                            GpsNorthing = endLocation.SnapNorthingOS
                        },
                        BufferDistance = Models.Constants.Offsets.CONDITION_SET_DISTANCE
                    }, true);

                    // update condition set
                    _parameter.ConditionSet = SetConditionSet(_parameter.ConditionSet, startLocation, endLocation);
                    // The offset is built from the asset geometry, the picked GPS points and
                    // snapped OS points of both ends, and the CONDITION_SET_DISTANCE buffer. Its
                    // centre offset becomes the set's Geometry and its buffer offset becomes
                    // Offset, both as strings.
                    _parameter.ConditionSet.Geometry = offsetGeometry.CenterOffset.Geometry.ToString();
                    _parameter.ConditionSet.Offset = offsetGeometry.BufferOffset.Geometry.ToString();
                }
			}

			// Ids of other sets that lose items to this one; an id appears once per moved item,
			// and Distinct is applied when the list is used.
			var setIdsToRecalculate = new List<Guid>();

			// update condition items
			foreach (Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem item in currentConditionItems)
			{
                // add condition set that the item was previously on to recalculation list
				if (item.ConditionSet != null && item.ConditionSet != _parameter.ConditionSet.Id)
				{
					// The old set id is recorded before the line below overwrites it with this
					// set's id.
					setIdsToRecalculate.Add((Guid)item.ConditionSet);
				}

				// set condition sets on condition items
				if (item.ConditionSet != _parameter.ConditionSet.Id)
				{
					item.ConditionSet = _parameter.ConditionSet.Id;
				}

				// Every item still on the set is written, even when its ConditionSet did not
				// change.
				await _conditionItemsService.UpdateConditionItemAsync(item, false);
			}

			// recalculate condition sets that condition items were moved from
			foreach (Guid setId in setIdsToRecalculate.Distinct())
			{
                // recalculate condition set
                // update condition set and dependents
                await _geometryRecalculationsService.UpdateConditionSet(setId, _geotechnicalAsset.Geometry);
            }

			// set condition set to empty if all condition items are unselected
			if (!currentConditionItems.Any())
			{
				// set condition set properties to empty/null
				_parameter.ConditionSet = SetConditionSetToEmpty(_parameter.ConditionSet);
			}

			// remove condition sets from condition items that have been unselected
			var itemsToRemove = _initialConditionItems.Where(i => !currentConditionItems.Contains(i));

			// itemsToRemove is a deferred query, so it is evaluated again each time it is
			// enumerated: here, in UpdateConditionSetAndNavigateToContents and in
			// OpenSelectActivity's ToList. Membership depends on how ConditionItem compares for
			// equality.
			foreach (Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem item in itemsToRemove)
			{
				// Items dropped from the set are detached and written straight away, before any
				// activity is chosen.
				item.ConditionSet = null;

				await _conditionItemsService.UpdateConditionItemAsync(item, false);
			}

			// get 'requires recalculation' status
			var reqRecalculation = _picklistsService.GetPicklists(GeotechnicalPicklistGroup.ConditionSetLocationStatus.ToString()).First(p => p.Value == Statuses.RequiresRecalculation.ToString());
			_parameter.ConditionSet.Status = reqRecalculation.Id;

            // add activities

            // get default activity linked to condition set and display message to user
            Activity defaultActivity = await _activitiesService.GetDefaultActivityAsync(_parameter.ConditionSet.Id, EntityType.ConditionSet);

			// With a default activity the user is asked whether to apply it: yes links it and
			// saves, no opens activity selection, the same path taken when there is no default.
			if (defaultActivity != null)
			{
                // The activity's type is cast from a nullable id to fetch its picklist entry,
                // whose Value is shown in the message.
                var type = await _picklistsService.GetPicklistAsync((Guid)defaultActivity.Type);

                var confirmationMessage = new ConfirmationMessage
				{
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, type.Value, defaultActivity.Date),
                    ConfirmationCallback = async (ok) =>
                    {
                        if (ok)
                        {
                            await UpdateConditionSetAndNavigateToContents(defaultActivity, currentConditionItems, itemsToRemove, setIdsToRecalculate);
                        }
                        else
                        {
                            await OpenSelectActivity(currentConditionItems, itemsToRemove, setIdsToRecalculate);
                        }
                    }
				};
                _confirmationInteraction.Raise(confirmationMessage);
			}
			else
			{
                await OpenSelectActivity(currentConditionItems, itemsToRemove, setIdsToRecalculate);
			}
		}

        private async Task UpdateConditionSetAndNavigateToContents(Activity defaultActivity, List<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem> currentConditionItems, IEnumerable<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem> itemsToRemove, List<Guid> setsIdsToRecalculate)
        {
            // add linked activities to condition items on set
            foreach (Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem item in currentConditionItems)
            {
                // Links the activity to each current item, each removed item, each distinct source
                // set and this set. Only after that is the edited condition set written, and then
                // the contents page opens.
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, item.Id, EntityType.ConditionItem, false);
            }

            foreach (Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem item in itemsToRemove)
            {
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, item.Id, EntityType.ConditionItem, false);
            }

            // add linked activities to other condition sets
            foreach (Guid id in setsIdsToRecalculate.Distinct())
            {
                await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, id, EntityType.ConditionSet, false);
            }

            // add linked activity to current condition set
            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _parameter.ConditionSet.Id, EntityType.ConditionSet, false);

            // update condition set
            await _conditionSetsService.UpdateConditionSetAsync(_parameter.ConditionSet);

            // navigate to contents view
            await _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionSetId = _parameter.ConditionSet.Id
            });
        }

        private async Task OnCancel()
		{
			var conditionItems = new List<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem>();

			// Resolves the working summaries the same way OnSave does, so the comparison below
			// uses full items.
			foreach (ConditionItemSummary summary in _currentConditionItemsSummary)
			{
				if (_allConditionItemDictionary.Keys.Contains(summary))
				{
					conditionItems.Add(_allConditionItemDictionary[summary]);
				}
				else
				{
					conditionItems.Add(_currentConditionItemDictionary[summary]);
				}
			}

			//check if changes have been made
			if (!_initialConditionItems.SequenceEqual(conditionItems))
			{
				// SequenceEqual depends on both order and item equality, so the same items in
				// another order still count as a change and trigger this prompt. Only a yes closes
				// the page.
				var message = new ConfirmationMessage
				{
					Message = Confirmations.LoseChanges,
                    YesText = "Yes",
					ConfirmationCallback = async (ok) =>
					{
						if (ok)
						{
							await _navigationService.Close(this);
						}
					}
				};
				_confirmationInteraction.Raise(message);
			}
			else
			{
				// Nothing is written before Save, so closing needs no undo.
				await _navigationService.Close(this);
			}
		}

        private async Task OpenSelectActivity(List<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem> conditionItems, IEnumerable<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem> itemsToRemove, List<Guid> setIdsToRecalculate)
        {
            // The set is passed with its changed extent and status not yet saved here. The removed
            // items are evaluated into a list now, and the source set ids are passed with
            // duplicates still in them.
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionSet = _parameter.ConditionSet,
                ConditionItems = conditionItems,
                ConditionItemsToRemove = itemsToRemove.ToList(),
                SetIdsToRecalculate = setIdsToRecalculate,
                EntityType = EntityType.ConditionSet,
                ActionType = ActionType.ConditionSetEditSetComposition
            });
        }

        /// <summary>
        /// Checks the items without stopping at the first failure. One message is raised for each
        /// item whose parent inventory item has no end location, and one more if any item lacks its
        /// own end location. For example, two bad parents and one item without an end location give
        /// three messages and false.
        /// </summary>
        private async Task<bool> AreConditionItemsValid(List<Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem> conditionItems)
        {
            bool allConditionItemsValid = true;

            foreach (Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem item in conditionItems)
            {
                if (item.InventoryItem != null)
                {
                    // Only items linked to an inventory item are checked, each with a separate
                    // fetch of that parent.
                    var parentInventoryItem = await _inventoryItemsService.GetInventoryItemAsync((Guid)item.InventoryItem);

                    if (parentInventoryItem.EndLocation == null)
                    {
                        allConditionItemsValid = false;
                        var message = new InformationMessage
                        {
                            Message = Confirmations.NoEndLocationParentInventoryItem,
                            Callback = () =>
                            {
                                return;
                            }
                        };
                        _informationInteraction.Raise(message);
                    }
                }
            }

            if (conditionItems.Any(i => !i.EndLocation.HasValue))
            {
                allConditionItemsValid = false;
                var message = new InformationMessage
                {
                    Message = Confirmations.NoEndLocationConditionItem,
                    Callback = () =>
                    {
                        return;
                    }
                };
                _informationInteraction.Raise(message);
            }

            // True only when no message was raised above; the message callbacks do nothing, so the
            // caller decides whether to continue.
            return allConditionItemsValid;   
        }
	}
}
