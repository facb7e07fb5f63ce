/*
 * Shows the condition sets of one parent, either an activity or a geotechnical asset, in a grid,
 * and navigates from there to a set's contents, the parent, a new-set form or the gadget view.
 * MvvmCross passes the navigation parameter to Prepare before Initialize runs. Initialize then
 * creates a package-scoped service, loads a dictionary that maps each summary to its full
 * condition set, and puts the summaries into the grid. Selecting a row raises the grid's
 * PropertyChanged event, and the handler looks up the full set to navigate with its Id. The parent
 * type decides the visible flags, the subtitle and which loader runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.ConditionSets.NewConditionSet;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.GeotechnicalAssets;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.NewConditionSet;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.SDK.Models;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.ConditionSets
{
  public class ConditionSetsViewModel : MvxViewModel<ConditionSetsNavParam>
  {
    private readonly IMvxNavigationService _navigationService;
    private readonly IConditionSetsServiceFactory _conditionSetsServiceFactory;
    /// <summary>
    /// Created in Initialize for the package and disposed in ViewDisappeared, so it is null before
    /// Initialize runs.
    /// </summary>
    private ConditionSetsService _conditionSetsService;

    private ConditionSetsNavParam _parameter;
    private GridViewModel _conditionSetsGrid = new GridViewModel();
    private bool _showCreateSet = true;

    /// <summary>
    /// The grid rows are the keys of this dictionary, so a selected row object can be used directly
    /// to find its full condition set.
    /// </summary>
    private IDictionary<ConditionSetSummary, ConditionSetExtended> _conditionSetDictionary;

    public IMvxAsyncCommand ViewParentCommand { get; private set; }

    public IMvxAsyncCommand NewConditionSetCommand { get; private set; }

    public IMvxAsyncCommand ViewGadgetCommand { get; private set; }

    public GridViewModel ConditionSetsGrid
    {
      get => _conditionSetsGrid;
      set => SetProperty(ref _conditionSetsGrid, value);
    }

    public bool ShowCreateSet
    {
      get => _showCreateSet;
      set => SetProperty(ref _showCreateSet, value);
    }

    /// <summary>
    /// ShowGadget uses the same condition, so both appear only for asset parents.
    /// </summary>
    public bool ShowViewAsset => _parameter.ParentType == EntityType.GeotechnicalAsset;

    public bool ShowViewActivity => _parameter.ParentType == EntityType.Activity;

    public bool ShowGadget => _parameter.ParentType == EntityType.GeotechnicalAsset;

    /// <summary>
    /// Any parent that is not an activity falls into the asset branch, which needs
    /// GeotechnicalAsset to be non-null.
    /// </summary>
    public string Subtitle =>
      _parameter.ParentType == EntityType.Activity
        ? $"Activity ID {_parameter.ParentVisibleId}"
        : $"Geotechnical Asset ID {_parameter.GeotechnicalAsset.VisibleId}";

    public ConditionSetsViewModel(
      IMvxNavigationService navigationService,
      IConditionSetsServiceFactory conditionSetsServiceFactory)
    {
      _navigationService = navigationService;
      _conditionSetsServiceFactory = conditionSetsServiceFactory;
      ViewParentCommand =
        new MvxAsyncCommand(() => OpenParentView());
      NewConditionSetCommand = new MvxAsyncCommand(() => OpenNewConditionSetView());
      ViewGadgetCommand = new MvxAsyncCommand(() => ViewGadget());
    }

    public override async Task Initialize()
    {
      await base.Initialize();
      _conditionSetsService = _conditionSetsServiceFactory.Create(_parameter.PackageId);
      // Activity parents never allow creation. The field starts as true, so the button can show
      // until this line runs.
      ShowCreateSet = _parameter.ParentType == EntityType.GeotechnicalAsset &&
        _parameter.GeotechnicalAsset.InspectionStatus == InspectionStatus.InProgress;

      // The activity branch calls ActivityId.Value, which throws InvalidOperationException if
      // ActivityId has no value.
      var conditionSets = _parameter.ParentType == EntityType.Activity
        ? await _conditionSetsService.GetActivityConditionSetsDictionaryAsync(_parameter.ActivityId.Value)
        : await _conditionSetsService.GetConditionSetsDictionaryAsync(_parameter.GeotechnicalAsset.Id);

      _conditionSetDictionary = conditionSets;

      // An empty dictionary gives an empty grid rather than a null source.
      var conditionSetsList = _conditionSetDictionary.Keys.Any() ? _conditionSetDictionary.Keys.ToList() : new List<ConditionSetSummary>();

      ConditionSetsGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ConditionSetSummary>(conditionSetsList);
      // The handler receives every property change on the grid and only acts on SelectedItems.
      ConditionSetsGrid.PropertyChanged += ViewConditionSetContents;

      // The sort column is named by the ConditionSetSummary property name as a string.
      ConditionSetsGrid.DefaultSortColumn = "StartChainage";
    }

    public override void ViewAppeared()
    {
      base.ViewAppeared();
      // Hides the system back button while this view is shown.
      SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
    }

    public override void ViewDisappeared()
    {
      // Releases the service created in Initialize. Because it is disposed whenever the view
      // disappears, the service cannot be used after that.
      _conditionSetsService.Dispose();
      base.ViewDisappeared();
    }

    private void ViewConditionSetContents(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "SelectedItems")
      {
        // A null or empty selection yields null, and the handler returns without navigating. Only
        // the first selected row is used.
        var selectedSummary = ConditionSetsGrid.SelectedItems?.Cast<ConditionSetSummary>().FirstOrDefault();
        if (selectedSummary == null)
        {
          return;
        }
        // The navigation task is not awaited because this event handler is synchronous.
        _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam()
        {
          PackageId = _parameter.PackageId,
          ConditionSetId = _conditionSetDictionary[selectedSummary].Id
        });
      }
    }

    public override void Prepare(ConditionSetsNavParam parameter)
    {
      // Stored before base.Prepare because Initialize and every computed property read _parameter.
      _parameter = parameter;
      base.Prepare();
    }

    private async Task OpenParentView()
    {
      // Parent types other than these two leave the command doing nothing.
      switch (_parameter.ParentType)
      {
        case EntityType.GeotechnicalAsset:
          await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(
            new GeotechnicalAssetContentsNavParam()
            {
              PackageId = _parameter.PackageId,
              GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id
            });
          break;

        case EntityType.Activity:
          await _navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(
            new ActivityContentsNavParam()
            {
              PackageId = _parameter.PackageId,
              ActivityId = _parameter.ActivityId.Value
            });
          break;
      }
    }

    private async Task OpenNewConditionSetView()
    {
      // Always uses GeotechnicalAsset, which matches ShowCreateSet being true only for asset
      // parents.
      await _navigationService.Navigate<NewConditionSetDetailsFormViewModel, NewConditionSetDetailsNavParam>(
        new NewConditionSetDetailsNavParam()
        {
          PackageId = _parameter.PackageId,
          GeotechnicalAssetId = _parameter.GeotechnicalAsset.Id,
        });
    }

    private async Task ViewGadget()
    {
      // Passes the whole asset object to the gadget view, not just its Id.
      await _navigationService.Navigate<GadgetViewModel, GeotechnicalAssetDetailsNavParam>(new GeotechnicalAssetDetailsNavParam
      {
        PackageId = _parameter.PackageId,
        GeotechnicalAsset = _parameter.GeotechnicalAsset,
      });
    }
  }
}
