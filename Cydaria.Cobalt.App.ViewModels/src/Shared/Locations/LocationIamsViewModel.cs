/*
 * Finds candidate IAMS network segments near a location through the snaps service, marks one as
 * current, copies its details onto the location and the graphics object, and lists every candidate
 * in a single-select grid. Initialize picks the starting coordinates and runs SnapToIamsAsync
 * once. After that, grid selections flow through ChangeSelection and CollectionChange into
 * ChangeCurrentSnappedPoint, which switches the current candidate only for permitted PageIndex and
 * Type pairs. Every change of candidate ends in AssignIamsDetails, which publishes a
 * DisplayGraphicsMessage. The form commands do nothing but publish page messages that carry this
 * view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Models.Points;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.App.ViewModels.Shared.Grids;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using Windows.UI.Core;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Locations
{
    public class LocationIamsViewModel : MvxViewModel
    {
        private readonly IMvxMessenger _messenger;
        private readonly ISnapsService _snapsService;

        private string _type;
        private LocationExtended _location;
        /// <summary>
        /// Created with the field so the constructor can subscribe to its PropertyChanged; with
        /// single selection, ChangeCurrentSnappedPoint only ever reads the first selected row.
        /// </summary>
        private GridViewModel _snapIamsPointsGridViewModel = new GridViewModel { SelectionMode = SelectionMode.Single };
        /// <summary>
        /// Starts empty and is replaced as a whole by the service result in SnapToIamsAsync; the
        /// code here flags one element with CurrentSnapPoint and clears the previous flag before
        /// setting another.
        /// </summary>
        private List<SnappedPointIams> _snappedPointsIams = new List<SnappedPointIams>();
        private NewObjectGraphics _newGraphics;

        /// <summary>
        /// Read together with Type in CanChangeCurrentSnappedPoint to decide whether grid
        /// selections may change the current candidate.
        /// </summary>
        private int _pageIndex;
        private IMvxAsyncCommand _previousCommand;
        private IMvxAsyncCommand _nextCommand;
        private IMvxAsyncCommand _saveCommand;
        private IMvxAsyncCommand _cancelCommand;


        #region Properties

        public string Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public LocationExtended Location
        {
            get => _location;
            private set => SetProperty(ref _location, value);
        }

        public GridViewModel SnapIamsPointsGridViewModel
        {
            get => _snapIamsPointsGridViewModel;
            set => SetProperty(ref _snapIamsPointsGridViewModel, value);
        }

        public List<SnappedPointIams> SnappedPointsIams
        {
            get => _snappedPointsIams;
            protected set => SetProperty(ref _snappedPointsIams, value);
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

        public IMvxAsyncCommand SaveCommand
        {
            get => _saveCommand;
            protected set => SetProperty(ref _saveCommand, value);
        }

        public IMvxAsyncCommand CancelCommand
        {
            get => _cancelCommand;
            protected set => SetProperty(ref _cancelCommand, value);
        }

        public bool IsFirstStep { get; protected set; }

        public bool IsLastStep { get; protected set; }

        public string FormTitle { get; protected set; }

        public string FormSubtitle { get; protected set; }

        #endregion


        #region Constructors

        /// <summary>
        /// Location is written to its field rather than through the property, so no change
        /// notification is raised for it during construction; Next and Save get IsValid as their
        /// can-execute check.
        /// </summary>
        public LocationIamsViewModel(LocationExtended location, IMvxMessenger messenger, ISnapsService snapsService,
            NewObjectGraphics newGraphics, int pageIndex, string pageTitle, string formSubtitle,
            bool isFirstStep = false, bool isLastStep = false)
        {
            _location = location;
            _messenger = messenger;
            _snapsService = snapsService;
            NewGraphics = newGraphics;
            FormTitle = pageTitle;
            FormSubtitle = formSubtitle;
            PageIndex = pageIndex;
            IsFirstStep = isFirstStep;
            IsLastStep = isLastStep;

            // The handler is attached to the grid held at construction; a grid assigned later
            // through the public setter does not get this subscription.
            SnapIamsPointsGridViewModel.PropertyChanged += ChangeSelection;
            // Sorts the grid rows by the Default column of SnappedPointIamsVisible.
            SnapIamsPointsGridViewModel.DefaultSortColumn = nameof(SnappedPointIamsVisible.Default);

            PreviousCommand = new MvxAsyncCommand(PreviousAsync);
            NextCommand = new MvxAsyncCommand(NextAsync, IsValid);
            SaveCommand = new MvxAsyncCommand(SaveAsync, IsValid);
            CancelCommand = new MvxAsyncCommand(CancelAsync);
        }

        #endregion


        #region Overridden methods

        public override async Task Initialize()
        {
            // check if SnapEastingOS and SnapNorthingOS are filled in
            // use SnapEastingOS and SnapNorthingOS to find IAMS segments
            // if not, use GpsEasting and GpsNorthing 
            var pickedPoint = new SimplePoint
            {
                GpsEasting = Location.SnapEastingOS ?? Location.GpsEasting.Value,
                GpsNorthing = Location.SnapNorthingOS ?? Location.GpsNorthing.Value
            };

            // Awaited so the candidates, the location details and the graphics are all in place
            // once Initialize completes.
            await SnapToIamsAsync(pickedPoint);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Shows the system back button whenever this view appears.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility = AppViewBackButtonVisibility.Visible;
        }

        #endregion


        #region Display

        /// <summary>
        /// Replaces the candidate list, picks the current one and rebuilds the grid rows; called
        /// only from Initialize.
        /// </summary>
        private async Task SnapToIamsAsync(SimplePoint pickedPoint)
        {
            SnappedPointsIams =
                await _snapsService.CreateSnapsIamsAsync(pickedPoint);

            // A saved manual override wins over the service's default; if the stored
            // NetworkSegmentIAMS is no longer among the new results, the default point is used.
            if (Location.ManualOverrideIAMS)
            {
                var overriddenSnapPoint = SnappedPointsIams.Find(s => s.NetworkSegmentIAMS == Location.NetworkSegmentIAMS)
                    ?? SnappedPointsIams.Find(s => s.DefaultSnapPoint);
                // This flag is what ChangeCurrentSnappedPoint looks up and clears when another
                // candidate is chosen.
                overriddenSnapPoint.CurrentSnapPoint = true;

                AssignIamsDetails(overriddenSnapPoint);
            }
            else
            {
                var snapPoint = SnappedPointsIams.Find(s => s.DefaultSnapPoint);
                snapPoint.CurrentSnapPoint = true;

                AssignIamsDetails(snapPoint);
            }

            // Each snapped point is wrapped as a grid row, and a new ObservableCollection is
            // assigned so the grid gets a fresh items source.
            var snapIamsPointsVisibles = SnappedPointsIams.Select(s => new SnappedPointIamsVisible(s)).ToList();
            SnapIamsPointsGridViewModel.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<SnappedPointIamsVisible>(snapIamsPointsVisibles);
        }

        private void ChangeSelection(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when the SelectedItems collection itself is replaced: it hooks that
            // collection's changes and applies the current selection at once.
            if (e.PropertyName == nameof(SnapIamsPointsGridViewModel.SelectedItems))
            {
                SnapIamsPointsGridViewModel.SelectedItems.CollectionChanged += CollectionChange;
                ChangeCurrentSnappedPoint();
            }
        }

        /// <summary>
        /// Fires whenever rows are added to or removed from the selection collection.
        /// </summary>
        private void CollectionChange(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ChangeCurrentSnappedPoint();
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so each line is one allowed pair: for example, Type
        /// "End" may change the candidate on page 1 or 5 but not on page 2, and "Intermediate" only
        /// on page 1.
        /// </summary>
        private bool CanChangeCurrentSnappedPoint()
        {
            return PageIndex == 2 && Type == "Start" ||
                PageIndex == 1 && Type == "Start" ||
                PageIndex == 1 && Type == "End" ||
                PageIndex == 5 && Type == "End" ||
                PageIndex == 2 && Type == "Mid" ||
                PageIndex == 1 && Type == "Mid" ||
                PageIndex == 1 && Type == "Intermediate";
        }

        private void ChangeCurrentSnappedPoint()
        {
            var selectedSnapPoints = SnapIamsPointsGridViewModel.SelectedItems.Cast<SnappedPointIamsVisible>().ToList();

            if (selectedSnapPoints.Count > 0 && CanChangeCurrentSnappedPoint())
            {
                // Grid rows are matched back to the snapped points by NetworkSegmentIAMS; a row
                // with no match leaves everything as it is.
                var snappedPoint = SnappedPointsIams.Find(point => point.NetworkSegmentIAMS == selectedSnapPoints[0].NetworkSegmentIams);

                if (snappedPoint != null)
                {
                    // The old flag is cleared before the new one is set, so picking the
                    // already-current segment leaves it flagged.
                    SnappedPointsIams.Find(point => point.CurrentSnapPoint).CurrentSnapPoint = false;
                    snappedPoint.CurrentSnapPoint = true;

                    AssignIamsDetails(snappedPoint);

                    // The rows are rebuilt from the updated points after every change.
                    var snapIamsPointsVisibles = SnappedPointsIams.Select(s => new SnappedPointIamsVisible(s)).ToList();
                    SnapIamsPointsGridViewModel.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<SnappedPointIamsVisible>(snapIamsPointsVisibles);
                }
            }
        }

        /// <summary>
        /// Copies the chosen candidate onto Location and NewGraphics. Choosing a non-default
        /// candidate sets ManualOverrideIAMS to true, which makes SnapToIamsAsync prefer that
        /// segment the next time it runs.
        /// </summary>
        private void AssignIamsDetails(SnappedPointIams snappedPointIams)
        {
            // if it's not the snap point we've snapped we've manually overriden
            Location.ManualOverrideIAMS = !snappedPointIams.DefaultSnapPoint;

            Location.NetworkSegmentIAMS = snappedPointIams.NetworkSegmentIAMS;
            Location.SnapEastingIAMS = snappedPointIams.GpsEasting;
            Location.SnapNorthingIAMS = snappedPointIams.GpsNorthing;
            Location.CarriagewayType = snappedPointIams.CarriagewayType;
            Location.CarriagewayDirection = snappedPointIams.CarriagewayDirection;
            Location.Road = snappedPointIams.Road;
            // Only the area's Id is stored on the location.
            Location.Area = snappedPointIams.Area.Id;
            NewGraphics.iamsSegment = snappedPointIams.Geometry;

            // Sent after every candidate assignment so listeners can redraw using the updated
            // NewGraphics.
            _messenger.Publish(new DisplayGraphicsMessage(this));
        }

        #endregion


        #region Form handling

        private bool IsValid()
        {
            // always valid since location has been picked in previous steps
            return true;
        }

        /// <summary>
        /// Each form command publishes its message with this view model as sender and awaits
        /// nothing.
        /// </summary>
        private async Task PreviousAsync()
        {
            _messenger.Publish(new PreviousPageMessage(this));
        }

        private async Task NextAsync()
        {
            _messenger.Publish(new NextPageMessage(this));
        }

        private async Task SaveAsync()
        {
            _messenger.Publish(new SaveMessage(this));
        }

        private async Task CancelAsync()
        {
            _messenger.Publish(new CancelFormMessage(this));
        }

        #endregion
    }
}
