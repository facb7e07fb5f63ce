/*
 * Shows the activities of one package in a grid and links to related screens. MvvmCross calls
 * Prepare with the navigation parameter before Initialize. Initialize uses its PackageId to load
 * the package for the subtitle and to create a per-package activities service. That service
 * returns a dictionary mapping each grid row's summary to its full activity. Selecting a row
 * raises a property-changed handler, which looks up the activity and opens its contents. Three
 * commands open the home list, the package contents or a new-activity form, each carrying the same
 * package id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Activities.ExistingActivity;
using Cydaria.Cobalt.App.Models.Activities.NewActivity;
using Cydaria.Cobalt.App.Models.Packages;
using Cydaria.Cobalt.App.Models.Packages.ExistingPackage;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.Packages;
using Cydaria.Cobalt.App.ViewModels.Activities.ExistingActivity;
using Cydaria.Cobalt.App.ViewModels.Activities.NewActivity;
using Cydaria.Cobalt.App.ViewModels.Packages;
using Cydaria.Cobalt.App.ViewModels.Packages.ExistingPackage;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Activities
{
	public class ActivitiesViewModel : MvxViewModel<ActivitiesNavParam>
	{
		private readonly IMvxNavigationService _navigationService;
		private readonly IActivitiesServiceFactory _activitiesServiceFactory;
		private readonly IPackagesService _packagesService;
		private ActivitiesService _activitiesService;
		/// <summary>
		/// Set in Prepare, and read by Initialize, the selection handler and every navigation
		/// method, so Prepare must run before them.
		/// </summary>
		private ActivitiesNavParam _parameter;
		/// <summary>
		/// The keys become the grid rows, and the selection handler uses a selected row as a key,
		/// so the grid items must be these same key objects.
		/// </summary>
		private IDictionary<ActivitySummary, SDK.Models.Geotechnical.Activities.Activity> _activityDictionary;
		private GridViewModel _activitiesGrid = new GridViewModel();

		public IMvxAsyncCommand ViewHomeCommand { get; private set; }

		public IMvxAsyncCommand ViewPackageCommand { get; private set; }

		public IMvxAsyncCommand NewActivityCommand { get; private set; }

		public GridViewModel ActivitiesGrid
		{
			get => _activitiesGrid;
			set => SetProperty(ref _activitiesGrid, value);
		}

		/// <summary>
		/// Until Initialize has loaded the package, _package is null and this gives "Package " with
		/// nothing after it.
		/// </summary>
		public string Subtitle => $"Package {_package?.Title}";

		public ActivitiesViewModel(IMvxNavigationService navigationService,
			IActivitiesServiceFactory activitiesServiceFactory,
			IPackagesService packagesService)
		{
			_navigationService = navigationService;
			_activitiesServiceFactory = activitiesServiceFactory;
			_packagesService = packagesService;
			ViewHomeCommand = new MvxAsyncCommand(() => OpenHomeView());
			ViewPackageCommand = new MvxAsyncCommand(() => OpenPackageView());
			NewActivityCommand = new MvxAsyncCommand(() => OpenNewActivityView());
		}

		public override void Prepare(ActivitiesNavParam parameter)
		{
			base.Prepare();
			_parameter = parameter;
		}

		public override async Task Initialize()
		{
			await base.Initialize();

			_package = await _packagesService.GetPackageAsync(_parameter.PackageId);

			// Created for this package in Initialize and disposed in ViewDisappeared.
			_activitiesService = _activitiesServiceFactory.Create(_parameter.PackageId);
			_activityDictionary = await _activitiesService.GetActivitiesDictionaryAsync();

			// An empty dictionary gives an empty list, so the grid always receives a collection.
			var activities = _activityDictionary.Keys.Any() ? _activityDictionary.Keys.ToList() : new List<ActivitySummary>();
			ActivitiesGrid.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<ActivitySummary>(activities);
			// The handler runs for every grid property change, so it checks the property name
			// itself.
			ActivitiesGrid.PropertyChanged += ViewActivityContents;
			ActivitiesGrid.DefaultSortColumn = "ID";
		}

		public override void ViewAppeared()
		{
			base.ViewAppeared();
			// Hides the system back button while this list is shown.
			SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
		}

		public override void ViewDisappeared()
		{
			_activitiesService?.Dispose();
			base.ViewDisappeared();
		}

		private void ViewActivityContents(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// When several rows are selected, only the first is used; a null SelectedItems gives
			// null here, so no navigation happens.
			var selected = ActivitiesGrid.SelectedItems?.Cast<ActivitySummary>().FirstOrDefault();
			if (e.PropertyName == "SelectedItems" && selected != null)
			{
				_navigationService.Navigate<ActivityContentsViewModel, ActivityContentsNavParam>(new ActivityContentsNavParam
				{
					PackageId = _parameter.PackageId,
					ActivityId = _activityDictionary[selected].Id
				});
			}
		}

		/// <summary>
		/// Loaded in Initialize and read only by Subtitle.
		/// </summary>
		private Package _package;

		public async Task OpenHomeView()
		{
			await _navigationService.Navigate<PackagesViewModel>();
		}

		public async Task OpenPackageView()
		{
			await _navigationService.Navigate<PackageContentsViewModel, PackageContentsNavParam>(new PackageContentsNavParam()
			{
				PackageId = _parameter.PackageId
			});
		}

		public async Task OpenNewActivityView()
		{
			await _navigationService.Navigate<NewActivityDetailsViewModel, NewActivityDetailsNavParam>(new NewActivityDetailsNavParam()
			{
				PackageId = _parameter.PackageId
			});
		}
	}
}
