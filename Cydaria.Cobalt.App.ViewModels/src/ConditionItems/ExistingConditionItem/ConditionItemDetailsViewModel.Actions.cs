/*
 * Carries out the condition item details screen's actions: opening its contents, finding the
 * parent asset, setting which buttons show, confirming against an activity, saving, deleting and
 * handing the item to the activity picker. The methods share the screen's loaded state: the base
 * item in _conditionItem, the parent asset in _parentAsset, the item's type in _conditionItemType
 * and one typed record field per condition type. TypedConditionItem picks the typed record that
 * matches the item's type. Before any save or hand-off, AssignConditionItem copies the form's
 * edits from the base item onto that record. InitFlags reads _parentAsset, so the parent asset
 * must be loaded before the flags are set.
 */
using System;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Activities;
using Cydaria.Cobalt.App.Models.Confirmations;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Messages;
using Cydaria.Cobalt.App.ViewModels.Activities;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;

namespace Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem
{
    /// <summary>
    /// The actions of the condition item details screen, written as the inventory item, slope
    /// geometry and NRMR details screens write theirs.
    /// </summary>
    public partial class ConditionItemDetailsViewModel
    {
        /// <summary>
        /// The contents screen receives the same package and parent type this screen was opened
        /// with, plus the item's id.
        /// </summary>
        public async Task OpenContentsView()
        {
            await _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(new ConditionItemContentsNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionItemId = _conditionItem.Id,
                ParentType = _parameter.ParentType
            });
        }

        /// <summary>
        /// An item that hangs off an inventory item reaches its asset in two lookups: first the
        /// inventory item, then that inventory item's GeotechnicalAsset. An item without one is
        /// read straight from its own GeotechnicalAsset with a single lookup.
        /// </summary>
        private async Task<GeotechnicalAssetExtended> GetAssetParent()
        {
            if (_conditionItem.InventoryItem != null)
            {
                var inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(_conditionItem.InventoryItem.Value);
                return await _assetsService.GetAssetAsync(inventoryItem.GeotechnicalAsset.Value);
            }

            return await _assetsService.GetAssetAsync(_conditionItem.GeotechnicalAsset.Value);
        }

        /// <summary>
        /// Resets the screen to read mode and derives both buttons from the parent asset's
        /// inspection status. For example, with the inspection InProgress and an item that is not
        /// local, Edit shows and Delete stays hidden; with any other status, neither shows.
        /// </summary>
        private async Task InitFlags()
        {
            IsEditing = false;

            ShowEdit = _parentAsset.InspectionStatus == InspectionStatus.InProgress;
            // Each flag is announced by name right after it is set, so the view rebinds ShowEdit
            // and ShowDelete.
            await RaisePropertyChanged(nameof(ShowEdit));

            ShowDelete = _conditionItem.IsLocal && _parentAsset.InspectionStatus == InspectionStatus.InProgress;
            await RaisePropertyChanged(nameof(ShowDelete));
        }

        /// <summary>
        /// The typed record loaded for the item's type in InitializeFormInputs, or null for a type
        /// without one.
        /// </summary>
        private ConditionItem TypedConditionItem() => _conditionItemType?.Value switch
        {
            "Animal Burrowing" => _animalBurrowing,
            "Cable Trench" => _cableTrench,
            "Cracked Pavement" => _crackedPavement,
            "Desiccation" => _desiccation,
            "Dislocated Barrier" => _dislocatedBarrier,
            "Dislocated Trees" => _dislocatedTrees,
            "Distorted Structure" => _distortedStructure,
            "Erosion" => _erosion,
            "General Defect" => _generalDefect,
            "General Hazard" => _generalHazard,
            "High Moisture Content" => _highMoistureContent,
            "Hydrophilic Vegetation" => _hydrophilicVegetation,
            "Landfill Proximity" => _landfillProximity,
            "Leachate" => _leachate,
            "Marshy" => _marshy,
            "Planar Failure" => _planarFailure,
            "Ponding" => _ponding,
            "Poor Backfilled Excavation" => _poorBackfilledExcavation,
            "Ravelling" => _ravelling,
            "Repair" => _repair,
            "Seepage" => _seepage,
            "Slip" => _slip,
            "Slope Bulge" => _slopeBulge,
            "Subsidence" => _subsidence,
            "Tension Cracks" => _tensionCracks,
            "Terracing" => _terracing,
            "Toe Debris" => _toeDebris,
            "Unbackfilled Excavation" => _unbackfilledExcavation,
            "Wedge Block Failure" => _wedgeBlockFailure,
            _ => null
        };

