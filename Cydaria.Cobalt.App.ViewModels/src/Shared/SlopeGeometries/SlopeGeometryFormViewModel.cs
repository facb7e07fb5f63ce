/*
 * A view model for one step of a multi-step form that collects a slope geometry (angle, length,
 * bearing, height, review flag, description) of type "Start", "Mid" or "End". Initialize builds
 * the input view models, each of which writes back into the injected SlopeGeometry or into
 * whichever navigation parameter object is present. Changes to angle or length recompute the
 * read-only height, and ticking a create checkbox rebuilds the visible input list. The Previous,
 * Next and Save commands save every input before publishing a navigation message, while Cancel
 * publishes without saving. Initialize must run before the commands are used, since it fills
 * FormInputs.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.ViewModels.Locations.NewLocation;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Shared.SlopeGeometries
{
	public class SlopeGeometryFormViewModel : MvxViewModel
	{
		private readonly IMvxMessenger _messenger;
		private readonly IPicklistsService _picklistsService;

		/// <summary>
		/// Checkbox that toggles whether a slope geometry is created at all; it is null for "End"
		/// in edit mode.
		/// </summary>
		private FormCheckboxViewModel _createSlopeGeometryFormCheckboxViewModel;
		/// <summary>
		/// Only built for "Start"; it decides whether a temporary end is created and whether this
		/// step is the last one.
		/// </summary>
		private FormCheckboxViewModel _createEndFormCheckboxViewModel;
		private FormNumberViewModel<double?> _angleFormNumber;
		private FormNumberViewModel<double?> _lengthFormNumber;
		private FormNumberViewModel<double?> _heightFormNumber;
		private FormNumberViewModel<double?> _bearingFormNumber;
		private FormPicklistViewModel _reviewRequiredForm;
		private FormInputViewModel<string> _descriptionForm;

		#region Injected values
		private readonly SlopeGeometry _slopeGeometry;
		private readonly EntityType _entityType;
		private readonly string _slopeGeometryType;
		#endregion

		#region Navigation parameters
		private NewInventoryItemDetailsNavParamViewModel _newInventoryItemNavParamViewModel;
		private NewConditionItemDetailsNavParamViewModel _newConditionItemNavParamViewModel;
		private NewLocationNavParamViewModel _newLocationNavParamViewModel;
		#endregion

		#region Public Properties
		private List<IFormInputViewModel> _formInputs = new List<IFormInputViewModel>();
		/// <summary>
		/// The inputs the view shows, in display order; replaced wholesale when a create checkbox
		/// changes.
		/// </summary>
		public List<IFormInputViewModel> FormInputs
		{
			get => _formInputs;
			protected set => SetProperty(ref _formInputs, value);
		}

		public NewInventoryItemDetailsNavParamViewModel NewInventoryItemDetailsNavParamViewModel
		{
			get => _newInventoryItemNavParamViewModel;
			protected set => SetProperty(ref _newInventoryItemNavParamViewModel, value);
		}

		public NewConditionItemDetailsNavParamViewModel NewConditionItemDetailsNavParamViewModel
		{
			get => _newConditionItemNavParamViewModel;
			protected set => SetProperty(ref _newConditionItemNavParamViewModel, value);
		}

		public NewLocationNavParamViewModel NewLocationNavParamViewModel
		{
			get => _newLocationNavParamViewModel;
			protected set => SetProperty(ref _newLocationNavParamViewModel, value);
		}

		private IMvxAsyncCommand _previousCommand;
		public IMvxAsyncCommand PreviousCommand
		{
			get => _previousCommand;
			protected set => SetProperty(ref _previousCommand, value);
		}

		private IMvxAsyncCommand _nextCommand;
		public IMvxAsyncCommand NextCommand
		{
			get => _nextCommand;
			protected set => SetProperty(ref _nextCommand, value);
		}

		private IMvxAsyncCommand _saveCommand;
		public IMvxAsyncCommand SaveCommand
		{
			get => _saveCommand;
			protected set => SetProperty(ref _saveCommand, value);
		}

		private IMvxAsyncCommand _cancelCommand;
		public IMvxAsyncCommand CancelCommand
		{
			get => _cancelCommand;
			protected set => SetProperty(ref _cancelCommand, value);
		}

		private bool _isEditing;
		/// <summary>
		/// Pushes the flag to every current input. In the constructor the list is still empty, so
		/// only the backing field changes there.
		/// </summary>
		public bool IsEditing
		{
			get => _isEditing;
			set
			{
				SetProperty(ref _isEditing, value);
				if (FormInputs != null)
				{
					foreach (var formInputViewModel in FormInputs)
						formInputViewModel.IsEditing = value;
				}
			}
		}

		public bool IsFirstStep { get; protected set; } = true;
		public bool IsLastStep { get; protected set; } = false;

		public bool IsEditMode { get; protected set; } = false;

		public string FormTitle { get; protected set; }

		public string FormSubtitle { get; protected set; }

		#endregion

		#region Constructor
		/// <summary>
		/// Only the navigation parameter objects passed as non-null are stored; the checkbox
		/// callbacks write to the first one present.
		/// </summary>
		public SlopeGeometryFormViewModel(IMvxMessenger messenger, IPicklistsService picklistsService, SlopeGeometry slopeGeometry, EntityType entityType, string slopeGeometryType, string formTitle, string formSubtitle, NewInventoryItemDetailsNavParamViewModel newInventoryItemDetailsNavParamViewModel = null, NewConditionItemDetailsNavParamViewModel newConditionItemDetailsNavParamViewModel = null, NewLocationNavParamViewModel newLocationNavParamViewModel = null, bool isLastStep = false, bool isEditMode = false)
		{
			_messenger = messenger;
			_picklistsService = picklistsService;
			_slopeGeometry = slopeGeometry;
			_entityType = entityType;
			_slopeGeometryType = slopeGeometryType;
			this.FormTitle = formTitle;
			this.FormSubtitle = formSubtitle;
			this.IsLastStep = isLastStep;
			this.IsEditMode = isEditMode;

			if (newInventoryItemDetailsNavParamViewModel != null)
				_newInventoryItemNavParamViewModel = newInventoryItemDetailsNavParamViewModel;

			if (newConditionItemDetailsNavParamViewModel != null)
				_newConditionItemNavParamViewModel = newConditionItemDetailsNavParamViewModel;

			if (newLocationNavParamViewModel != null)
				_newLocationNavParamViewModel = newLocationNavParamViewModel;

			IsEditing = true;
			PreviousCommand = new MvxAsyncCommand(() => PreviousAsync());
			// Next and Save are enabled only while every input reports valid; InputPropertyChanged
			// re-queries this when an input's IsValid changes.
			NextCommand = new MvxAsyncCommand(() => NextAsync(), () => IsValid());
			SaveCommand = new MvxAsyncCommand(() => SaveAsync(), () => IsValid());
			CancelCommand = new MvxAsyncCommand(() => CancelAsync());
		}
		#endregion

		public override async Task Initialize()
		{

			// Picks the checkbox labels and the navigation flags they set. A type other than these
			// three builds no checkboxes.
			switch (_slopeGeometryType)
			{
				case "Start":
					_createSlopeGeometryFormCheckboxViewModel = new FormCheckboxViewModel("Create start slope geometry", false, value =>
					{
						// Each callback writes to the inventory item parameters first and falls
						// back to the condition item parameters. For "End", the location
						// parameters come last.
						if (_newInventoryItemNavParamViewModel != null)
							_newInventoryItemNavParamViewModel.CreateStartSlopeGeometry = value;
						else if (_newConditionItemNavParamViewModel != null)
							_newConditionItemNavParamViewModel.CreateStartSlopeGeometry = value;
					}, true);
					_createEndFormCheckboxViewModel = new FormCheckboxViewModel("Create temporary end", false, value =>
					{
						if (_newInventoryItemNavParamViewModel != null)
							_newInventoryItemNavParamViewModel.CreateEnd = value;
						else if (_newConditionItemNavParamViewModel != null)
							_newConditionItemNavParamViewModel.CreateEnd = value;
					});
					break;
				case "Mid":
					_createSlopeGeometryFormCheckboxViewModel = new FormCheckboxViewModel("Create mid slope geometry", false, value =>
					{
						if (_newInventoryItemNavParamViewModel != null)
							_newInventoryItemNavParamViewModel.CreateMidSlopeGeometry = value;
						else if (_newConditionItemNavParamViewModel != null)
							_newConditionItemNavParamViewModel.CreateMidSlopeGeometry = value;
					}, true);
					break;
				case "End":
					// In edit mode the geometry already exists, so no create checkbox is built for
					// "End".
					if (!IsEditMode)
					{
						_createSlopeGeometryFormCheckboxViewModel = new FormCheckboxViewModel("Create end slope geometry", false, value =>
						{
							if (_newInventoryItemNavParamViewModel != null)
								_newInventoryItemNavParamViewModel.CreateEndSlopeGeometry = value;
							else if (_newConditionItemNavParamViewModel != null)
								_newConditionItemNavParamViewModel.CreateEndSlopeGeometry = value;
							else if (_newLocationNavParamViewModel != null)
								_newLocationNavParamViewModel.CreateSlopeGeometry = value;
						}, true);
					}
					break;
			}

			// Setters use GetValueOrDefault, so a cleared number is written as 0. Angle and
			// bearing are truncated to int, with ranges 0–90 and 0–359. Length is stored as
			// decimal, 0–999. Height has no validators because it is computed.
			_angleFormNumber = new FormNumberViewModel<double?>($"{_slopeGeometryType} slope angle (°)", true, value => _slopeGeometry.Angle = (int)value.GetValueOrDefault(), new List<ValidationAttribute> { new RangeAttribute(0d, 90d) }) { FractionDigits = 0 };
			_lengthFormNumber = new FormNumberViewModel<double?>($"{_slopeGeometryType} slope length (m)", true, value => _slopeGeometry.Length = (decimal)value.GetValueOrDefault(), new List<ValidationAttribute> { new RangeAttribute(0d, 999d) }) { FractionDigits = 1 };
			_heightFormNumber = new FormNumberViewModel<double?>($"{_slopeGeometryType} slope height (m)", true, value => _slopeGeometry.Height = (decimal)value.GetValueOrDefault(), null) { FractionDigits = 1 };
			_bearingFormNumber = new FormNumberViewModel<double?>($"{_slopeGeometryType} slope bearing (°)", true, value => _slopeGeometry.Bearing = (int)value.GetValueOrDefault(), new List<ValidationAttribute> { new RangeAttribute(0d, 359d) }) { FractionDigits = 0 };
			// Review required and description start from the geometry's current values in every
			// mode, unlike the numbers, which are only preloaded in edit mode.
			_reviewRequiredForm = new FormPicklistViewModel(nameof(GeotechnicalPicklistGroup.SlopeGeometryReviewRequired), _picklistsService, "Review required", false, value => _slopeGeometry.ReviewRequired = value, null, null) { Value = _slopeGeometry.ReviewRequired };
			_descriptionForm = new FormInputViewModel<string>("Description", false, value => _slopeGeometry.Description = value, new List<ValidationAttribute> { new StringLengthAttribute(2000) }) { Value = _slopeGeometry.Description };

			FormInputs = new List<IFormInputViewModel>();

			// Only work plans and investigations show the create checkboxes; for other entity
			// types the numeric inputs are always shown.
			if (_entityType == EntityType.WorkPlan || _entityType == EntityType.Investigation)
			{
				// For "Start" the temporary-end checkbox comes first and the step starts as the
				// last one; InputPropertyChanged later sets IsLastStep to the opposite of that
				// checkbox.
				if (_slopeGeometryType == "Start")
				{
					FormInputs.Add(_createEndFormCheckboxViewModel);
					IsLastStep = true;
					await RaisePropertyChanged(nameof(IsLastStep));
				}

				FormInputs.Add(_createSlopeGeometryFormCheckboxViewModel);
			}

			// Values are preloaded before the angle and length handlers are attached, so the
			// stored height is shown as is rather than recomputed from angle and length.
			if (IsEditMode)
			{
				if (_slopeGeometry.Angle.HasValue) _angleFormNumber.Value = (double)_slopeGeometry.Angle.Value;
				if (_slopeGeometry.Length.HasValue) _lengthFormNumber.Value = (double)_slopeGeometry.Length.Value;
				if (_slopeGeometry.Height.HasValue) _heightFormNumber.Value = (double)_slopeGeometry.Height.Value;
				if (_slopeGeometry.Bearing.HasValue) _bearingFormNumber.Value = _slopeGeometry.Bearing.Value;
			}

			FormInputs.Add(_angleFormNumber);
			FormInputs.Add(_lengthFormNumber);
			FormInputs.Add(_bearingFormNumber);
			FormInputs.Add(_heightFormNumber);
			FormInputs.Add(_reviewRequiredForm);
			FormInputs.Add(_descriptionForm);

			// if angle or length changed compute the height
			_angleFormNumber.PropertyChanged += Attribute_PropertyChanged;
			_lengthFormNumber.PropertyChanged += Attribute_PropertyChanged;

			// Must run after FormInputs is fully built so that every input gets the edit flag and
			// the validity subscription.
			InitializeFormInputs();
		}
		
		public override void ViewAppeared()
		{
			base.ViewAppeared();
			// Hides the system back button so the user moves through the form with the Previous
			// and Next commands instead.
			SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
		}

		#region Private methods
		/// <summary>
		/// Detaching before attaching keeps a repeated call from subscribing InputPropertyChanged
		/// twice to the same input.
		/// </summary>
		private void InitializeFormInputs()
		{
			// Unsubscribe
			if (FormInputs != null)
			{
				foreach (var formInput in FormInputs)
				{
					formInput.PropertyChanged -= InputPropertyChanged;
				}
			}
			
			foreach (var formInput in FormInputs)
			{
				// The height input is always read-only because its value is derived. The other
				// inputs follow IsEditing.
				formInput.IsEditing = formInput.AttributeName != $"{_slopeGeometryType} slope height (m)" && IsEditing;
				formInput.PropertyChanged += InputPropertyChanged;
			}
		}

		private bool IsValid()
		{
			// A null or empty list counts as valid, since All returns true for no elements.
			return FormInputs == null || FormInputs.All(input => input.IsValid);
		}

		private void InputPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (string.Equals(e.PropertyName, nameof(IFormInputViewModel.IsValid)))
			{
				NextCommand?.RaiseCanExecuteChanged();
				SaveCommand?.RaiseCanExecuteChanged();
			}

			// Matches the exact checkbox type, and fires for any property change on either
			// checkbox. Unchecked leaves only the create checkbox; checked restores the full field
			// list. The rebuilt list reuses the same instances, so their subscriptions and edit
			// flags carry over.
			if (sender.GetType() == typeof(FormCheckboxViewModel))
			{
				FormInputs = !_createSlopeGeometryFormCheckboxViewModel.Value ? new List<IFormInputViewModel> { _createSlopeGeometryFormCheckboxViewModel } : new List<IFormInputViewModel> { _createSlopeGeometryFormCheckboxViewModel, _angleFormNumber, _lengthFormNumber, _bearingFormNumber, _heightFormNumber, _reviewRequiredForm, _descriptionForm };

				if (_slopeGeometryType == "Start")
				{
					FormInputs.Insert(0, _createEndFormCheckboxViewModel);
					IsLastStep = !_createEndFormCheckboxViewModel.Value;
					// The returned task is not awaited, so the notification is fire-and-forget
					// here.
					RaisePropertyChanged(nameof(IsLastStep));
				}
			}
		}

		private void Attribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Height is the vertical rise of a slope of the given length: length × sin(angle),
			// rounded to 2 decimals. For example, angle 30 and length 10 give 0.5 × 10 = 5. If
			// either value is missing, height is cleared to null.
			if (_angleFormNumber.Value.HasValue && _lengthFormNumber.Value.HasValue)
			{
				double angleInRadians = _angleFormNumber.Value.Value * Math.PI / 180;
				_heightFormNumber.Value = Math.Round(Math.Sin(angleInRadians) * _lengthFormNumber.Value.Value, 2);
			}
			else
			{
				_heightFormNumber.Value = null;
			}
		}

		private async Task PreviousAsync()
		{
			// Saving every visible input first lets each input's callback write into the geometry
			// or navigation parameters before the page handler receives the message.
			foreach (var formInput in FormInputs)
			{
				formInput.Save();
			}
			_messenger.Publish(new PreviousPageMessage(this));
		}

		private async Task NextAsync()
		{
			foreach (var formInput in FormInputs)
			{
				formInput.Save();
			}

			_messenger.Publish(new NextPageMessage(this));
		}

		private async Task SaveAsync()
		{
			foreach (var formInput in FormInputs)
			{
				formInput.Save();
			}

			_messenger.Publish(new SaveMessage(this));
		}

		/// <summary>
		/// Publishes without calling Save on any input, so edits made on this step are not pushed
		/// through the input callbacks.
		/// </summary>
		private async Task CancelAsync()
		{
			_messenger.Publish(new CancelFormMessage(this));
		}
		#endregion
	}
}
