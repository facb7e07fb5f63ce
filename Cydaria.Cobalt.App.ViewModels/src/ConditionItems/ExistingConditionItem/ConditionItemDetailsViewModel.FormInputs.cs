/*
 * Builds the list of form inputs for an existing condition item's details screen from the item
 * already loaded into _conditionItem. InitializeFormInputs first assembles the inputs shared by
 * all items and splices one or two rounded length displays into that list. It then looks up the
 * item's Type in the picklists service and uses the picklist text to choose which type-specific
 * record to fetch from _conditionItemsService and which measurement inputs to append. Most
 * editable inputs carry a setter callback that writes entered values back into _conditionItem or
 * into the fetched type record. Legacy observation inputs are appended last when the item has a
 * legacy observation id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.Shared.Form;
using Cydaria.Cobalt.App.ViewModels.Shared.Form.Inputs;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Picklists;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem
{
    /// <summary>
    ///     This ViewModel contains the actions that take place in the condition item details screen
    /// </summary>
    public partial class ConditionItemDetailsViewModel :
        FormViewModel<ConditionItemDetailsNavParam>
    {
        /// <summary>
        /// Overrides the form base class hook and fills FormInputs. It reads _conditionItem,
        /// _picklistsService and _conditionItemsService, so all three must be set before it runs.
        /// It awaits one picklist lookup and at most one type record fetch. An exception from
        /// either call propagates out of this method after FormInputs has already been assigned the
        /// shared inputs. Screen order follows list order, which is why the length inputs use fixed
        /// insert indexes and the type inputs are appended.
        /// </summary>
        public override async Task InitializeFormInputs()
        {
            // A non-null MidLocation selects the path that shows both the stored ItemLength and a
            // length worked out from the chainages. Without it, the chainage difference itself
            // becomes the displayed length and this method builds no separate calculated input.
            if (_conditionItem.MidLocation != null)
            {
                // The stored item length is converted to decimal and rounded with Math.Round,
                // whose default for decimal is round-half-to-even. So 12.5 shows as 12, 13.5 as 14
                // and 12.51 as 13, and FractionDigits 0 matches the whole number produced. Only a
                // label is passed and no setter, so edits to this input are not written back by
                // this code.
                _itemLengthForm = new FormNumberViewModel<int?>("Length (m)")
                {
                    Value = (double) Math.Round((decimal) _conditionItem.ItemLength),
                    FractionDigits = 0,
                };

                // Calculated length is the absolute distance between the two chainages, so their
                // order does not matter. Start 100.4 and end 250.9 give 150.5, which rounds to
                // even as 150, and swapping start and end gives the same 150. This value is
                // compared with the rounded stored length further down to decide whether it is
                // shown.
                _calculatedLengthForm = new FormNumberViewModel<int?>("Calculated length (m)")
                {
                    Value = (double) Math.Round(Math.Abs((decimal) _conditionItem.EndChainage - (decimal) _conditionItem.StartChainage)),
                    FractionDigits = 0,
                };
            }
            else
            {
                // Without MidLocation, the displayed item length is taken from the chainages
                // rather than from ItemLength. A null EndChainage short-circuits to 0 before any
                // subtraction, so an item with no end chainage shows a length of 0. Otherwise
                // start 20 and end 57.5 give 37.5, which rounds to even as 38. As in the other
                // branch, no setter is passed.
                _itemLengthForm = new FormNumberViewModel<int?>("Length (m)")
                {
                    Value = _conditionItem.EndChainage == null ? 0 : (double) Math.Round(Math.Abs((decimal) _conditionItem.EndChainage - (decimal) _conditionItem.StartChainage)),
                    FractionDigits = 0,
                };
            }

            // The shared inputs are created in display order: ID at index 0, Description 1, Type
            // 2, Status 3, Review Required 4, then twelve minimum-distance inputs and the
            // description of 'other', eighteen entries before any insert. The insert indexes below
            // rely on this order, so adding or moving an entry ahead of Review Required changes
            // where the length inputs land. Each minimum-distance input casts the stored decimal
            // to double for display. Its setter casts the entered value back to decimal before
            // assigning it on _conditionItem, and five fraction digits are allowed.
            FormInputs = new List<IFormInputViewModel>
            {
                new FormNumberViewModel<int>("ID", true)
                {
                    // VisibleId is shown with no decimals. No setter is supplied, so this input
                    // never writes an ID back to the item.
                    Value = _conditionItem.VisibleId,
                    FractionDigits = 0
                },
                new FormInputViewModel<string>("Description",
                                               false,
                                               value => _conditionItem.Description = value,
                                               new List<ValidationAttribute>
                                               {
                                                   new StringLengthAttribute(2000),
                                               })
                {
                    // The Description setter assigns each value it receives straight onto
                    // _conditionItem. StringLengthAttribute(2000) rejects text longer than 2000
                    // characters. Like that attribute does in general, it accepts null, and an
                    // empty string passes because its length of 0 is within the limit.
                    Value = _conditionItem.Description
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.ConditionItemsTypes.ToString(),
                                          _picklistsService,
                                          "Type",
                                          true)
                {
                    Value = _conditionItem.Type
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.Statuses.ToString(),
                                          _picklistsService,
                                          "Status",
                                          false)
                {
                    Value = _conditionItem.Status
                },
                new FormPicklistViewModel(GeotechnicalPicklistGroup.ReviewRequired.ToString(),
                                          _picklistsService,
                                          "Review Required",
                                          false,
                                          value => _conditionItem.ReviewRequired = value)
                {
                    Value = _conditionItem.ReviewRequired
                },
                new FormNumberViewModel<int?>("Min distance to running lane (m)",
                                              false,
                                              value => _conditionItem.MinDistanceRunning = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceRunning,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to comms cable (m)",
                                              false,
                                              value => _conditionItem.MinDistanceCommsCable = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceCommsCable,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to hardshoulder (m)",
                                              false,
                                              value => _conditionItem.MinDistanceHardshoulder = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceHardshoulder,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to inhabited buildings (m)",
                                              false,
                                              value => _conditionItem.MinDistanceInhabited = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceInhabited,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to safety barrier (m)",
                                              false,
                                              value => _conditionItem.MinDistanceSafetyBarrier = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceSafetyBarrier,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to non-inhabited buildings (m)",
                                              false,
                                              value => _conditionItem.MinDistanceNonInhabited = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceNonInhabited,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to comms cabinet (m)",
                                              false,
                                              value => _conditionItem.MinDistanceCommsCabiner = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceCommsCabiner,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to structure (m)",
                                              false,
                                              value => _conditionItem.MinDistanceStructure = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceStructure,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to drainage (m)",
                                              false,
                                              value => _conditionItem.MinDistanceDrainage = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceDrainage,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to pylon (m)",
                                              false,
                                              value => _conditionItem.MinDistancePylon = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistancePylon,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to boundary (m)",
                                              false,
                                              value => _conditionItem.MinDistanceBoundary = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceBoundary,
                    FractionDigits = 5,
                },
                new FormNumberViewModel<int?>("Min distance to other (m)",
                                              false,
                                              value => _conditionItem.MinDistanceOther = (decimal?) value)
                {
                    Value = (double?) _conditionItem.MinDistanceOther,
                    FractionDigits = 5,
                },
                new FormInputViewModel<string>("Description of 'other'",
                                               false,
                                               value => _conditionItem.DescriptionOther = value,
                                               new List<ValidationAttribute>
                                               {
                                                   new StringLengthAttribute(2000),
                                               })
                {
                    // Description of 'other' follows the same 2000-character rule and direct
                    // write-back as Description. Of the three picklist inputs above, only Review
                    // Required passes a setter; Type and Status are only seeded from the item's
                    // stored values. Each picklist names its option group by converting a
                    // GeotechnicalPicklistGroup member to its string name and uses
                    // _picklistsService to obtain the options.
                    Value = _conditionItem.DescriptionOther
                }
            };

            // Both branches of the MidLocation check assign _itemLengthForm, so on reaching this
            // point the block runs and the length inputs are spliced into the shared list.
            if (_itemLengthForm != null)
            {
                // Index 4 puts the item length directly after Status. Review Required and every
                // entry after it move down by one, giving nineteen entries.
                FormInputs.Insert(4, _itemLengthForm);

                // The calculated length is shown only when it was built in the MidLocation branch
                // and its rounded value differs from the rounded stored length. Because both sides
                // are rounded first, a stored 150.4 and a chainage distance of 149.6 both become
                // 150 and the calculated input stays out of the list. A stored 150 against a
                // chainage distance of 162 adds it.
                if (_calculatedLengthForm != null && _calculatedLengthForm.Value != _itemLengthForm.Value)
                {
                    // Index 5 places the calculated length right after the item length just
                    // inserted. The two length figures sit side by side ahead of Review Required,
                    // and the list grows to twenty entries.
                    FormInputs.Insert(5, _calculatedLengthForm);
                }
            }

            // The item's Type holds a picklist id, and this lookup returns the picklist entry
            // whose Value text selects the switch case below. It runs after the shared list is
            // assigned, so while this call is awaited FormInputs already holds the shared and
            // length inputs.
            _conditionItemType = await _picklistsService.GetPicklistAsync((Guid) _conditionItem.Type);

            // Matching is on the exact display string, including case and spacing, because C#
            // string switches compare ordinally. A value that matches no case fetches no type
            // record and adds no inputs, leaving only the shared inputs and any legacy ones. If a
            // picklist value is renamed, that type's inputs stop appearing unless its case label
            // is changed to match.
            switch (_conditionItemType.Value)
            {
                // Animal Burrowing adds one density input, appended after the shared inputs.
                case "Animal Burrowing":
                    // The type record is fetched by the condition item's Id and kept in a field
                    // rather than a local. The setter built next refers to that field. The other
                    // cases below follow the same pattern, each filling its own record field.
                    _animalBurrowing = await _conditionItemsService.GetAnimalBurrowingAsync(_conditionItem.Id);

                    // The setter lambda reads the _animalBurrowing field each time it runs, not
                    // when it is created, so it writes into whatever record the field holds at
                    // that moment. RangeAttribute(0, 10000) is inclusive at both ends: 0 and 10000
                    // pass, 10000.01 fails, and null passes because the attribute treats null as
                    // valid.
                    _densityForm = new FormNumberViewModel<double?>("Density (no. per m²)",
                                                                    false,
                                                                    value =>
                                                                        _animalBurrowing.Density = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        // Two fraction digits allow a density such as 3.75 per square metre. The
                        // stored decimal is cast to double for display, and a null density stays
                        // null.
                        FractionDigits = 2,
                        Value = (double?) _animalBurrowing.Density
                    };

                    // Because it is appended, density follows the description of 'other' and comes
                    // after the length inputs inserted earlier.
                    FormInputs.Add(_densityForm);

                    // Each case ends in break because C# does not let control fall through into
                    // the next case label.
                    break;
                // Cable Trench adds length, breadth and depth inputs, each bound to the fetched
                // _cableTrench record.
                case "Cable Trench":
                    // This fetch is awaited before the three inputs are built, because their
                    // initial values and setters all refer to _cableTrench.
                    _cableTrench = await _conditionItemsService.GetCableTrenchAsync(_conditionItem.Id);

                    // This length belongs to the trench record and is separate from the item
                    // length inserted at index 4. Both carry the label "Length (m)", so the screen
                    // lists two inputs with that label.
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _cableTrench.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        // The initial value comes from the trench record, not from _conditionItem.
                        // A null Length stays null through the double? cast.
                        FractionDigits = 2,
                        Value = (double?)_cableTrench.Length
                    };

                    // Breadth uses the same 0 to 10000 inclusive range and two fraction digits as
                    // the other dimensions. Its setter writes into _cableTrench.Breadth.
                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _cableTrench.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _cableTrench.Breadth
                    };

                    // Depth completes the trench dimensions. Its setter writes back to
                    // _cableTrench.Depth, converted to decimal.
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _cableTrench.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _cableTrench.Depth
                    };

                    // The inputs are appended in length, breadth, depth order. _lengthForm,
                    // _breadthForm and _depthForm are fields reused by several cases, and during
                    // one call only the case that runs assigns them.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Cracked Pavement adds the same three dimension inputs as Cable Trench, bound to
                // _crackedPavement instead.
                case "Cracked Pavement":
                    // The pavement record is fetched by the condition item's Id and held in
                    // _crackedPavement for the setters below.
                    _crackedPavement = await _conditionItemsService.GetCrackedPavementAsync(_conditionItem.Id);

                    // The setter converts the entered length to decimal and stores it on the
                    // pavement record. An entry of 2.5 is stored as 2.5m.
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _crackedPavement.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _crackedPavement.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _crackedPavement.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _crackedPavement.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _crackedPavement.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _crackedPavement.Depth
                    };

                    // Appended in length, breadth, depth order after all shared inputs.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Desiccation adds four inputs: the three dimensions followed by a density input.
                case "Desiccation":
                    // The desiccation record fetched here is the target of all four setters in
                    // this case.
                    _desiccation = await _conditionItemsService.GetDesiccationAsync(_conditionItem.Id);

                    // Length, breadth and depth here follow the same 0 to 10000 range and
                    // two-digit rule as the other dimensional cases.
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _desiccation.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _desiccation.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _desiccation.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _desiccation.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _desiccation.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _desiccation.Depth
                    };

                    // This case reuses the _densityForm field that Animal Burrowing also assigns,
                    // but binds its setter to _desiccation.Density.
                    _densityForm = new FormNumberViewModel<double?>("Density (no. per m²)",
                                                                    false,
                                                                    value => _desiccation.Density = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _desiccation.Density
                    };

                    // Order on screen is length, breadth, depth and then density, all after the
                    // description of 'other'.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);
                    FormInputs.Add(_densityForm);

                    break;
                // Dislocated Barrier adds horizontal and vertical misalignment inputs in metres
                // and an angular distortion input in degrees.
                case "Dislocated Barrier":
                    // The barrier record holds all three values shown in this case. It is fetched
                    // first so the inputs can read and write them.
                    _dislocatedBarrier = await _conditionItemsService.GetDislocatedBarrierAsync(_conditionItem.Id);

                    // The horizontal misalignment setter writes into
                    // _dislocatedBarrier.MisalignHorizontal, converting the entered double to
                    // decimal.
                    _misalignHorizontalForm = new FormNumberViewModel<double?>("Horizontal misalignment (m)",
                                                                               false,
                                                                               value =>
                                                                                   _dislocatedBarrier
                                                                                           .MisalignHorizontal =
                                                                                       (decimal?) value,
                                                                               new List<ValidationAttribute>
                                                                               {
                                                                                   new RangeAttribute(0, 10000)
                                                                               })
                    {
                        FractionDigits = 2,
                        Value = (double?) _dislocatedBarrier.MisalignHorizontal
                    };

                    // Vertical misalignment mirrors the horizontal input and writes into
                    // MisalignVertical on the same record.
                    _misalignVerticalForm = new FormNumberViewModel<double?>("Vertical misalignment (m)",
                                                                             false,
                                                                             value =>
                                                                                 _dislocatedBarrier.MisalignVertical =
                                                                                     (decimal?) value,
                                                                             new List<ValidationAttribute>
                                                                             {
                                                                                 new RangeAttribute(0, 10000)
                                                                             })
                    {
                        FractionDigits = 2,
                        Value = (double?) _dislocatedBarrier.MisalignVertical
                    };

                    // Angular distortion is in degrees but uses the same inclusive 0 to 10000
                    // range as the metre inputs. A value such as 45.5 passes and a negative angle
                    // fails.
                    _angularDistortionForm = new FormNumberViewModel<double?>("Angular distortion (°)",
                                                                              false,
                                                                              value =>
                                                                                  _dislocatedBarrier
                                                                                          .AngularDistortion =
                                                                                      (decimal?) value,
                                                                              new List<ValidationAttribute>
                                                                              {
                                                                                  new RangeAttribute(0, 10000)
                                                                              })
                    {
                        FractionDigits = 2,
                        Value = (double?) _dislocatedBarrier.AngularDistortion
                    };

                    // The two misalignments are appended before the angular distortion, in that
                    // order.
                    FormInputs.Add(_misalignHorizontalForm);
                    FormInputs.Add(_misalignVerticalForm);
                    FormInputs.Add(_angularDistortionForm);

                    break;
                // Dislocated Trees adds only the angular distortion input, assigning the
                // _angularDistortionForm field also used by the barrier and structure cases.
                case "Dislocated Trees":
                    // The trees record is fetched and kept in _dislocatedTrees, which the setter
                    // below writes into.
                    _dislocatedTrees = await _conditionItemsService.GetDislocatedTreesAsync(_conditionItem.Id);

                    // Same degree input as for a dislocated barrier, with its setter bound to
                    // _dislocatedTrees.AngularDistortion.
                    _angularDistortionForm = new FormNumberViewModel<double?>("Angular distortion (°)",
                                                                              false,
                                                                              value =>
                                                                                  _dislocatedTrees.AngularDistortion =
                                                                                      (decimal?) value,
                                                                              new List<ValidationAttribute>
                                                                              {
                                                                                  new RangeAttribute(0, 10000)
                                                                              })
                    {
                        FractionDigits = 2,
                        Value = (double?) _dislocatedTrees.AngularDistortion
                    };

                    // A single input is appended, so the type section for trees is one row long.
                    FormInputs.Add(_angularDistortionForm);

                    break;
                // Distorted Structure is the same single angular distortion input, bound to the
                // _distortedStructure record.
                case "Distorted Structure":
                    // The structure record fetched here is the only object this case's setter
                    // writes to.
                    _distortedStructure = await _conditionItemsService.GetDistortedStructureAsync(_conditionItem.Id);

                    // With two fraction digits, a distortion of 1.25 degrees can be entered. The
                    // range check runs from 0 to 10000 inclusive.
                    _angularDistortionForm = new FormNumberViewModel<double?>("Angular distortion (°)",
                                                                              false,
                                                                              value =>
                                                                                  _distortedStructure
                                                                                          .AngularDistortion =
                                                                                      (decimal?) value,
                                                                              new List<ValidationAttribute>
                                                                              {
                                                                                  new RangeAttribute(0, 10000)
                                                                              })
                    {
                        FractionDigits = 2,
                        Value = (double?) _distortedStructure.AngularDistortion
                    };

                    FormInputs.Add(_angularDistortionForm);

                    break;
                // Erosion adds length, breadth and depth inputs bound to the fetched _erosion
                // record.
                case "Erosion":
                    // The erosion record is fetched by the item's Id and held in _erosion for the
                    // setters below.
                    _erosion = await _conditionItemsService.GetErosionAsync(_conditionItem.Id);

                    // As with the other dimensional cases, this length is a separate value from
                    // the item length near the top of the form.
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _erosion.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _erosion.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _erosion.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _erosion.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _erosion.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _erosion.Depth
                    };

                    // Appended in length, breadth, depth order.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // General Defect adds the three dimension inputs, writing into _generalDefect.
                case "General Defect":
                    // The defect record is loaded before its inputs are built so their initial
                    // values can be read from it.
                    _generalDefect = await _conditionItemsService.GetGeneralDefectAsync(_conditionItem.Id);

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _generalDefect.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _generalDefect.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _generalDefect.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _generalDefect.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _generalDefect.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _generalDefect.Depth
                    };

                    // Length, breadth and depth are appended in that order after the shared
                    // inputs.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // General Hazard adds the three dimension inputs, writing into _generalHazard.
                case "General Hazard":
                    // The hazard record fetched here backs all three inputs in this case.
                    _generalHazard = await _conditionItemsService.GetGeneralHazardAsync(_conditionItem.Id);

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _generalHazard.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _generalHazard.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _generalHazard.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _generalHazard.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _generalHazard.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _generalHazard.Depth
                    };

                    // Appended in length, breadth, depth order.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // High Moisture Content fetches and stores its record but adds no inputs, so the
                // type section for this item is empty.
                case "High Moisture Content":
                    _highMoistureContent = await _conditionItemsService.GetHighMoistureContentAsync(_conditionItem.Id);

                    break;
                // Hydrophilic Vegetation also loads its record into _hydrophilicVegetation without
                // adding any inputs.
                case "Hydrophilic Vegetation":
                    _hydrophilicVegetation = await _conditionItemsService.GetHydrophilicVegetationAsync(_conditionItem.Id);

                    break;
                // Landfill Proximity loads its record into _landfillProximity and adds no inputs.
                case "Landfill Proximity":
                    _landfillProximity = await _conditionItemsService.GetLandfillProximityAsync(_conditionItem.Id);

                    break;
                // Leachate adds one flow rate input, bound to _leachate.FlowRate.
                case "Leachate":
                    // The leachate record is fetched first because the flow rate input reads from
                    // it and writes back to it.
                    _leachate = await _conditionItemsService.GetLeachateAsync(_conditionItem.Id);

                    // Flow rate is in litres per minute with two fraction digits, so 12.34 is
                    // accepted. Anything above 10000 or below 0 fails the range check.
                    _flowRateForm = new FormNumberViewModel<double?>("Flow rate (litres/min)",
                                                                     false,
                                                                     value => _leachate.FlowRate = (decimal?) value,
                                                                     new List<ValidationAttribute>
                                                                     {
                                                                         new RangeAttribute(0, 10000)
                                                                     })
                    {
                        FractionDigits = 2,
                        Value = (double?) _leachate.FlowRate
                    };

                    // A single flow rate row is appended after the shared inputs.
                    FormInputs.Add(_flowRateForm);

                    break;
                // Marshy loads its record into _marshy and adds no inputs.
                case "Marshy":
                    _marshy = await _conditionItemsService.GetMarshyAsync(_conditionItem.Id);

                    break;
                // Planar Failure adds four inputs, with the failed material volume placed before
                // the three dimensions.
                case "Planar Failure":
                    // All four setters in this case write into the _planarFailure record fetched
                    // here.
                    _planarFailure = await _conditionItemsService.GetPlanarFailureAsync(_conditionItem.Id);

                    // The volume of failed material is in cubic metres and uses the same 0 to
                    // 10000 inclusive range. A volume of 250.75 passes.
                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)",
                                                                           false,
                                                                           value =>
                                                                               _planarFailure.FailedMaterial =
                                                                                   (decimal?) value,
                                                                           new List<ValidationAttribute>
                                                                           {
                                                                               new RangeAttribute(0, 10000)
                                                                           })
                    {
                        FractionDigits = 2,
                        Value = (double?) _planarFailure.FailedMaterial
                    };

                    // The length, breadth and depth inputs that follow reuse the shared dimension
                    // fields, now bound to _planarFailure.
                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _planarFailure.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _planarFailure.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _planarFailure.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _planarFailure.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _planarFailure.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _planarFailure.Depth
                    };

                    // Appended with the volume first, then length, breadth and depth.
                    FormInputs.Add(_failedMaterialForm);
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Ponding adds the three dimension inputs, writing into _ponding.
                case "Ponding":
                    // The ponding record is fetched by the item's Id before its inputs are built.
                    _ponding = await _conditionItemsService.GetPondingAsync(_conditionItem.Id);

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _ponding.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _ponding.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _ponding.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _ponding.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _ponding.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _ponding.Depth
                    };

                    // Appended in length, breadth, depth order.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Poor Backfilled Excavation adds the three dimension inputs, writing into
                // _poorBackfilledExcavation.
                case "Poor Backfilled Excavation":
                    // The excavation record fetched here backs this case's setters.
                    _poorBackfilledExcavation = await _conditionItemsService.GetPoorBackfilledExcavationAsync(_conditionItem.Id);

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _poorBackfilledExcavation.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _poorBackfilledExcavation.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _poorBackfilledExcavation.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _poorBackfilledExcavation.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _poorBackfilledExcavation.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _poorBackfilledExcavation.Depth
                    };

                    // Appended in length, breadth, depth order.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Ravelling adds only the failed material volume input, bound to _ravelling.
                case "Ravelling":
                    // The ravelling record is fetched and kept so the volume setter can write into
                    // it.
                    _ravelling = await _conditionItemsService.GetRavellingAsync(_conditionItem.Id);

                    // This assigns the _failedMaterialForm field that the planar failure, slope
                    // bulge, toe debris and wedge block cases also use.
                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)",
                                                                           false,
                                                                           value => _ravelling.FailedMaterial = (decimal?) value,
                                                                           new List<ValidationAttribute>
                                                                           {
                                                                               new RangeAttribute(0, 10000)
                                                                           })
                    {
                        FractionDigits = 2,
                        Value = (double?) _ravelling.FailedMaterial
                    };

                    // A single volume row is appended.
                    FormInputs.Add(_failedMaterialForm);

                    break;
                // Repair adds the three dimension inputs, writing into _repair.
                case "Repair":
                    // The repair record is fetched by the item's Id before the inputs that read
                    // and write it are built.
                    _repair = await _conditionItemsService.GetRepairAsync(_conditionItem.Id);

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _repair.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _repair.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _repair.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _repair.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _repair.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _repair.Depth
                    };

                    // Appended in length, breadth, depth order.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Seepage adds one flow rate input, like Leachate, but bound to _seepage.FlowRate.
                case "Seepage":
                    // The seepage record is fetched first so the flow rate input can take its
                    // starting value from it.
                    _seepage = await _conditionItemsService.GetSeepageAsync(_conditionItem.Id);

                    // The range and precision match the leachate flow rate: 0 to 10000 inclusive
                    // with two fraction digits.
                    _flowRateForm = new FormNumberViewModel<double?>("Flow rate(litres / min)",
                                                                     false,
                                                                     value => _seepage.FlowRate = (decimal?) value,
                                                                     new List<ValidationAttribute>
                                                                     {
                                                                         new RangeAttribute(0, 10000)
                                                                     })
                    {
                        FractionDigits = 2,
                        Value = (double?) _seepage.FlowRate
                    };

                    // A single flow rate row is appended.
                    FormInputs.Add(_flowRateForm);

                    break;
                // Slip adds the three dimension inputs, writing into _slip.
                case "Slip":
                    // The slip record is fetched and held in _slip for the setters.
                    _slip = await _conditionItemsService.GetSlipAsync(_conditionItem.Id);

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _slip.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _slip.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _slip.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _slip.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _slip.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _slip.Depth
                    };

                    // Appended in length, breadth, depth order.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Slope Bulge adds only the failed material volume input, bound to _slopeBulge.
                case "Slope Bulge":
                    // The bulge record is fetched before its single input is built.
                    _slopeBulge = await _conditionItemsService.GetSlopeBulgeAsync(_conditionItem.Id);

                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)",
                                                                           false,
                                                                           value => _slopeBulge.FailedMaterial = (decimal?) value,
                                                                           new List<ValidationAttribute>
                                                                           {
                                                                               new RangeAttribute(0, 10000)
                                                                           })
                    {
                        FractionDigits = 2,
                        Value = (double?) _slopeBulge.FailedMaterial
                    };

                    // A single volume row is appended.
                    FormInputs.Add(_failedMaterialForm);

                    break;
                // Subsidence adds the three dimension inputs, writing into _subsidence.
                case "Subsidence":
                    // The subsidence record is fetched by the item's Id and kept in _subsidence.
                    _subsidence = await _conditionItemsService.GetSubsidenceAsync(_conditionItem.Id);

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _subsidence.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _subsidence.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _subsidence.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _subsidence.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _subsidence.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _subsidence.Depth
                    };

                    // Appended in length, breadth, depth order.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Tension Cracks adds the three dimension inputs, writing into _tensionCracks.
                case "Tension Cracks":
                    // The tension cracks record fetched here is the target of the three setters.
                    _tensionCracks = await _conditionItemsService.GetTensionCracksAsync(_conditionItem.Id);

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _tensionCracks.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _tensionCracks.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _tensionCracks.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _tensionCracks.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _tensionCracks.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _tensionCracks.Depth
                    };

                    // Appended in length, breadth, depth order.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Terracing adds only a depth input, bound to _terracing.Depth.
                case "Terracing":
                    // The terracing record is fetched first because the depth input reads its
                    // starting value from it.
                    _terracing = await _conditionItemsService.GetTerracingAsync(_conditionItem.Id);

                    // This reuses the _depthForm field. A depth of 0.35 passes the inclusive 0 to
                    // 10000 check.
                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _terracing.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _terracing.Depth
                    };

                    // A single depth row is appended.
                    FormInputs.Add(_depthForm);

                    break;
                // Toe Debris adds only the failed material volume input, bound to _toeDebris.
                case "Toe Debris":
                    // The debris record is fetched and kept so the volume setter writes into it.
                    _toeDebris = await _conditionItemsService.GetToeDebrisAsync(_conditionItem.Id);

                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)",
                                                                           false,
                                                                           value => _toeDebris.FailedMaterial = (decimal?) value,
                                                                           new List<ValidationAttribute>
                                                                           {
                                                                               new RangeAttribute(0, 10000)
                                                                           })
                    {
                        FractionDigits = 2,
                        Value = (double?) _toeDebris.FailedMaterial
                    };
                    // A single volume row is appended.
                    FormInputs.Add(_failedMaterialForm);
                    break;
                // Unbackfilled Excavation adds the three dimension inputs, writing into
                // _unbackfilledExcavation.
                case "Unbackfilled Excavation":
                    // The excavation record is fetched by the item's Id and held for the setters.
                    _unbackfilledExcavation = await _conditionItemsService.GetUnbackfilledExcavationAsync(_conditionItem.Id);

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _unbackfilledExcavation.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _unbackfilledExcavation.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _unbackfilledExcavation.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _unbackfilledExcavation.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _unbackfilledExcavation.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _unbackfilledExcavation.Depth
                    };

                    // Appended in length, breadth, depth order.
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
                // Wedge Block Failure matches Planar Failure in shape: failed material volume
                // first, then length, breadth and depth, all bound to _wedgeBlockFailure.
                case "Wedge Block Failure":
                    // All four setters in this case write into the record fetched here.
                    _wedgeBlockFailure = await _conditionItemsService.GetWedgeBlockFailureAsync(_conditionItem.Id);

                    _failedMaterialForm = new FormNumberViewModel<double?>("Volume of failed material (m³)",
                                                                           false,
                                                                           value => _wedgeBlockFailure.FailedMaterial = (decimal?) value,
                                                                           new List<ValidationAttribute>
                                                                           {
                                                                               new RangeAttribute(0, 10000)
                                                                           })
                    {
                        FractionDigits = 2,
                        Value = (double?) _wedgeBlockFailure.FailedMaterial
                    };

                    _lengthForm = new FormNumberViewModel<double?>("Length (m)",
                                                                   false,
                                                                   value => _wedgeBlockFailure.Length = (decimal?) value,
                                                                   new List<ValidationAttribute>
                                                                   {
                                                                       new RangeAttribute(0, 10000)
                                                                   })
                    {
                        FractionDigits = 2,
                        Value = (double?) _wedgeBlockFailure.Length
                    };

                    _breadthForm = new FormNumberViewModel<double?>("Breadth (m)",
                                                                    false,
                                                                    value => _wedgeBlockFailure.Breadth = (decimal?) value,
                                                                    new List<ValidationAttribute>
                                                                    {
                                                                        new RangeAttribute(0, 10000)
                                                                    })
                    {
                        FractionDigits = 2,
                        Value = (double?) _wedgeBlockFailure.Breadth
                    };

                    _depthForm = new FormNumberViewModel<double?>("Depth (m)",
                                                                  false,
                                                                  value => _wedgeBlockFailure.Depth = (decimal?) value,
                                                                  new List<ValidationAttribute>
                                                                  {
                                                                      new RangeAttribute(0, 10000)
                                                                  })
                    {
                        FractionDigits = 2,
                        Value = (double?) _wedgeBlockFailure.Depth
                    };

                    // For a wedge block item whose calculated length is not shown, the list now
                    // holds 19 shared and length entries plus these 4, giving 23 entries.
                    FormInputs.Add(_failedMaterialForm);
                    FormInputs.Add(_lengthForm);
                    FormInputs.Add(_breadthForm);
                    FormInputs.Add(_depthForm);

                    break;
            }

            // The legacy block runs only when LegacyObservationId has a value. The number and
            // reference are then added even if they are null, and none of the three inputs has a
            // setter. With this block, the wedge block example above reaches 26 entries.
            if (_conditionItem.LegacyObservationId != null)
            {
                // The legacy observation id is shown as a number with only a label passed, so
                // nothing entered here reaches the item.
                FormInputs.Add(new FormNumberViewModel<int?>("Observation ID (legacy)")
                {
                    Value = _conditionItem.LegacyObservationId
                });

                // The legacy observation number is appended after the id, also with no setter.
                FormInputs.Add(new FormNumberViewModel<int?>("Observation number (legacy)")
                {
                    Value = _conditionItem.LegacyObservationNumber
                });

                // The legacy reference is a text input with no setter and no length check. It is
                // placed last in the form.
                FormInputs.Add(new FormInputViewModel<string>("Observation reference (legacy)")
                {
                    Value = _conditionItem.LegacyObservationReference
                });
            }
        }
    }
}