        /// <summary>
        /// Copies the fields the form writes into the base item onto the typed record, so that a
        /// single update carries both.
        /// </summary>
        private void AssignConditionItem(ConditionItem childConditionItem, ConditionItem conditionItem)
        {
            // Only the description, the review flag, the minimum distances and the "other"
            // description are copied. Every other field on the typed record keeps the value it was
            // loaded with.
            childConditionItem.Description = conditionItem.Description;
            childConditionItem.ReviewRequired = conditionItem.ReviewRequired;
            childConditionItem.MinDistanceRunning = conditionItem.MinDistanceRunning;
            childConditionItem.MinDistanceCommsCable = conditionItem.MinDistanceCommsCable;
            childConditionItem.MinDistanceHardshoulder = conditionItem.MinDistanceHardshoulder;
            childConditionItem.MinDistanceInhabited = conditionItem.MinDistanceInhabited;
            childConditionItem.MinDistanceSafetyBarrier = conditionItem.MinDistanceSafetyBarrier;
            childConditionItem.MinDistanceNonInhabited = conditionItem.MinDistanceNonInhabited;
            childConditionItem.MinDistanceCommsCabiner = conditionItem.MinDistanceCommsCabiner;
            childConditionItem.MinDistanceStructure = conditionItem.MinDistanceStructure;
            childConditionItem.MinDistanceDrainage = conditionItem.MinDistanceDrainage;
            childConditionItem.MinDistancePylon = conditionItem.MinDistancePylon;
            childConditionItem.MinDistanceBoundary = conditionItem.MinDistanceBoundary;
            childConditionItem.MinDistanceOther = conditionItem.MinDistanceOther;
            childConditionItem.DescriptionOther = conditionItem.DescriptionOther;
        }

