/*
 * Drives the step that links a new geotechnical asset, inventory item or condition item to the
 * network or to a parent geometry, and shows the chainages that result. The constructor keeps only
 * the entity that matches the entity type, wires a result view model whose chainage changes are
 * pushed into number inputs, and creates the commands. Initialize must run next to build those
 * inputs. LinkCommand gets center and buffer offsets from the offsets or geometries service,
 * writes them as strings onto the entity and into the shared graphics object, and then enables
 * saving. Navigation, saving, cancelling and redrawing happen only by publishing messages through
 * the messenger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Core;

using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Graphics;
using Cydaria.Cobalt.App.Models.Locations.NewLocation;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.Offsets;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.NewConditionItem;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.NewInventoryItem;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;

using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

using NetTopologySuite.Geometries;

using Environment = System.Environment;
using Math = System.Math;
using Location = Cydaria.Cobalt.SDK.Models.Network.Locations.Location;
using GeotechnicalAssetTypes = Cydaria.Cobalt.App.Models.GeotechnicalAssets.GeotechnicalAssetTypes;

namespace Cydaria.Cobalt.App.ViewModels.Shared.LinkLocations
{
    /// <summary>
    /// Form view model for the link step. Its state moves in one direction: picked locations go in,
    /// link results come out, and the results land on the entity, the locations and the result view
    /// model.
    /// </summary>
    public class LinkLocationsFormViewModel : MvxViewModel
    {
        private readonly IGeometriesService _geometriesService;
        private readonly IOffsetsService _offsetsService;
        private readonly IPicklistsService _picklistsService;
        private readonly IMvxMessenger _messenger;
        private readonly ConversionsService _conversionsService;

        /// <summary>
        /// Errors from linking reach the view through this interaction, as a message whose callback
        /// does nothing.
        /// </summary>
        private readonly MvxInteraction<InformationMessage> _informationInteraction =
            new MvxInteraction<InformationMessage>();

        // EntityType
        private readonly EntityType _entityType;

        // Location
        private readonly Location _startLocation;

        /// <summary>
        /// Only the mid-point path uses the mid location. The link methods overwrite the
        /// coordinates and chainage of all three locations with the values the service computed.
        /// </summary>
        private readonly Location _midLocation;
        private readonly Location _endLocation;

        // Graphics
        private readonly NewObjectGraphics _newGraphics;

        // Entity
        private readonly GeotechnicalAsset _geotechnicalAsset;

        /// <summary>
        /// Only the entity that matches _entityType is assigned in the constructor, so the others
        /// stay null. The link and save methods check for null to decide which item to update.
        /// </summary>
        private readonly InventoryItem _inventoryItem;
        private readonly ConditionItem _conditionItem;
        /// <summary>
        /// FormInputs holds the start and end chainage inputs. SecondaryFormInputs holds the
        /// optional mid chainage input and the length input. Only FormInputs counts in IsValid and
        /// receives IsEditing.
        /// </summary>
        private List<IFormInputViewModel> _formInputs = new List<IFormInputViewModel>();
        private List<IFormInputViewModel> _secondaryFormInputs = new List<IFormInputViewModel>();
        /// <summary>
        /// Starts as true, so linking is allowed before any length is entered. A length change that
        /// has a value sets it again.
        /// </summary>
        private bool _canLink = true;
        /// <summary>
        /// These chainage inputs mirror LinkLocationsResultViewModel in both directions: their
        /// onValueChange callbacks write to it, and LinkLocationsResultViewModel_Changed writes
        /// back into them.
        /// </summary>
        private FormNumberViewModel<int> _startChainageFormNumber;
        private FormNumberViewModel<int> _midChainageFormNumber;
        private FormNumberViewModel<int> _endChainageFormNumber;

        /// <summary>
        /// The length is nullable and limited to the range 0 to 100000. It feeds the mid-point link
        /// and, when the parent has no end location, the save.
        /// </summary>
        private FormNumberViewModel<double?> _lengthFormNumber;

        // Parameter
        private NewInventoryItemDetailsNavParamViewModel _inventoryItemParametersViewModel;

        private NewConditionItemDetailsNavParamViewModel _conditionItemParametersViewModel;

        private LinkLocationsResultViewModel? _linkLocationsResultViewModel;

        // Commands
        private IMvxAsyncCommand _checkboxCommand;

        private IMvxAsyncCommand _linkCommand;
        private IMvxAsyncCommand _previousCommand;
        private IMvxAsyncCommand _saveCommand;
        private IMvxAsyncCommand _cancelCommand;

        // Attributes
        public string? ParentGeometry { get; set; }

        /// <summary>
        /// Added to every chainage computed against a parent geometry. For example, a service
        /// chainage of 45.8 with ChainageToAdd 100 becomes 145 in the result view model.
        /// </summary>
        public int? ChainageToAdd { get; set; }

        /// <summary>
        /// When false, the mid chainage input is left out of the form, and a valid length alone can
        /// enable saving without a link.
        /// </summary>
        public bool ParentHasEndLocation { get; set; } = true;

        // Interaction
        public IMvxInteraction<InformationMessage> InformationInteraction => _informationInteraction;

        public NewInventoryItemDetailsNavParamViewModel InventoryItemParametersViewModel
        {
            get => _inventoryItemParametersViewModel;
            protected set => SetProperty(ref _inventoryItemParametersViewModel, value);
        }

        public NewConditionItemDetailsNavParamViewModel ConditionItemParametersViewModel
        {
            get => _conditionItemParametersViewModel;
            protected set => SetProperty(ref _conditionItemParametersViewModel, value);
        }

        public LinkLocationsResultViewModel? LinkLocationsResultViewModel
        {
            get => _linkLocationsResultViewModel;
            private set => SetProperty(ref _linkLocationsResultViewModel, value);
        }

        public List<IFormInputViewModel> FormInputs
        {
            get => _formInputs;
            protected set => SetProperty(ref _formInputs, value);
        }

        public List<IFormInputViewModel> SecondaryFormInputs
        {
            get => _secondaryFormInputs;
            protected set => SetProperty(ref _secondaryFormInputs, value);
        }

        public IMvxAsyncCommand? CheckboxCommand
        {
            get => _checkboxCommand;
            protected set => SetProperty(ref _checkboxCommand, value);
        }

        public IMvxAsyncCommand? LinkCommand
        {
            get => _linkCommand;
            protected set => SetProperty(ref _linkCommand, value);
        }

        public IMvxAsyncCommand? PreviousCommand
        {
            get => _previousCommand;
            protected set => SetProperty(ref _previousCommand, value);
        }

        public IMvxAsyncCommand? SaveCommand
        {
            get => _saveCommand;
            protected set => SetProperty(ref _saveCommand, value);
        }

        public IMvxAsyncCommand? CancelCommand
        {
            get => _cancelCommand;
            protected set => SetProperty(ref _cancelCommand, value);
        }

        /// <summary>
        /// The setter pushes the flag only to FormInputs. Secondary inputs get their editing state
        /// once, in InitializeFormInputs.
        /// </summary>
        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                SetProperty(ref _isEditing, value);
                if (FormInputs != null)
                {
                    foreach (var inputViewModel in FormInputs)
                    {
                        inputViewModel.IsEditing = value;
                    }
                }
            }
        }

        public bool CanLink
        {
            get => _canLink;
            set => SetProperty(ref _canLink, value);
        }

        public bool CanSave
        {
            get => _canSave;
            protected set => SetProperty(ref _canSave, value);
        }

        /// <summary>
        /// Offset and Geometry hold the buffer and center geometries from the last
        /// geotechnical-asset link. CheckboxChangedAsync writes them back when the alternative
        /// route is unticked.
        /// </summary>
        public Geometry Offset
        {
            get => _offset;
            protected set => SetProperty(ref _offset, value);
        }

        public Geometry Geometry
        {
            get => _geometry;
            protected set => SetProperty(ref _geometry, value);
        }

        /// <summary>
        /// These stay null when the offsets service returns no alternative route, and then
        /// ShowAlternativeRouteCheckBox is false.
        /// </summary>
        public Geometry AlternativeOffset
        {
            get => _alternativeOffset;
            protected set => SetProperty(ref _alternativeOffset, value);
        }

        public Geometry AlternativeGeometry
        {
            get => _alternativeGeometry;
            protected set => SetProperty(ref _alternativeGeometry, value);
        }

        public bool IsAlternativePathUsed
        {
            get => _isAlternativePathUsed;
            set => SetProperty(ref _isAlternativePathUsed, value);
        }

        /// <summary>
        /// This is computed, so setting the alternative geometries does not notify it.
        /// LinkOnOsAsync raises the change for it by hand once both are set.
        /// </summary>
        public bool ShowAlternativeRouteCheckBox => AlternativeGeometry != null && AlternativeOffset != null;

        /// <summary>
        /// Selects between the mid-point link and the start/end link for inventory and condition
        /// items.
        /// </summary>
        public bool IsLocatedByMidPoint
        {
            get => _isLocatedByMidPoint;
            set => SetProperty(ref _isLocatedByMidPoint, value);
        }

        /// <summary>
        /// Set by the length input's callback. The cast truncates, so 12.7 becomes 12.
        /// </summary>
        public int Length { get; set; }

        private bool _canSave;
        private Geometry _offset;
        private Geometry _geometry;
        private Geometry _alternativeOffset;
        private Geometry _alternativeGeometry;
        private bool _isEditing;
        private bool _isAlternativePathUsed;
        private bool _isLocatedByMidPoint;

        public bool IsFirstStep { get; set; }

        public string FormTitle { get; protected set; }

        public string FormSubtitle { get; protected set; }

        public LinkLocationsFormViewModel(IGeometriesService geometriesService, IOffsetsService offsetsService,
            IPicklistsService picklistsService, IMvxMessenger messenger, Location startLocation, Location midLocation,
            Location endLocation, NewObjectGraphics newGraphics, EntityType entityType, string pageTitle,
            string formSubtitle, GeotechnicalAsset? geotechnicalAsset = default, InventoryItem? inventoryItem = default,
            ConditionItem? conditionItem = default, string? parentGeometry = default, int? chainageToAdd = default,
            bool parentHasEndLocation = true)
        {
            // Only ConversionsService is created here; the other services come in as parameters.
            _geometriesService = geometriesService;
            _offsetsService = offsetsService;
            _picklistsService = picklistsService;
            _conversionsService = new ConversionsService();

            _messenger = messenger;

            _startLocation = startLocation;
            _midLocation = midLocation;
            _endLocation = endLocation;

            _newGraphics = newGraphics;

            _entityType = entityType;

            ChainageToAdd = chainageToAdd;

            ParentGeometry = parentGeometry;

            FormTitle = pageTitle;
            FormSubtitle = formSubtitle;

            ParentHasEndLocation = parentHasEndLocation;

            // Any other entity type leaves all three entity fields null.
            switch (_entityType)
            {
                case EntityType.GeotechnicalAsset:
                    _geotechnicalAsset = geotechnicalAsset!;
                    break;
                case EntityType.InventoryItem:
                    _inventoryItem = inventoryItem!;
                    ParentGeometry = parentGeometry;
                    break;
                case EntityType.ConditionItem:
                    _conditionItem = conditionItem!;
                    ParentGeometry = parentGeometry;
                    break;
            }

            // The result view model starts from an empty result. Its chainage changes go to the
            // form numbers, which exist only after Initialize. Initialize must therefore run
            // before any chainage on it is set.
            _linkLocationsResultViewModel = new LinkLocationsResultViewModel(new LinkLocationsResult());
            _linkLocationsResultViewModel.PropertyChanged += LinkLocationsResultViewModel_Changed;

            // FormInputs is still empty here, so only the flag is stored.
            IsEditing = false;

            CheckboxCommand = new MvxAsyncCommand(() => CheckboxChangedAsync());

            LinkCommand = new MvxAsyncCommand(() => LinkAsync());
            PreviousCommand = new MvxAsyncCommand(() => PreviousAsync());
            // SaveCommand can run only while IsValid holds. InputPropertyChanged and LinkAsync
            // call RaiseCanExecuteChanged so the view checks again.
            SaveCommand = new MvxAsyncCommand(() => SaveAsync(), () => IsValid());
            CancelCommand = new MvxAsyncCommand(() => CancelAsync());
        }

        /// <summary>
        /// Copies a changed chainage from the result view model into the matching form number. Each
        /// property name is tested on its own, so only the changed chainage is touched.
        /// </summary>
        private void LinkLocationsResultViewModel_Changed(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LinkLocationsResultViewModel.StartChainage))
            {
                _startChainageFormNumber.Value = LinkLocationsResultViewModel!.StartChainage;
            }

            if (e.PropertyName == nameof(LinkLocationsResultViewModel.MidChainage))
            {
                _midChainageFormNumber.Value = LinkLocationsResultViewModel!.MidChainage;
            }

            if (e.PropertyName == nameof(LinkLocationsResultViewModel.EndChainage))
            {
                _endChainageFormNumber.Value = LinkLocationsResultViewModel!.EndChainage;
            }
        }

        /// <summary>
        /// Builds the three chainage inputs from the result view model's current values and the
        /// required length input. It prefills the length from whichever item exists, then splits
        /// the inputs into primary and secondary lists before hooking up validation handlers.
        /// </summary>
        public async Task Initialize()
        {
            // The callbacks cast the entered value to int, so clearing an input sends no null
            // chainage to the result view model.
            _startChainageFormNumber = new FormNumberViewModel<int>(displayAttributeName: "Start chainage",
                isRequired: false, onValueChange: value => { _linkLocationsResultViewModel!.StartChainage = (int)value!; }, validations: null)
            {
                Value = _linkLocationsResultViewModel!.StartChainage, FractionDigits = 0
            };

            _midChainageFormNumber = new FormNumberViewModel<int>(displayAttributeName: "Mid chainage",
                isRequired: false, onValueChange: value => { _linkLocationsResultViewModel!.MidChainage = (int)value!; }, validations: null)
            {
                Value = _linkLocationsResultViewModel!.MidChainage, FractionDigits = 0
            };

            _endChainageFormNumber = new FormNumberViewModel<int>(displayAttributeName: "End chainage",
                isRequired: false, onValueChange: value => { _linkLocationsResultViewModel!.EndChainage = (int)value!; }, validations: null)
            {
                Value = _linkLocationsResultViewModel!.EndChainage, FractionDigits = 0
            };

            _lengthFormNumber = new FormNumberViewModel<double?>(displayAttributeName: "Length",
                isRequired: true, onValueChange: value => { Length = (int)value!; },
                validations: new List<ValidationAttribute> { new RangeAttribute(0d, 100000d) })
            {
                FractionDigits = 0
            };

            // At most one of the two items is set, because the constructor assigns only the one
            // that matches the entity type. The length therefore comes from a single source.
            if (_inventoryItem != null)
            {
                if (_inventoryItem.ItemLength != null)
                {
                    _lengthFormNumber.Value = (double)_inventoryItem.ItemLength;
                }
            }

            if (_conditionItem != null)
            {
                if (_conditionItem.ItemLength != null)
                {
                    _lengthFormNumber.Value = (double)_conditionItem.ItemLength;
                }
            }

            // This handler is attached only after the prefill above, so a prefilled length does
            // not by itself change CanLink or CanSave.
            _lengthFormNumber.PropertyChanged += Attribute_PropertyChanged;

            FormInputs = new List<IFormInputViewModel>()
            {
                _startChainageFormNumber, _endChainageFormNumber,
            };

            SecondaryFormInputs = new List<IFormInputViewModel>()
            {
                _lengthFormNumber
            };

            // With an end location the order is mid chainage then length, because Insert at index
            // 0 puts the mid input first.
            if (ParentHasEndLocation)
            {
                SecondaryFormInputs.Insert(0, _midChainageFormNumber);
            }

            InitializeFormInputs();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Shows the system title-bar back button for the current view while this form is on
            // screen.
            SystemNavigationManager.GetForCurrentView().AppViewBackButtonVisibility =
                AppViewBackButtonVisibility.Visible;
        }

        /// <summary>
        /// Detaches the handlers before attaching them, so calling this again never adds a second
        /// InputPropertyChanged subscription to any input.
        /// </summary>
        private void InitializeFormInputs()
        {
            if (FormInputs != null)
            {
                foreach (var formInput in FormInputs)
                {
                    formInput.PropertyChanged -= InputPropertyChanged;
                }
            }

            foreach (var formInput in FormInputs)
            {
                formInput.PropertyChanged += InputPropertyChanged;
            }

            if (SecondaryFormInputs != null)
            {
                foreach (var formInput in SecondaryFormInputs)
                {
                    formInput.PropertyChanged -= InputPropertyChanged;
                }
            }

            foreach (var formInput in SecondaryFormInputs)
            {
                // The length input is always editable. The mid chainage input follows the current
                // IsEditing value, which is false after construction.
                formInput.IsEditing = formInput.AttributeName == nameof(Length) || IsEditing;

                formInput.PropertyChanged += InputPropertyChanged;
            }
        }

        /// <summary>
        /// A non-negative, non-NaN length enables linking. When the parent has no end location, it
        /// also enables saving directly, without a link. A negative or NaN length clears them again.
        /// </summary>
        private void Attribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_lengthFormNumber.Value is {} lengthFormNumberValue)
            {
                var isValidLength = !double.IsNaN(lengthFormNumberValue) && lengthFormNumberValue >= 0;

                CanLink = isValidLength;
                RaisePropertyChanged(nameof(CanLink));

                if (!ParentHasEndLocation)
                {
                    CanSave = isValidLength;
                    RaisePropertyChanged(nameof(CanSave));
                }
            }
        }
        /// <summary>
        /// Every primary input must be valid and CanSave must be true. Secondary inputs, length
        /// included, are not checked here.
        /// </summary>
        private bool IsValid()
        {
            return (FormInputs == null || FormInputs.All(input => input.IsValid)) && CanSave;
        }

        /// <summary>
        /// Only IsValid changes matter, because SaveCommand's can-execute depends on them.
        /// </summary>
        private void InputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(IFormInputViewModel.IsValid)))
            {
                SaveCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Switches the geotechnical asset between the main route and the alternative route. It
        /// copies the chosen center and buffer geometries as strings onto the asset and the buffer
        /// into the graphics, then asks for a redraw. It reads _geotechnicalAsset and the
        /// geometries set by LinkOnOsAsync, so it depends on a geotechnical asset having been
        /// linked.
        /// </summary>
        private async Task CheckboxChangedAsync()
        {
            if (IsAlternativePathUsed)
            {
                _geotechnicalAsset.IsAlternativePathUsed = true;
                _geotechnicalAsset.Geometry = AlternativeGeometry.ToString()!;
                _geotechnicalAsset.Offset = AlternativeOffset.ToString()!;
                _newGraphics.offset = AlternativeOffset;
            }
            else
            {
                _geotechnicalAsset.IsAlternativePathUsed = false;
                _geotechnicalAsset.Geometry = Geometry.ToString()!;
                _geotechnicalAsset.Offset = Offset.ToString()!;
                _newGraphics.offset = Offset;
            }

            _messenger.Publish(new DisplayGraphicsMessage(this));
        }

        /// <summary>
        /// Runs the link for the entity type, clears the graphics page flags, enables saving and
        /// announces the link. If any step throws, the rest is skipped, the exception message is
        /// shown, and CanSave keeps its previous value.
        /// </summary>
        private async Task LinkAsync()
        {
            try
            {
                switch (_entityType)
                {
                    case EntityType.GeotechnicalAsset:
                        await LinkOnOsAsync();
                        break;
                    case EntityType.ConditionItem:
                    case EntityType.InventoryItem:
                        LinkOnGeometry(ParentGeometry!);
                        break;
                }

                _newGraphics.isStartLocationPage = false;
                _newGraphics.isMidLocationPage = false;
                _newGraphics.isEndLocationPage = false;

                // Setting CanSave does not update the command by itself, so the next line makes
                // the view check SaveCommand again.
                CanSave = true;
                SaveCommand?.RaiseCanExecuteChanged();

                _messenger.Publish(new LinkLocationsMessage(this));
            }
            catch (Exception e)
            {
                var informationMessage = new InformationMessage()
                {
                    Message = e.Message, Callback = () =>
                    {
                    }
                };

                _informationInteraction.Raise(informationMessage);
            }
        }

        /// <summary>
        /// Builds the link for a geotechnical asset. An off-network asset gets a straight line
        /// between its picked points. Any other asset gets network offsets from the service, using
        /// the picked and snapped start and end points and a buffer distance looked up from the
        /// asset type's picklist value.
        /// </summary>
        private async Task LinkOnOsAsync()
        {
            CreateOffsetsResult geotechnicalAssetLink;

            if (_geotechnicalAsset.IsOffNetwork)
            {
                geotechnicalAssetLink = GetOffNetworkAssetGeometry();
            }
            else
            {
                var geotechnicalAssetPicklist =
                    await _picklistsService.GetPicklistAsync(_geotechnicalAsset.Type.Value);

                geotechnicalAssetLink =
                    await _offsetsService.CreateNetworkOffsetsAsync(
                        new CreateNetworkOffsetsParameters()
                        {
                            PickedStartPoint = new SimplePoint()
                            {
                                GpsEasting = _startLocation.GpsEasting, GpsNorthing = _startLocation.GpsNorthing
                            },
                            PickedEndPoint = new SimplePoint()
                            {
                                GpsEasting = _endLocation.GpsEasting, GpsNorthing = _endLocation.GpsNorthing
                            },
                            SnappedStartPoint = new SimplePoint()
                            {
                                GpsEasting = _startLocation.SnapEastingOS, GpsNorthing = _startLocation.SnapNorthingOS
                            },
                            SnappedEndPoint = new SimplePoint()
                                { GpsEasting = _endLocation.SnapEastingOS, GpsNorthing = _endLocation.SnapNorthingOS },
                            BufferDistance = GeotechnicalAssetTypes.BufferDistances[geotechnicalAssetPicklist.Value]
                        });
            }

            // The buffer geometry goes to the graphics and to the asset's Offset. The center
            // geometry goes to the asset's Geometry. Both are kept on this view model for
            // CheckboxChangedAsync.
            _newGraphics.offset = geotechnicalAssetLink.BufferOffset.Geometry;
            _geotechnicalAsset.Geometry = geotechnicalAssetLink.CenterOffset.Geometry.ToString()!;
            _geotechnicalAsset.Offset = geotechnicalAssetLink.BufferOffset.Geometry.ToString()!;
            Geometry = geotechnicalAssetLink.CenterOffset.Geometry;
            Offset = geotechnicalAssetLink.BufferOffset.Geometry;

            // Only this link's alternative route is offered, none when the service returns none.
            // The main route was just stored, so it is the one in use until the box is ticked.
            AlternativeGeometry = geotechnicalAssetLink.AlternativeCenterOffset?.Geometry;
            AlternativeOffset = geotechnicalAssetLink.AlternativeBufferOffset?.Geometry;
            IsAlternativePathUsed = _geotechnicalAsset.IsAlternativePathUsed = false;

            // Chainages run from 0 along the center line. A center length of 123.4567 gives an
            // EndChainage of 123 and an end location chainage of 123.457. Math.Round rounds halves
            // to even, so 122.5 gives 122.
            LinkLocationsResultViewModel!.StartChainage = 0;
            LinkLocationsResultViewModel.EndChainage =
                (int)Math.Round(geotechnicalAssetLink.CenterOffset.Length);
            _startLocation.Chainage = 0;
            _endLocation.Chainage =
                (decimal)Math.Round(geotechnicalAssetLink.CenterOffset.Length, 3);
            await RaisePropertyChanged(nameof(ShowAlternativeRouteCheckBox));
        }

        /// <summary>
        /// Center and buffer share the same two-point line and its length. For example, points at
        /// (0,0) and (3,4) give a line of length 5. The picked GPS values must be non-null.
        /// </summary>
        private CreateOffsetsResult GetOffNetworkAssetGeometry()
        {
            var offNetworkAssetLineString = new LineString(new[]
            {
                new Coordinate((double)_startLocation.GpsEasting!,
                    (double)_startLocation.GpsNorthing!),
                new Coordinate((double)_endLocation.GpsEasting!, (double)_endLocation.GpsNorthing!)
            });

            return new CreateOffsetsResult()
            {
                CenterOffset = new Offset()
                {
                    Geometry = offNetworkAssetLineString, Length = offNetworkAssetLineString.Length,
                },
                BufferOffset = new Offset()
                {
                    Geometry = offNetworkAssetLineString, Length = offNetworkAssetLineString.Length,
                }
            };
        }

        /// <summary>
        /// Inventory and condition items link against the parent geometry string, by mid point or
        /// by start and end points.
        /// </summary>
        private void LinkOnGeometry(string parentGeometry)
        {
            if (IsLocatedByMidPoint)
            {
                LinkOnGeometryMidLocation(parentGeometry);
            }
            else
            {
                LinkOnGeometryStartEndLocation(parentGeometry);
            }
        }

        /// <summary>
        /// Asks the geometries service for an offset centred on the mid point and spanning the
        /// entered length along the parent geometry. The buffer distance depends on the item type.
        /// The length, center and buffer go onto the item, and the start, mid and end locations are
        /// replaced by the service's locations.
        /// </summary>
        private void LinkOnGeometryMidLocation(string parentGeometry)
        {
            var createGeometryMidPointOffsetResult =
                _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetMiddlePointParameters()
                {
                    Geometry = new Offset() { Geometry = _conversionsService.GetGeometryFromString(parentGeometry) },
                    PickedMidPoint = new SimplePoint()
                        { GpsEasting = _midLocation.GpsEasting, GpsNorthing = _midLocation.GpsNorthing },
                    SnappedMidPoint = new SimplePoint()
                        { GpsEasting = _midLocation.SnapEastingOS, GpsNorthing = _midLocation.SnapNorthingOS },
                    Length = _lengthFormNumber.Value,
                    BufferDistance = _entityType == EntityType.InventoryItem ? Models.Constants.Offsets.INVENTORY_ITEM_DISTANCE : Models.Constants.Offsets.CONDITION_ITEM_DISTANCE
                });

            _newGraphics.offset = createGeometryMidPointOffsetResult.BufferOffset.Geometry;

            if (_inventoryItem != null)
            {
                _inventoryItem.ItemLength = (decimal?)_lengthFormNumber.Value;
                _inventoryItem.Geometry = createGeometryMidPointOffsetResult.CenterOffset.Geometry.ToString()!;
                _inventoryItem.Offset = createGeometryMidPointOffsetResult.BufferOffset.Geometry.ToString()!;
            }
            else if (_conditionItem != null)
            {
                _conditionItem!.ItemLength = (decimal?)_lengthFormNumber.Value;
                _conditionItem!.Geometry = createGeometryMidPointOffsetResult.CenterOffset.Geometry.ToString()!;
                _conditionItem!.Offset = createGeometryMidPointOffsetResult.BufferOffset.Geometry.ToString()!;
            }

            // The service chainage is truncated to int before ChainageToAdd is added. For example,
            // 45.8 gives 45, and 145 when ChainageToAdd is 100.
            LinkLocationsResultViewModel!.MidChainage = ChainageToAdd == null
                ? (int)createGeometryMidPointOffsetResult.MidLocation.Chainage!.Value
                : (int)createGeometryMidPointOffsetResult.MidLocation.Chainage!.Value + ChainageToAdd;
            AssignLocation(_startLocation, createGeometryMidPointOffsetResult.StartLocation);
            AssignLocation(_midLocation, createGeometryMidPointOffsetResult.MidLocation);
            AssignLocation(_endLocation, createGeometryMidPointOffsetResult.EndLocation);
        }

        /// <summary>
        /// Asks the geometries service for the stretch of the parent geometry between the picked
        /// and snapped start and end points. Center and buffer go onto the item, and both chainages
        /// go to the result view model. This path leaves the item's length and the three locations
        /// unchanged.
        /// </summary>
        private void LinkOnGeometryStartEndLocation(string parentGeometry)
        {
            var createGeometryOffsetResult =
                _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetParameters()
                {
                    Geometry = new Offset() { Geometry = _conversionsService.GetGeometryFromString(parentGeometry) },
                    PickedStartPoint = new SimplePoint()
                        { GpsEasting = _startLocation.GpsEasting, GpsNorthing = _startLocation.GpsNorthing },
                    PickedEndPoint = new SimplePoint()
                        { GpsEasting = _endLocation.GpsEasting, GpsNorthing = _endLocation.GpsNorthing },
                    SnappedStartPoint = new SimplePoint()
                        { GpsEasting = _startLocation.SnapEastingOS, GpsNorthing = _startLocation.SnapNorthingOS },
                    SnappedEndPoint = new SimplePoint()
                        { GpsEasting = _endLocation.SnapEastingOS, GpsNorthing = _endLocation.SnapNorthingOS },
                    BufferDistance = _entityType == EntityType.InventoryItem ? Models.Constants.Offsets.INVENTORY_ITEM_DISTANCE : Models.Constants.Offsets.CONDITION_ITEM_DISTANCE
                });

            _newGraphics.offset = createGeometryOffsetResult.BufferOffset.Geometry;
            if (_inventoryItem != null)
            {
                _inventoryItem.Geometry = createGeometryOffsetResult.CenterOffset.Geometry.ToString()!;
                _inventoryItem.Offset =
                    createGeometryOffsetResult.BufferOffset.Geometry.ToString()!;
            }
            else if (_conditionItem != null)
            {
                _conditionItem!.Geometry = createGeometryOffsetResult.CenterOffset.Geometry.ToString()!;
                _conditionItem!.Offset =
                    createGeometryOffsetResult.BufferOffset.Geometry.ToString()!;
            }

            // Each chainage is truncated to int and then shifted by ChainageToAdd when one is
            // given. For example, 10.9 with ChainageToAdd 200 gives 210.
            LinkLocationsResultViewModel!.StartChainage = ChainageToAdd == null
                ? (int)createGeometryOffsetResult.StartChainage
                : (int)createGeometryOffsetResult.StartChainage + ChainageToAdd;
            LinkLocationsResultViewModel.EndChainage = ChainageToAdd == null
                ? (int)createGeometryOffsetResult.EndChainage
                : (int)createGeometryOffsetResult.EndChainage + ChainageToAdd;

            LinkLocationsResultViewModel.StartChainage = LinkLocationsResultViewModel.StartChainage;
            LinkLocationsResultViewModel.EndChainage = LinkLocationsResultViewModel.EndChainage;
        }

        /// <summary>
        /// Copies a computed location into a kept one. Coordinates are rounded to 5 decimals and
        /// chainage to 3. Snap pairs are copied only when both parts are present; otherwise the
        /// target keeps its old snap values. For example, a chainage of 12.34567 with ChainageToAdd
        /// 50 becomes 62.346.
        /// </summary>
        private void AssignLocation(Location targetLocation, Location originLocation)
        {
            targetLocation.GpsEasting =
                Math.Round((decimal)originLocation.GpsEasting!, 5);
            targetLocation.GpsNorthing =
                Math.Round((decimal)originLocation.GpsNorthing!, 5);

            if (originLocation.SnapEastingOS != null && originLocation.SnapNorthingOS != null)
            {
                targetLocation.SnapEastingOS =
                    Math.Round((decimal)originLocation.SnapEastingOS, 5);
                targetLocation.SnapNorthingOS =
                    Math.Round((decimal)originLocation.SnapNorthingOS, 5);
            }

            if (originLocation.SnapEastingIAMS != null && originLocation.SnapNorthingIAMS != null)
            {
                targetLocation.SnapEastingIAMS =
                    Math.Round((decimal)originLocation.SnapEastingIAMS, 5);
                targetLocation.SnapNorthingIAMS =
                    Math.Round((decimal)originLocation.SnapNorthingIAMS, 5);
            }

            targetLocation.Chainage = ChainageToAdd == null
                ? Math.Round((decimal)originLocation.Chainage!, 3)
                : Math.Round((decimal)originLocation.Chainage!, 3) + ChainageToAdd;
        }

        /// <summary>
        /// Leaves navigation to whoever subscribes to PreviousPageMessage.
        /// </summary>
        private async Task PreviousAsync()
        {
            _messenger.Publish(new PreviousPageMessage(this));
        }

        /// <summary>
        /// Without a parent end location no geometry link runs, so the entered length reaches the
        /// item only here. In the other case, the mid-point link has already stored it.
        /// </summary>
        private async Task SaveAsync()
        {
            if (!ParentHasEndLocation)
            {
                if (_inventoryItem != null)
                {
                    _inventoryItem.ItemLength = (decimal?)_lengthFormNumber.Value;
                }
                else if (_conditionItem != null)
                {
                    _conditionItem.ItemLength = (decimal?)_lengthFormNumber.Value;
                }
            }

            _messenger.Publish(new SaveMessage(this));
        }


        /// <summary>
        /// Cancelling only publishes the message; this view model changes no state.
        /// </summary>
        private async Task CancelAsync()
        {
            _messenger.Publish(new CancelFormMessage(this));
        }
    }
}
