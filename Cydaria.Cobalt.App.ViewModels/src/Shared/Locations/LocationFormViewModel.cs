/*
 * Runs one page of a multi-step location form. It builds the form inputs bound to a
 * LocationViewModel, then snaps the picked easting and northing to a network location. Assets snap
 * to OS network candidates fetched from the snaps service; items and slopes snap onto a parent
 * geometry string, and the results are written back into the location. Coordinate edits update the
 * location and redraw the shared NewObjectGraphics, while location changes push values back into
 * the coordinate inputs. Choosing another row in the snap-points grid swaps the current OS snap
 * point. Initialize must run before LocationViewModel raises property changes, because the
 * handlers read the inputs it creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Locations
{
    /// <summary>
    /// Page navigation, snap completion and graphics redraws are announced to the hosting form
    /// through IMvxMessenger messages that carry this instance.
    /// </summary>
    public class LocationFormViewModel : MvxViewModel
    {
        private readonly ISnapsService _snapsService;
        private readonly IMvxMessenger _messenger;
        private readonly GeometriesService _geometriesService;
        private readonly ConversionsService _conversionsService;
        private readonly PicklistsService _picklistsService;
        /// <summary>
        /// Raised from the catch block in SnapAsync so the view can show the exception text; the
        /// callback does nothing.
        /// </summary>
        private readonly MvxInteraction<InformationMessage> _informationInteraction = new MvxInteraction<InformationMessage>();
        private FormInputViewModel<string> _descriptionFormInput;
        private FormInputViewModel<string> _referenceNonGpsFormInput;
        private FormPicklistViewModel _referenceDirections;
        private FormNumberViewModel<double?> _roadChainageFormNumber;
        private FormNumberViewModel<double?> _referenceDistanceFormNumber;
        private FormNumberViewModel<double?> _gpsEastingFormNumber;
        private FormNumberViewModel<double?> _gpsNorthingFormNumber;
        /// <summary>
        /// Lists the OS snap candidates. Single selection means ChangeCurrentSnappedPoint only ever
        /// needs the first selected row.
        /// </summary>
        private GridViewModel _snapPointsGridViewModel = new GridViewModel
        {
            SelectionMode = SelectionMode.Single
        };

        private LocationViewModel _locationViewModel;
        /// <summary>
        /// Full candidate objects from the last SnapToOsAsync call. The grid shows
        /// SnappedPointOsVisible wrappers, and ChangeCurrentSnappedPoint maps a selected row back
        /// to an entry here by coordinates.
        /// </summary>
        private List<SnappedPointOs> _snappedPointsOs;
        /// <summary>
        /// Shared with the rest of the form and mutated in place by the Assign*Graphics methods; a
        /// DisplayGraphicsMessage or SnapMessage then tells listeners to redraw.
        /// </summary>
        private NewObjectGraphics _newGraphics;
        private List<IFormInputViewModel> _formInputs = new List<IFormInputViewModel>();
        /// <summary>
        /// The graphics methods read 1 as the start page and 3 or 4 as end pages. A value of 0 is
        /// paired with EditingLocation to tell which location is being edited.
        /// </summary>
        private int _pageIndex;
        private IMvxAsyncCommand _snapCommand;
        private IMvxAsyncCommand _previousCommand;
        private IMvxAsyncCommand _nextCommand;
        private IMvxAsyncCommand _cancelCommand;
        private bool _isEditing;
        private bool _canSnap;
        private bool _canNext;
        public EntityType EntityType { get; set; }
        public string ParentGeometry { get; set; }
        /// <summary>
        /// Added to the chainage returned by a geometry snap; null leaves the snapped chainage
        /// unchanged.
        /// </summary>
        public int? ChainageToAdd { get; set; }
        /// <summary>
        /// For non-asset entities, this decides whether the snap button is shown and whether Next
        /// is allowed without snapping.
        /// </summary>
        public bool ParentHasEndLocation { get; set; } = true;

        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        public LocationViewModel LocationViewModel
        {
            get => _locationViewModel;
            private set => SetProperty(ref _locationViewModel, value);
        }

        public GridViewModel SnapPointsGridViewModel
        {
            get => _snapPointsGridViewModel;
            set => SetProperty(ref _snapPointsGridViewModel, value);
        }

        public List<SnappedPointOs> SnappedPointsOs
        {
            get => _snappedPointsOs;
            protected set => SetProperty(ref _snappedPointsOs, value);
        }

        public NewObjectGraphics NewGraphics
        {
            get => _newGraphics;
            protected set => SetProperty(ref _newGraphics, value);
        }

        public int PageIndex
        {
            get => _pageIndex;
            set => SetProperty(ref _pageIndex, value);
        }

        public List<IFormInputViewModel> FormInputs
        {
            get => _formInputs;
            protected set => SetProperty(ref _formInputs, value);
        }
        public IMvxAsyncCommand SnapCommand
        {
            get => _snapCommand;
            protected set => SetProperty(ref _snapCommand, value);
        }

        public IMvxAsyncCommand PreviousCommand
        {
            get => _previousCommand;
            protected set => SetProperty(ref _previousCommand, value);
        }
        public IMvxAsyncCommand NextCommand
        {
            get => _nextCommand;
            protected set => SetProperty(ref _nextCommand, value);
        }
        public IMvxAsyncCommand CancelCommand
        {
            get => _cancelCommand;
            protected set => SetProperty(ref _cancelCommand, value);
        }
        /// <summary>
        /// Pushes the flag to every existing input, so toggling it switches the whole form between
        /// editable and read-only.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                SetProperty(ref _isEditing, value);
                if (FormInputs != null)
                    foreach (var input in FormInputs)
                        input.IsEditing = value;
            }
        }

        public bool CanSnap
        {
            get => _canSnap;
            set => SetProperty(ref _canSnap, value);
        }
        /// <summary>
        /// Combined with input validity in IsValid. NextCommand only re-queries it when
        /// RaiseCanExecuteChanged is called, which SnapAsync and InputPropertyChanged do.
        /// </summary>
        public bool CanNext
        {
            get => _canNext;
            protected set => SetProperty(ref _canNext, value);
        }
        public bool ShowSnap { get; set; }
        public bool IsFirstStep { get; protected set; }
        public bool IsOffNetwork { get; set; }
        public bool IsLocatedByMidPoint { get; set; }

        public string FormTitle { get; protected set; }
        public string FormSubtitle { get; protected set; }
        public string EditingLocation { get; protected set; }

        /// <summary>
        /// Only stores state and wires handlers. Inputs are created later in Initialize, and the
        /// location, graphics and page index go straight into their backing fields, so no
        /// PropertyChanged fires for them here.
        /// </summary>
        public LocationFormViewModel(ISnapsService snapsService,
            PicklistsService picklistsService,
            IMvxMessenger messenger,
            LocationViewModel locationViewModel,
            EntityType entityType,
            NewObjectGraphics newGraphics,
            int pageIndex,
            string pageTitle,
            string formSubtitle,
            string geometry = null,
            int? chainageToAdd = default,
            bool isFirstStep = false,
            bool isOffNetwork = false,
            bool parentHasEndLocation = true,
            string editingLocation = null,
            bool isForEditForm = false,
            string type = null,
            bool canSnap = false)
        {
            _snapsService = snapsService;
            _picklistsService = picklistsService;
            _messenger = messenger;
            _geometriesService = new GeometriesService();
            _conversionsService = new ConversionsService();

            FormTitle = pageTitle;
            FormSubtitle = formSubtitle;
            IsFirstStep = isFirstStep;
            IsOffNetwork = isOffNetwork;
            ParentHasEndLocation = parentHasEndLocation;
            // Edit forms pass the location kind in type; otherwise editingLocation is used. Null
            // means a new object, which the graphics methods treat by clearing the offset.
            EditingLocation = isForEditForm ? type : editingLocation;
            CanSnap = canSnap;

            IsEditing = true;
            // Assets show the snap action only when on the network. Other entities show it only
            // when the parent has an end location to snap against.
            ShowSnap = entityType == EntityType.Asset ? !IsOffNetwork : parentHasEndLocation;
            ParentGeometry = geometry;
            ChainageToAdd = chainageToAdd;
            EntityType = entityType;
            _locationViewModel = locationViewModel;
            _newGraphics = newGraphics;
            _pageIndex = pageIndex;

            // Subscribed before Initialize creates the coordinate inputs, which the handler reads.
            LocationViewModel.PropertyChanged += LocationViewModel_PropertyChanged;
            SnapPointsGridViewModel.PropertyChanged += ChangeSelection;
            SnapPointsGridViewModel.DefaultSortColumn = "Default";

            SnapCommand = new MvxAsyncCommand(() => SnapAsync());
            PreviousCommand = new MvxAsyncCommand(PreviousAsync);
            // IsValid gates Next on both input validity and CanNext.
            NextCommand = new MvxAsyncCommand(NextAsync, IsValid);
            CancelCommand = new MvxAsyncCommand(CancelAsync);
        }

        /// <summary>
        /// When editing an existing on-network location, an initial snap restores the stored snap
        /// selection, and any manual override chosen earlier. Off-network edits only re-enable the
        /// snap action.
        /// </summary>
        public override async Task Initialize()
        {
            if (EditingLocation != null)
            {
                if (!IsOffNetwork)
                    await SnapAsync(true);
                else
                    CanSnap = true;
            }

            // Easting and northing accept whole numbers from 0 to 700000. Each setter lambda
            // writes the value back to LocationViewModel as a decimal, and the label is prefixed
            // with the location type.
            _gpsEastingFormNumber = new FormNumberViewModel<double?>($"{LocationViewModel.Type} easting", true,
                (value) => { LocationViewModel.GpsEasting = (decimal?)value; },
                new List<ValidationAttribute>
                {
                    new RangeAttribute(0d, 700000d)
                })
            {
                // The location holds decimals while the input works in doubles, so null is carried
                // through explicitly.
                Value = LocationViewModel.GpsEasting.HasValue ? (double?)LocationViewModel.GpsEasting.Value : null,
                FractionDigits = 0
            };

            _gpsNorthingFormNumber = new FormNumberViewModel<double?>($"{LocationViewModel.Type} northing", true,
                (value) => { LocationViewModel.GpsNorthing = (decimal?)value; },
                new List<ValidationAttribute>
                {
                    new RangeAttribute(0d, 700000d)
                })
            {
                Value = LocationViewModel.GpsNorthing.HasValue ? (double?)LocationViewModel.GpsNorthing.Value : null,
                FractionDigits = 0
            };

            // An optional free-text description, limited to 2000 characters by validation.
            _descriptionFormInput = new FormInputViewModel<string>(
                "Description",
                false,
                (value) =>
                {
                    LocationViewModel.Description = value;
                },
                new List<ValidationAttribute>
                {
                    new StringLengthAttribute(2000)
                })
            {
                Value = LocationViewModel.Description
            };

            _referenceNonGpsFormInput = new FormInputViewModel<string>($"{LocationViewModel.Type} ref point",
                false,
                (value) =>
                {
                    LocationViewModel.ReferenceNonGps = value;
                },
                new List<ValidationAttribute>
                {
                    new StringLengthAttribute(200)
                })
            {
                Value = LocationViewModel.ReferenceNonGps
            };

            // Options come from the picklists service under the ReferenceDirectionUnits group
            // name.
            _referenceDirections = new FormPicklistViewModel(
                LocationsPicklistGroup.ReferenceDirectionUnits.ToString(),
                _picklistsService,
                $"Measured direction from ref point to {LocationViewModel.Type}",
                false,
                (value) =>
                {
                    LocationViewModel.ReferenceDirection = value;
                })
            {
                Value = LocationViewModel.ReferenceDirection
            };

            // Reference distance and road chainage take 0 to 99999 metres with one decimal place.
            _referenceDistanceFormNumber = new FormNumberViewModel<double?>($"Distance from ref point to {LocationViewModel.Type} (m)", false,
                             (value) => { LocationViewModel.ReferenceDistance = (decimal?)value; },
                             new List<ValidationAttribute>
                             {
                    new RangeAttribute(0d, 99999d)
                             })
            {
                Value = LocationViewModel.ReferenceDistance.HasValue ? (double?)LocationViewModel.ReferenceDistance.Value : null,
                FractionDigits = 1
            };

            _roadChainageFormNumber = new FormNumberViewModel<double?>($"Measured chainage to {LocationViewModel.Type} (m)", false,
                             (value) => { LocationViewModel.RoadChainage = (decimal?)value; },
                             new List<ValidationAttribute>
                             {
                    new RangeAttribute(0d, 99999d)
                             })
            {
                Value = LocationViewModel.RoadChainage.HasValue ? (double?)LocationViewModel.RoadChainage.Value : null,
                FractionDigits = 1
            };

            // Only the coordinate inputs get this handler, so only easting or northing edits
            // trigger a redraw.
            _gpsEastingFormNumber.PropertyChanged += Attribute_PropertyChanged;
            _gpsNorthingFormNumber.PropertyChanged += Attribute_PropertyChanged;

            // Every input here is saved by Previous and Next and counts towards IsValid.
            FormInputs = new List<IFormInputViewModel>
            {
                _gpsEastingFormNumber,
                _gpsNorthingFormNumber,
                _descriptionFormInput,
                _referenceNonGpsFormInput,
                _referenceDirections,
                _referenceDistanceFormNumber,
                _roadChainageFormNumber,
            };

            // Hooks validity changes after FormInputs has been replaced, so Next re-evaluates when
            // any input becomes valid or invalid.
            InitializeFormInputs();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Hides the system back button for the current view while this page is shown.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Collapsed;
        }

        /// <summary>
        /// Unsubscribes before subscribing, so calling this again does not attach
        /// InputPropertyChanged twice to the same input.
        /// </summary>
        private void InitializeFormInputs()
        {
            if (FormInputs != null)
            {
                foreach (var input in FormInputs)
                    input.PropertyChanged -= InputPropertyChanged;
            }

            foreach (var input in FormInputs)
            {
                input.IsEditing = IsEditing;
                input.PropertyChanged += InputPropertyChanged;
            }
        }

        /// <summary>
        /// Only validity changes affect whether Next may run.
        /// </summary>
        private void InputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(IFormInputViewModel.IsValid)))
                NextCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// An empty or null input list counts as valid, so the result then depends on CanNext
        /// alone.
        /// </summary>
        private bool IsValid() =>
            (FormInputs == null || FormInputs.All(input => input.IsValid)) && CanNext;

        /// <summary>
        /// Mirrors external coordinate changes, such as a point picked on the map, into the inputs.
        /// Setting an input's Value raises its PropertyChanged, which also runs
        /// Attribute_PropertyChanged.
        /// </summary>
        private void LocationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LocationViewModel.GpsEasting))
            {
                _gpsEastingFormNumber.Value = LocationViewModel.GpsEasting.HasValue ? (double?)LocationViewModel.GpsEasting.Value : null;
            }

            if (e.PropertyName == nameof(LocationViewModel.GpsNorthing))
            {
                _gpsNorthingFormNumber.Value = LocationViewModel.GpsNorthing.HasValue ? (double?)LocationViewModel.GpsNorthing.Value : null;
            }

            // Once both coordinates exist, an on-network asset gets CanNext false but CanSnap
            // true, so it must be snapped before continuing. An off-network asset may continue at
            // once.
            if (_gpsEastingFormNumber.Value != null && _gpsNorthingFormNumber.Value != null)
            {
                CanNext = EntityType == EntityType.Asset ? IsOffNetwork : !ParentHasEndLocation;
                CanSnap = true;
            }
        }

        private void Attribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A NaN value, for example from an emptied number box, is treated like a missing
            // coordinate, so nothing is updated until both values are real numbers.
            if (e.PropertyName == nameof(FormNumberViewModel<double>.Value) ||
                e.PropertyName == nameof(FormNumberViewModel<double>.Value))
            {
                if (_gpsEastingFormNumber.Value != null && !double.IsNaN((double)_gpsEastingFormNumber.Value))
                {
                    if (_gpsNorthingFormNumber.Value != null && !double.IsNaN((double)_gpsNorthingFormNumber.Value))
                    {
                        // We can snap and go to the next step as coordinates are updated. 
                        CanNext = EntityType == EntityType.Asset ? IsOffNetwork : !ParentHasEndLocation;
                        CanSnap = true;

                        var point = new SimplePoint
                        {
                            GpsEasting = (decimal?)_gpsEastingFormNumber.Value,
                            GpsNorthing = (decimal?)_gpsNorthingFormNumber.Value
                        };

                        // SnapAsync reads its picked point from Location, so this keeps the next
                        // snap in step with the typed coordinates.
                        _locationViewModel.Location.GpsEasting = (decimal?)_gpsEastingFormNumber.Value;
                        _locationViewModel.Location.GpsNorthing = (decimal?)_gpsNorthingFormNumber.Value;

                        // No candidates are passed, so for assets the candidate list in the
                        // graphics is cleared until the next snap.
                        AssignGraphics(point);

                        _messenger.Publish(new DisplayGraphicsMessage(this));
                    }
                }
            }
        }

        /// <summary>
        /// When the grid replaces its SelectedItems collection, the handler subscribes to the new
        /// collection and re-applies the selection at once.
        /// </summary>
        private void ChangeSelection(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItems")
            {
                SnapPointsGridViewModel.SelectedItems.CollectionChanged += CollectionChange;
                ChangeCurrentSnappedPoint();
            }
        }

        private void CollectionChange(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ChangeCurrentSnappedPoint();
        }

        /// <summary>
        /// Switching snap candidates is allowed only on the start page (1) or the end page (4), and
        /// only when the location type matches that page.
        /// </summary>
        private bool CanChangeCurrentSnappedPoint()
            => (PageIndex == 1 && LocationViewModel.Type == "Start") ||
            (PageIndex == 4 && LocationViewModel.Type == "End");

        /// <summary>
        /// Finds the candidate whose coordinates, rounded to whole numbers, equal the selected
        /// row's. Math.Round on decimal rounds half to even, so both 452301.5 and 452302.5 match a
        /// row easting of 452302.
        /// </summary>
        private void ChangeCurrentSnappedPoint()
        {
            var selectedSnapPoints = SnapPointsGridViewModel.SelectedItems.Cast<SnappedPointOsVisible>().ToList();

            if (selectedSnapPoints.Count > 0 && CanChangeCurrentSnappedPoint())
            {
                var newSnappedPointOsMatch = SnappedPointsOs.FirstOrDefault(point =>
                    (Math.Round((decimal)point.GpsEasting) == selectedSnapPoints[0].GpsEasting)
                        && (Math.Round((decimal)point.GpsNorthing) == selectedSnapPoints[0].GpsNorthing));

                if (newSnappedPointOsMatch != null)
                {
                    // Update Snap selection
                    SnappedPointsOs.Find(point => point.CurrentSnapPoint).CurrentSnapPoint = false;
                    newSnappedPointOsMatch.CurrentSnapPoint = true;

                    // Because the chosen candidate may not be the default, this can set
                    // ManualOverrideOS, which a later initial snap uses to reselect the same
                    // segment.
                    AssignOsDetails(newSnappedPointOsMatch);

                    // Update dataGrid Selection
                    var newSnappedPointsOsVisible = SnappedPointsOs.Select(s => new SnappedPointOsVisible(s)).ToList();
                    // Rows are rebuilt from SnappedPointsOs so the grid reflects the new current
                    // flags.
                    SnapPointsGridViewModel.ItemsSource = new ObservableCollection<SnappedPointOsVisible>(newSnappedPointsOsVisible);

                    var pickedPoint = new SimplePoint
                    {
                        GpsEasting = _locationViewModel.Location.GpsEasting,
                        GpsNorthing = _locationViewModel.Location.GpsNorthing
                    };

                    // The picked point is taken from the stored location, not from the inputs, and
                    // the full candidate list is redrawn with the new current point.
                    AssignGraphics(pickedPoint, SnappedPointsOs);

                    _messenger.Publish(new DisplayGraphicsMessage(this));

                }
            }
        }

        /// <summary>
        /// Copies the chosen candidate into the location. ManualOverrideOS records that the user
        /// chose something other than the default candidate.
        /// </summary>
        private void AssignOsDetails(SnappedPointOs snappedPointOs)
        {
            _locationViewModel.Location.ManualOverrideOS = !snappedPointOs.DefaultSnapPoint;
            _locationViewModel.Location.NetworkSegmentOS = snappedPointOs.NetworkSegmentOS;
            _locationViewModel.Location.SnapEastingOS = snappedPointOs.GpsEasting;
            _locationViewModel.Location.SnapNorthingOS = snappedPointOs.GpsNorthing;
        }

        /// <summary>
        /// Assets snap to OS candidates, while items, slopes and slope items snap to the parent
        /// geometry. Any other entity type snaps nothing but still gets the flag updates below. If
        /// anything throws, the message is shown and CanSnap and CanNext stay as they were.
        /// </summary>
        private async Task SnapAsync(bool isInitialSnap = false)
        {
            var pickedPoint = new SimplePoint
            {
                GpsEasting = _locationViewModel.Location.GpsEasting,
                GpsNorthing = _locationViewModel.Location.GpsNorthing
            };

            try
            {
                switch (EntityType)
                {
                    case EntityType.Asset:
                        await SnapToOsAsync(pickedPoint, isInitialSnap);
                        break;

                    case EntityType.Item:
                    case EntityType.Slope:
                    case EntityType.SlopeItem:
                        SnapToGeometry(pickedPoint, ParentGeometry, isInitialSnap);
                        break;
                }

                // After a snap, the action is spent until the coordinates change again, and Next
                // is allowed.
                CanSnap = false;
                CanNext = true;

                NextCommand?.RaiseCanExecuteChanged();

                // For geometry snaps this is the second SnapMessage, following the one
                // SnapToGeometry sends.
                _messenger.Publish(new SnapMessage(this));
            }
            catch (Exception e)
            {
                var message = new InformationMessage
                {
                    Message = e.Message,
                    Callback = () => { }
                };

                _informationInteraction.Raise(message);
            }
        }

        /// <summary>
        /// If the service returns no default candidate, nothing is marked current, the grid is not
        /// refreshed and the graphics are left alone.
        /// </summary>
        private async Task SnapToOsAsync(SimplePoint pickedPoint, bool isInitialSnap = false)
        {
            SnappedPointsOs = await _snapsService.CreateSnapsOsAsync(pickedPoint);

            var defaultSnapPoint = SnappedPointsOs.Find(s => s.DefaultSnapPoint);

            if (defaultSnapPoint != null)
            {
                // When an edit starts with a stored manual override, the saved segment is
                // reselected instead of the default. If no candidate with that NetworkSegmentOS
                // is still returned, the default point is used instead.
                if (isInitialSnap && LocationViewModel.Location.ManualOverrideOS)
                {
                    // Manual override exists for this location - set the chosen snap point
                    var chosenSnapPoint = SnappedPointsOs.Find(s =>
                        s.NetworkSegmentOS == LocationViewModel.Location.NetworkSegmentOS) ?? defaultSnapPoint;

                    chosenSnapPoint.CurrentSnapPoint = true;
                    AssignOsDetails(chosenSnapPoint);
                }
                else
                {
                    defaultSnapPoint.CurrentSnapPoint = true;
                    AssignOsDetails(defaultSnapPoint);
                }

                // The grid rows are wrappers built from the candidates after the current flag has
                // been set.
                var snappedPointVisibles = SnappedPointsOs.Select(s => new SnappedPointOsVisible(s)).ToList();

                SnapPointsGridViewModel.ItemsSource = new ObservableCollection<SnappedPointOsVisible>(snappedPointVisibles);

                // isInitialSnap is passed on so the graphics do not mark the page as active while
                // an edit is only being restored.
                AssignGraphics(pickedPoint, SnappedPointsOs, null, isInitialSnap);
            }
        }

        /// <summary>
        /// Skipped when either coordinate is missing; SnapAsync still sets its flags afterwards.
        /// The parent geometry string is converted by the conversions service and wrapped in an
        /// Offset for the snap parameters.
        /// </summary>
        private void SnapToGeometry(SimplePoint pickedPoint, string parentGeometry, bool isInitialSnap = false)
        {
            if (pickedPoint.GpsEasting != null && pickedPoint.GpsNorthing != null)
            {
                // Parent is a geometry - use that to locate
                var parameters = new CreateGeometrySnapParameters
                {
                    PickedPoint = pickedPoint,
                    Geometry = new Offset
                    {
                        Geometry = _conversionsService.GetGeometryFromString(parentGeometry)
                    },
                };

                var pointChainage = _geometriesService.CreateGeometrySnap(parameters);

                _locationViewModel.Location.SnapEastingOS = pointChainage.GpsEasting;
                _locationViewModel.Location.SnapNorthingOS = pointChainage.GpsNorthing;
                // For example, a snapped chainage of 120.5 with ChainageToAdd 30 stores 150.5;
                // with ChainageToAdd null it stores 120.5.
                _locationViewModel.Location.Chainage = ChainageToAdd == null
                    ? pointChainage.Chainage
                    : pointChainage.Chainage + ChainageToAdd;
                AssignGraphics(pickedPoint, null, pointChainage, isInitialSnap);

                _messenger.Publish(new SnapMessage(this));
            }
        }

        /// <summary>
        /// Slopes ignore isInitialSnap, and unlisted entity types leave the graphics untouched.
        /// </summary>
        private void AssignGraphics(SimplePoint pickedPoint, List<SnappedPointOs> snappedPoints = null, SnappedPoint snappedPoint = null, bool isInitialSnap = false)
        {
            switch (EntityType)
            {
                case EntityType.Asset:
                    AssignAssetGraphics(pickedPoint, snappedPoints, isInitialSnap);
                    break;

                case EntityType.Item:
                case EntityType.SlopeItem:
                    AssignItemGraphics(pickedPoint, snappedPoint, isInitialSnap);
                    break;

                case EntityType.Slope:
                    AssignSlopeGeometryGraphics(pickedPoint, snappedPoint);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Page 1, or page 0 while editing Start, fills the start fields; pages 3 and 4, or page 0
        /// while editing End, fill the end fields. Only the candidate list is drawn, never a single
        /// snapped point, and off-network assets get no candidates. Other page and edit
        /// combinations change nothing except the offset rule below.
        /// </summary>
        private void AssignAssetGraphics(SimplePoint pickedPoint, List<SnappedPointOs> snappedPoints = null, bool isInitialSnap = false)
        {
            if ((PageIndex == 1) || (PageIndex == 0 && EditingLocation == "Start"))
            {
                // Marked as the active page unless this is the initial snap that restores an edit.
                _newGraphics.isStartLocationPage = !isInitialSnap;
                _newGraphics.isEndLocationPage = false;
                _newGraphics.startPickedPoint = pickedPoint;
                _newGraphics.startSnappedPoint = null;
                _newGraphics.possibleStartSnappedPoints = IsOffNetwork ? null : snappedPoints;
            }
            else if (PageIndex == 3 || PageIndex == 4
                || (PageIndex == 0 && EditingLocation == "End"))
            {
                _newGraphics.isStartLocationPage = false;
                _newGraphics.isEndLocationPage = !isInitialSnap;
                _newGraphics.endPickedPoint = pickedPoint;
                _newGraphics.endSnappedPoint = null;
                _newGraphics.possibleEndSnappedPoints = IsOffNetwork ? null : snappedPoints;
            }

            // For a new object, any offset left in the shared graphics is cleared.
            if (EditingLocation == null) _newGraphics.offset = null;
        }

        /// <summary>
        /// Without mid-point location, the start branch takes precedence; any other page 0 falls to
        /// the end branch. An on-network item on page 2 matches neither branch and only has its mid
        /// points cleared. With mid-point location, only page 1, or page 0 while editing Mid, draws
        /// the mid point and clears start and end.
        /// </summary>
        private void AssignItemGraphics(SimplePoint pickedPoint, SnappedPoint snappedPoint = null, bool isInitialSnap = false)
        {
            if (!IsLocatedByMidPoint)
            {
                _newGraphics.midPickedPoint = null;
                _newGraphics.midSnappedPoint = null;

                if ((PageIndex == 1)
                    || (PageIndex == 0 && EditingLocation == "Start"))
                {
                    _newGraphics.isStartLocationPage = !isInitialSnap;
                    _newGraphics.isMidLocationPage = false;
                    _newGraphics.isEndLocationPage = false;
                    _newGraphics.startPickedPoint = pickedPoint;
                    _newGraphics.startSnappedPoint = snappedPoint;
                }
                else if (PageIndex == 0
                    || (PageIndex == 2 && IsOffNetwork && EditingLocation == "End")
                    || (PageIndex == 3 && (IsOffNetwork || EditingLocation == "End"))
                    || (PageIndex == 4 && !IsOffNetwork))
                {
                    _newGraphics.isStartLocationPage = false;
                    _newGraphics.isMidLocationPage = false;
                    _newGraphics.isEndLocationPage = !isInitialSnap;
                    _newGraphics.endPickedPoint = pickedPoint;
                    _newGraphics.endSnappedPoint = snappedPoint;
                }
            }
            else
            {
                if ((PageIndex == 1)
                    || (PageIndex == 0 && EditingLocation == "Mid"))
                {
                    _newGraphics.startPickedPoint = null;
                    _newGraphics.startSnappedPoint = null;
                    _newGraphics.endPickedPoint = null;
                    _newGraphics.endSnappedPoint = null;
                    _newGraphics.isStartLocationPage = false;
                    _newGraphics.isMidLocationPage = !isInitialSnap;
                    _newGraphics.isEndLocationPage = false;
                    _newGraphics.midPickedPoint = pickedPoint;
                    _newGraphics.midSnappedPoint = snappedPoint;
                }
            }

            if (EditingLocation == null) _newGraphics.offset = null;
        }

        /// <summary>
        /// Only page 0 draws a slope point, always as the active start page.
        /// </summary>
        private void AssignSlopeGeometryGraphics(SimplePoint pickedPoint, SnappedPoint snappedPoint = null)
        {
            if (PageIndex == 0)
            {
                _newGraphics.isStartLocationPage = true;
                _newGraphics.isMidLocationPage = false;
                _newGraphics.isEndLocationPage = false;
                _newGraphics.startPickedPoint = pickedPoint;
                _newGraphics.startSnappedPoint = snappedPoint;
            }
        }

        /// <summary>
        /// Saves every input first so the location holds the entered values before the page
        /// changes.
        /// </summary>
        private async Task PreviousAsync()
        {
            foreach (var input in FormInputs)
                input.Save();

            _messenger.Publish(new PreviousPageMessage(this));
        }

        /// <summary>
        /// Runs only when IsValid allows it. Each input is saved, then the hosting form is asked to
        /// move on.
        /// </summary>
        private async Task NextAsync()
        {
            foreach (var input in FormInputs)
                input.Save();

            _messenger.Publish(new NextPageMessage(this));
        }



        /// <summary>
        /// Unlike Previous and Next, this saves no inputs before publishing.
        /// </summary>
        private async Task CancelAsync()
        {
            _messenger.Publish(new CancelFormMessage(this));
        }
    }
}