        /// <summary>
        /// Confirm links the item to an activity without saving field edits.
        /// </summary>
        private async Task Confirm()
        {
            // With no default activity for this item, the user goes straight to the activity
            // picker in Confirm mode.
            var defaultActivity = await _activitiesService.GetDefaultActivityAsync(_conditionItem.Id, EntityType.ConditionItem);
            if (defaultActivity != null)
            {
                // The activity's type picklist supplies the readable type name used in the prompt.
                var picklist = await _picklistsService.GetPicklistAsync(defaultActivity.Type.Value);
                var message = new ConfirmationMessage
                {
                    Message = string.Format(Confirmations.ApplyDefaultActivity, defaultActivity.VisibleId, picklist.Value, defaultActivity.Date),
                    ConfirmationCallback = async (ok) =>
                    {
                        // Accepting links the default activity with the last argument set to true
                        // and hides Confirm. Declining does not cancel: it opens the picker so
                        // another activity can be chosen.
                        if (ok)
                        {
                            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _conditionItem.Id, EntityType.ConditionItem, true);
                            ShowConfirm = false;
                        }
                        else
                        {
                            await OpenSelectActivity(ActionType.Confirm);
                        }
                    }
                };
                // Raise is not awaited, so Confirm finishes once the prompt is shown; the link is
                // made later, inside the callback.
                _confirmationInteraction.Raise(message);
            }
            else
            {
                await OpenSelectActivity(ActionType.Confirm);
            }
        }

        /// <summary>
        /// Links the default activity, then saves the typed record (or the base item for a type
        /// without one) with the form's edits.
        /// </summary>
        private async Task OnOkClicked(Activity defaultActivity)
        {
            // The link is made before the save, and with false as the last argument, where Confirm
            // passes true.
            await _activitiesService.AddLinkActivityAsync(defaultActivity.Id, _conditionItem.Id, EntityType.ConditionItem, false);

            // For a type that has no typed record, the base item itself is saved; otherwise the
            // typed record, carrying the copied edits, is saved in its place.
            var typedConditionItem = TypedConditionItem();
            if (typedConditionItem != null)
            {
                AssignConditionItem(typedConditionItem, _conditionItem);
            }
            await _conditionItemsService.UpdateConditionItemAsync(typedConditionItem ?? _conditionItem, true);

            // InitFlags runs again after the save, which returns the screen to read mode and
            // re-evaluates Edit and Delete. Confirm is then hidden.
            await InitFlags();
            ShowConfirm = false;
        }

        private void Delete()
        {
            // The dialog's negative button reads "Cancel"; choosing it leaves the item untouched.
            var message = new ConfirmationMessage
            {
                Message = Confirmations.ConfirmDelete,
                NoText = "Cancel",
                ConfirmationCallback = async (ok) =>
                {
                    if (ok)
                    {
                        // The typed record is deleted when one matches the item's type; otherwise
                        // the base item is deleted.
                        await _conditionItemsService.DeleteConditionItemAsync(TypedConditionItem() ?? _conditionItem);

                        // The set the item belonged to is recalculated against the parent asset's
                        // geometry before navigating back to the asset's contents.
                        if (_conditionItem.ConditionSet != null)
                        {
                            await _geometryRecalculationsService.UpdateConditionSet(_conditionItem.ConditionSet.Value, _parentAsset.Geometry);
                        }

                        // The item no longer exists, so the screen moves to its parent asset's
                        // contents instead of going back to the item.
                        await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam
                        {
                            PackageId = _parameter.PackageId,
                            GeotechnicalAssetId = _parentAsset.Id
                        });
                    }
                }
            };
            _confirmationInteraction.Raise(message);
        }

        /// <summary>
        /// The form's edits are copied onto the typed record before navigating, because the
        /// activity picker receives the base item and every typed record and saves them itself.
        /// </summary>
        private async Task OpenSelectActivity(ActionType actionType)
        {
            var typedConditionItem = TypedConditionItem();
            if (typedConditionItem != null)
            {
                AssignConditionItem(typedConditionItem, _conditionItem);
            }

            // Every typed record field is passed whatever the item's type; the ActionType tells
            // the picker which action started it, for example Confirm when the default activity is
            // declined or absent.
            await _navigationService.Navigate<SelectActivityViewModel, SelectActivityNavParam>(new SelectActivityNavParam
            {
                PackageId = _parameter.PackageId,
                ConditionItem = _conditionItem,
                AnimalBurrowing = _animalBurrowing,
                CableTrench = _cableTrench,
                CrackedPavement = _crackedPavement,
                Desiccation = _desiccation,
                DislocatedBarrier = _dislocatedBarrier,
                DislocatedTrees = _dislocatedTrees,
                DistortedStructure = _distortedStructure,
                Erosion = _erosion,
                GeneralDefect = _generalDefect,
                GeneralHazard = _generalHazard,
                HighMoistureContent = _highMoistureContent,
                HydrophilicVegetation = _hydrophilicVegetation,
                LandfillProximity = _landfillProximity,
                Leachate = _leachate,
                Marshy = _marshy,
                PlanarFailure = _planarFailure,
                Ponding = _ponding,
                PoorBackfilledExcavation = _poorBackfilledExcavation,
                Ravelling = _ravelling,
                Repair = _repair,
                Seepage = _seepage,
                Slip = _slip,
                SlopeBulge = _slopeBulge,
                Subsidence = _subsidence,
                TensionCracks = _tensionCracks,
                Terracing = _terracing,
                ToeDebris = _toeDebris,
                UnbackfilledExcavation = _unbackfilledExcavation,
                WedgeBlockFailure = _wedgeBlockFailure,
                EntityType = EntityType.ConditionItem,
                ActionType = actionType
            });
        }
    }
}
