/*
 * Recomputes where slope records, inventory items, condition items and their enclosing sets sit
 * against a parent road geometry, which is passed in as a string. Each public method loads records
 * through the injected services and snaps points onto the parent line through the geometries
 * service. It then builds a centre line and a buffer outline, writes coordinates, chainage and
 * shape text back onto the record, and saves. A set's extent is read from the saved locations of
 * its items. For a set to follow moved items, UpdateItem must therefore have saved those items'
 * locations before UpdateInventorySet or UpdateConditionSet runs. SnapLocation and AssignLocation
 * change and return the same LocationExtended they are given, so callers see the change on their
 * own object.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Geometries;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Network.Geometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.Offsets;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.SlopeGeometries;

namespace Cydaria.Cobalt.App.Services.GeometryRecalculations
{
    /// <summary>
    /// Holds no state of its own beyond the injected services. Every call loads its records fresh
    /// and keeps nothing between calls.
    /// </summary>
    public class GeometryRecalculationsService : IGeometryRecalculationsService, IDisposable
    {
        /// <summary>
        /// Each service is assigned once in the constructor and only read afterwards. Methods pull
        /// records through these services rather than keeping copies.
        /// </summary>
        private readonly ILocationsService _locationsService;
        private readonly ISlopeGeometriesService _slopeGeometriesService;
        private readonly IInventoryItemsService _inventoryItemsService;
        private readonly IConditionItemsService _conditionItemsService;
        private readonly IInventorySetsService _inventorySetsService;
        private readonly IConditionSetsService _conditionSetsService;
        private readonly IGeometriesService _geometriesService;
        private readonly IConversionsService _conversionsService;
        /// <summary>
        /// Kept only so that Dispose can release it. No other method here reads or writes through
        /// it.
        /// </summary>
        private readonly PackagePersistenceService _persistenceService;
        /// <summary>
        /// Stores the services as given. A null argument is not rejected here; it only fails when a
        /// method that uses that service runs.
        /// </summary>
        public GeometryRecalculationsService(
            ILocationsService locationsService,
            ISlopeGeometriesService slopeGeometriesService,
            IInventoryItemsService inventoryItemsService,
            IConditionItemsService conditionItemsService,
            IInventorySetsService inventorySetsService,
            IConditionSetsService conditionSetsService,
            IGeometriesService geometriesService,
            IConversionsService conversionsService,
            PackagePersistenceService persistenceService)
        {
            _locationsService = locationsService;
            _slopeGeometriesService = slopeGeometriesService;
            _inventoryItemsService = inventoryItemsService;
            _conditionItemsService = conditionItemsService;
            _inventorySetsService = inventorySetsService;
            _conditionSetsService = conditionSetsService;
            _geometriesService = geometriesService;
            _conversionsService = conversionsService;
            _persistenceService = persistenceService;
        }

        /// <summary>
        /// Snaps the slope's single location to the parent line, saves it, and copies its chainage
        /// onto the slope record so both stay in step.
        /// </summary>
        public async Task UpdateSlopeGeometry(SlopeGeometryExtended slopeGeometry, string parentGeometry)
        {
            // Location.Value throws when the slope has no location id, so this method needs a
            // slope that already has one.
            var slopeLocation = await _locationsService.GetLocationAsync(slopeGeometry.Location.Value);
            // SnapLocation changes the loaded object in place. It is called with its default added
            // chainage, so the location gets the raw snap chainage and new snapped coordinates.
            slopeLocation = SnapLocation(slopeLocation, parentGeometry);
            await _locationsService.UpdateLocationAsync(slopeLocation);
            // The location is saved before the slope. The slope then takes the chainage already
            // written to the location, so both records hold the same value; a null snap chainage
            // is copied as null.
            slopeGeometry.Chainage = slopeLocation.Chainage;
            await _slopeGeometriesService.UpdateSlopeGeometryAsync(slopeGeometry);
        }

        /// <summary>
        /// Rebuilds one item's locations, centre line and buffer outline against the parent road
        /// geometry, then saves the item and its locations. Items with a mid point are built around
        /// that point and the item length. Otherwise the shape spans the start and end points. Any
        /// other entity type only has its locations snapped and saved.
        /// </summary>
        public async Task UpdateItem(Guid itemId, EntityType entityType, string parentGeometry, int? chainageToAdd = 0)
        {
            //Models
            LocationExtended startLocation = null;
            LocationExtended midLocation = null;
            LocationExtended endLocation = null;
            var hasMidLocation = false;
            // Both values are overwritten for either item kind. They keep these initial values
            // only in the default branch, which never reads them.
            double? itemLength = 0;
            double? bufferDistance = 0;
            InventoryItem inventoryItem = null;
            ConditionItem conditionItem = null;

            //Build models
            switch (entityType)
            {
                // Loads the inventory item and its locations. Whether a mid point exists decides
                // which shaping path runs below.
                case EntityType.InventoryItem:
                    {
                        //Get the inventory item
                        inventoryItem = await _inventoryItemsService.GetInventoryItemAsync(itemId);
                        var len = inventoryItem.ItemLength;
                        // A null length is kept as null rather than 0, so the geometry service can
                        // tell when no length is given.
                        itemLength = len != null ? (double)len : (double?)null;

                        // The buffer half-width differs by record kind: 9 for inventory items, 15
                        // for condition items, 12 for inventory sets and 18 for condition sets.
                        // Changing one alters only that kind's outline.
                        bufferDistance = Models.Constants.Offsets.INVENTORY_ITEM_DISTANCE;

                        //Check for an mid location
                        if (inventoryItem.MidLocation != null)
                            hasMidLocation = true;

                        //Get the locations
                        if (hasMidLocation)
                        {
                            // In the mid-point path, a missing start or end stays null here. It is
                            // added later as a new location built from the geometry result.
                            startLocation = inventoryItem.StartLocation != null ? await _locationsService.GetLocationAsync(inventoryItem.StartLocation.Value) : null;
                            // MidLocation was just checked to be non-null, so this .Value read
                            // cannot throw.
                            midLocation = await _locationsService.GetLocationAsync(inventoryItem.MidLocation.Value);
                            endLocation = inventoryItem.EndLocation != null ? await _locationsService.GetLocationAsync(inventoryItem.EndLocation.Value) : null;
                        }          
                        else
                        {
                            // Without a mid point, a missing end means no geometry is built below,
                            // because the start and end path needs both points.
                            startLocation = inventoryItem.StartLocation != null ? await _locationsService.GetLocationAsync(inventoryItem.StartLocation.Value) : null;
                            endLocation = inventoryItem.EndLocation != null ? await _locationsService.GetLocationAsync(inventoryItem.EndLocation.Value) : null;
                        }
                        break;
                    }
                // Loads the same way as the inventory case; only the service and the buffer
                // constant differ.
                case EntityType.ConditionItem:
                    {
                        //Get the condition item
                        conditionItem = await _conditionItemsService.GetConditionItemAsync(itemId);
                        var len = conditionItem.ItemLength;
                        itemLength = len != null ? (double)len : (double?)null;
                        bufferDistance = Models.Constants.Offsets.CONDITION_ITEM_DISTANCE;

                        //Check for an mid location
                        if (conditionItem.MidLocation != null)
                            hasMidLocation = true;

                        //Get the locations
                        if (hasMidLocation)
                        {
                            startLocation = conditionItem.StartLocation != null ? await _locationsService.GetLocationAsync(conditionItem.StartLocation.Value) : null;
                            midLocation = await _locationsService.GetLocationAsync(conditionItem.MidLocation.Value);
                            endLocation = conditionItem.EndLocation != null ? await _locationsService.GetLocationAsync(conditionItem.EndLocation.Value) : null;
                        }
                        else
                        {
                            startLocation = conditionItem.StartLocation != null ? await _locationsService.GetLocationAsync(conditionItem.StartLocation.Value) : null;
                            endLocation = conditionItem.EndLocation != null ? await _locationsService.GetLocationAsync(conditionItem.EndLocation.Value) : null;
                        }
                        break;
                    }
                // Any other entity type leaves every location null and hasMidLocation false, so
                // neither branch below saves anything.
                default:
                    {
                        break;
                    }
            }

            //Within function
            if (hasMidLocation)
            {
                //Snap the mid location to the parent
                midLocation = SnapLocation(midLocation, parentGeometry);

                //Create the geometry
                var result = _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetMiddlePointParameters
                {
                    Geometry = new Offset
                    {
                        Geometry = _conversionsService.GetGeometryFromString(parentGeometry)
                    },
                    PickedMidPoint = new SimplePoint
                    {
                        GpsEasting = midLocation.GpsEasting,
                        GpsNorthing = midLocation.GpsNorthing
                    },
                    SnappedMidPoint = new SimplePoint
                    {
                        GpsEasting = midLocation.SnapEastingOS,
                        GpsNorthing = midLocation.SnapNorthingOS
                    },
                    Length = itemLength,
                    BufferDistance = bufferDistance
                });

                //Add the chainage to the result
                result.StartLocation.Chainage = result.StartLocation.Chainage + chainageToAdd;
                // All three result chainages are shifted by the same amount. For example, a mid
                // chainage of 40.0 with chainageToAdd of 100 is stored as 140.0. A null
                // chainageToAdd turns all three into null.
                result.MidLocation.Chainage = result.MidLocation.Chainage + chainageToAdd;
                result.EndLocation.Chainage = result.EndLocation.Chainage + chainageToAdd;

                //Set
                switch (entityType)
                {
                    case EntityType.InventoryItem:
                        {
                            // The item is saved before its locations are added or updated. The
                            // mid-point result supplies the start and end coordinates and chainage
                            // directly.
                            inventoryItem = SetInventoryItem(inventoryItem, result);
                            // If the item had no start or end id, SetInventoryItem has just
                            // pointed it at the result's location ids. The new location records
                            // added below are built from those same result locations.
                            await _inventoryItemsService.UpdateInventoryItemAsync(inventoryItem, true);
                            break;
                        }
                    case EntityType.ConditionItem:
                        {
                            // Same as the inventory case. This overload does not recompute
                            // ItemLength, so the condition item keeps the length it was loaded
                            // with.
                            conditionItem = SetConditionItem(conditionItem, result);
                            await _conditionItemsService.UpdateConditionItemAsync(conditionItem, true);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                //Get the result locations
                var resultStartLocation = new LocationExtended(result.StartLocation)
                {
                    IsLocal = startLocation == null ? true : startLocation.IsLocal,
                    HasBeenEdited = startLocation == null ? false : startLocation.HasBeenEdited,
                };
                // midLocation was loaded from a non-null id, so its flags are read without a null
                // check.
                var resultMidLocation = new LocationExtended(result.MidLocation)
                {
                    IsLocal = midLocation.IsLocal,
                    HasBeenEdited = midLocation.HasBeenEdited,
                };
                // A brand-new end location, like a new start, is marked local and not yet edited.
                var resultEndLocation = new LocationExtended(result.EndLocation)
                {
                    IsLocal = endLocation == null ? true : endLocation.IsLocal,
                    HasBeenEdited = endLocation == null ? false : endLocation.HasBeenEdited,
                };            

                //Add or update the start location
                if (startLocation == null)
                {
                    // A missing start becomes the result location itself and is added as a new
                    // record rather than updated.
                    startLocation = resultStartLocation;
                    await _locationsService.AddLocationAsync(startLocation);
                }
                else
                {
                    // An existing start keeps its own record. AssignLocation overwrites its fields
                    // in place, which is why its return value is not needed here.
                    AssignLocation(startLocation, resultStartLocation);
                    await _locationsService.UpdateLocationAsync(startLocation);
                }

                //Handle the end location
                if (endLocation == null)
                {
                    // Same add-or-update rule as the start. The end is handled after the start,
                    // and both are handled after the item save above.
                    endLocation = resultEndLocation;
                    await _locationsService.AddLocationAsync(endLocation);
                }
                else
                {
                    endLocation = AssignLocation(endLocation, resultEndLocation);
                    await _locationsService.UpdateLocationAsync(endLocation);
                }
                //Handle the mid location
                midLocation = AssignLocation(midLocation, resultMidLocation);
                // The mid location always exists in this branch, so it is only ever updated. It
                // takes the result's rounded coordinates and its shifted chainage.
                await _locationsService.UpdateLocationAsync(midLocation);
            }
            else
            {
                //Snap and update the start location
                if (startLocation != null)
                {
                    // Each end is snapped and saved separately, so a single-ended item still gets
                    // its position updated even when no geometry can be built.
                    startLocation = SnapLocation(startLocation, parentGeometry, chainageToAdd);
                    // chainageToAdd is applied here through SnapLocation. In the mid-point branch
                    // it is instead added to the geometry result's chainages.
                    await _locationsService.UpdateLocationAsync(startLocation);

                    //if there's no end location, a condition item must still have its start location updated
                    if (endLocation == null && entityType == EntityType.ConditionItem)
                    {
                        // This overload copies only the start coordinates and chainage. The
                        // condition item's geometry, offset and end fields stay as they were. An
                        // inventory item with no end gets no item save at all, only the location
                        // save above.
                        conditionItem = SetConditionItem(conditionItem, startLocation);
                        await _conditionItemsService.UpdateConditionItemAsync(conditionItem, true);
                    }
                }
                //Snap and update the end location
                if (endLocation != null)
                {
                    // The end is snapped on its own. A location-only save therefore still happens
                    // when the start is missing and no geometry can be built.
                    endLocation = SnapLocation(endLocation, parentGeometry, chainageToAdd);
                    await _locationsService.UpdateLocationAsync(endLocation);
                }

                //We need to have both a start and end location to make a geometry
                if (startLocation != null && endLocation != null)
                {
                    //Create the geometry
                    var result = _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetParameters
                    {
                        Geometry = new Offset
                        {
                            Geometry = _conversionsService.GetGeometryFromString(parentGeometry)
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
                        BufferDistance = bufferDistance
                    },true);

                    //Set
                    switch (entityType)
                    {
                        case EntityType.InventoryItem:
                            {
                                // In this path the item's start and end come from the snapped
                                // locations rather than from the geometry result.
                                inventoryItem = SetInventoryItem(inventoryItem, result, startLocation, endLocation);
                                // This overload does not touch ItemLength or the item's location
                                // ids, because the existing start and end records were updated in
                                // place.
                                await _inventoryItemsService.UpdateInventoryItemAsync(inventoryItem, true);
                                break;
                            }
                        case EntityType.ConditionItem:
                            {
                                // Condition items also get ItemLength recomputed from the two
                                // snapped chainages. Inventory items keep their stored length.
                                conditionItem = SetConditionItem(conditionItem, result, startLocation, endLocation);
                                await _conditionItemsService.UpdateConditionItemAsync(conditionItem, true);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes a set's extent from all of its items. The set runs from the lowest-chainage
        /// item location to the highest, whichever item those belong to.
        /// </summary>
        public async Task UpdateInventorySet(Guid inventorySetId, string parentGeometry)
        {
            //Models
            var inventorySet = await _inventorySetsService.GetInventorySetAsync(inventorySetId);
            // Every item whose parent is this set is read. The extent therefore reflects all
            // current members, not only items changed in this call.
            var inventoryItems = await _inventoryItemsService.GetInventoryItemsAsync(EntityType.InventorySet, inventorySet.Id);
            // Both ends of every item go into one list. The set's start and end can thus come from
            // different items, or both from one long item.
            var locationIds = new List<Guid>();

            //Within function
            foreach (var item in inventoryItems)
            {
                if (item.StartLocation != null)
                    locationIds.Add(item.StartLocation.Value);
                if (item.EndLocation != null)
                    locationIds.Add(item.EndLocation.Value);
            }

            // If any item lacks an end location, the block below is skipped. The set is then saved
            // further down with the extent it already had.
            if (inventoryItems.Any())
            {
                //Only when every item has an end location
                if (inventoryItems.Any(item => item.EndLocation == null) == false)
                {
                    //Get the first and last locations
                    var locations = await _locationsService.GetLocationsAsync(locationIds);
                    // Start and end are picked from all the collected locations by the locations
                    // service. They are then fed into the same start and end offset build used for
                    // items, with the set's own buffer constant.
                    var startLocation = _locationsService.GetMinChainageLocation(locations);
                    var endLocation = _locationsService.GetMaxChainageLocation(locations);

                    //Create them
                    var result = _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetParameters
                    {
                        Geometry = new Offset
                        {
                            Geometry = _conversionsService.GetGeometryFromString(parentGeometry)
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
                        BufferDistance = Models.Constants.Offsets.INVENTORY_SET_DISTANCE
                    },true);

                    //Update
                    inventorySet.StartLocation = startLocation.Id;
                    // The set stores the chosen locations' ids and their picked GPS coordinates,
                    // not the snapped ones. Only the built shape uses the snapped points.
                    inventorySet.StartChainage = startLocation.Chainage;
                    inventorySet.StartEasting = startLocation.GpsEasting;
                    inventorySet.StartNorthing = startLocation.GpsNorthing;
                    inventorySet.EndLocation = endLocation.Id;
                    inventorySet.EndChainage = endLocation.Chainage;
                    inventorySet.EndEasting = endLocation.GpsEasting;
                    inventorySet.EndNorthing = endLocation.GpsNorthing;
                    // Geometry and Offset are stored as the text form of the centre and buffer
                    // shapes returned by the geometries service.
                    inventorySet.Geometry = result.CenterOffset.Geometry.ToString();
                    inventorySet.Offset = result.BufferOffset.Geometry.ToString();
                }
            }

            //In case all items in the set were deleted
            if (!inventoryItems.Any())
            {
                // With no items left, every extent field is cleared so the set keeps no stale
                // position. This runs only when the item list is empty.
                inventorySet = SetInventorySetToEmpty(inventorySet);
            }

            //Finally, update
            await _inventorySetsService.UpdateInventorySetAsync(inventorySet);
        }

        /// <summary>
        /// Mirrors UpdateInventorySet for condition sets, with a wider buffer of 18.
        /// </summary>
        public async Task UpdateConditionSet(Guid conditionSetId, string parentGeometry)
        {
            //Models
            var conditionSet = await _conditionSetsService.GetConditionSetAsync(conditionSetId);
            // Same flow as the inventory set: read all member items, collect both ends, and
            // rebuild the extent only when every item has an end.
            var conditionItems = await _conditionItemsService.GetConditionItemsAsync(EntityType.ConditionSet, conditionSet.Id);
            var locationIds = new List<Guid>();

            //Within function
            foreach (var item in conditionItems)
            {
                if (item.StartLocation != null)
                    locationIds.Add(item.StartLocation.Value);
                if (item.EndLocation != null)
                    locationIds.Add(item.EndLocation.Value);
            }

            if (conditionItems.Any()) {          
                //Only when every item has an end location
                if (conditionItems.Any(item => item.EndLocation == null) == false) {
                    //Get the first and last locations
                    var locations = await _locationsService.GetLocationsAsync(locationIds);
                    // As with inventory sets, the two chosen locations may belong to different
                    // items.
                    var startLocation = _locationsService.GetMinChainageLocation(locations);
                    var endLocation = _locationsService.GetMaxChainageLocation(locations);

                    //Create them
                    var offsetGeometry = _geometriesService.CreateGeometryOffset(new CreateGeometryOffsetParameters
                    {
                        Geometry = new Offset
                        {
                            Geometry = _conversionsService.GetGeometryFromString(parentGeometry)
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
                    },true);

                    //Update
                    conditionSet.StartLocation = startLocation.Id;
                    // The picked GPS coordinates are stored, not the snapped ones, matching the
                    // inventory set.
                    conditionSet.StartChainage = startLocation.Chainage;
                    conditionSet.StartEasting = startLocation.GpsEasting;
                    conditionSet.StartNorthing = startLocation.GpsNorthing;
                    conditionSet.EndLocation = endLocation.Id;
                    conditionSet.EndChainage = endLocation.Chainage;
                    conditionSet.EndEasting = endLocation.GpsEasting;
                    conditionSet.EndNorthing = endLocation.GpsNorthing;
                    conditionSet.Geometry = offsetGeometry.CenterOffset.Geometry.ToString();
                    conditionSet.Offset = offsetGeometry.BufferOffset.Geometry.ToString();                
                }
            }

            //In case all items in the set were deleted
            if (!conditionItems.Any())
                conditionSet = SetConditionSetToEmpty(conditionSet);

            // The set is saved in every case: when its extent was rebuilt, when it was cleared, or
            // when it was left unchanged because some item had no end.
            await _conditionSetsService.UpdateConditionSetAsync(conditionSet);
        }

        //Other methods
        public LocationExtended SnapLocation(LocationExtended location, string parentGeometry, int? chainageToAdd = 0)
        {
            // Parses the parent line from its string on each call and snaps the picked GPS point
            // onto it. The picked GpsEasting and GpsNorthing are left as they were; only the
            // snapped pair and the chainage change. For example, a snap chainage of 412.5 with
            // chainageToAdd of 25 stores 437.5, and with the default 0 it stores 412.5.
            var snapPoint = _geometriesService.CreateGeometrySnap(new CreateGeometrySnapParameters
            {
                PickedPoint = new SimplePoint
                {
                    GpsEasting = location.GpsEasting,
                    GpsNorthing = location.GpsNorthing
                },
                Geometry = new Offset
                {
                    Geometry = _conversionsService.GetGeometryFromString(parentGeometry)
                }
            });

            //Update the locations
            location.SnapEastingOS = snapPoint.GpsEasting;
            location.SnapNorthingOS = snapPoint.GpsNorthing;

            // Nullable arithmetic applies here: if either the snap chainage or chainageToAdd is
            // null, the stored chainage becomes null.
            location.Chainage = snapPoint.Chainage + chainageToAdd;

            //return
            return location;
        }

        /// <summary>
        /// Copies every field of originLocation onto targetLocation, keeping targetLocation's own
        /// identity, so the existing record is updated in place rather than replaced. Coordinates
        /// are rounded to 5 decimal places, so 431250.1234567 is stored as 431250.12346. Chainage
        /// uses .Value, so originLocation must carry a chainage or this throws.
        /// </summary>
        public Models.Locations.LocationExtended AssignLocation(LocationExtended targetLocation, LocationExtended originLocation) {
            // Plain fields are copied unconditionally, so a null in originLocation overwrites a
            // value on the target.
            targetLocation.Description = originLocation.Description;
            targetLocation.ManualOverrideOS = originLocation.ManualOverrideOS;
            targetLocation.ManualOverrideIAMS = originLocation.ManualOverrideIAMS;
            targetLocation.NetworkSegmentOS = originLocation.NetworkSegmentOS;
            targetLocation.NetworkSegmentIAMS = originLocation.NetworkSegmentIAMS;
            targetLocation.CarriagewayType = originLocation.CarriagewayType;
            targetLocation.RoadChainage = originLocation.RoadChainage;
            targetLocation.ReferenceDistance = originLocation.ReferenceDistance;
            targetLocation.ReferenceDirection = originLocation.ReferenceDirection;
            targetLocation.ReferenceNonGps = originLocation.ReferenceNonGps;
            targetLocation.IsLocal = originLocation.IsLocal;
            targetLocation.HasBeenEdited = originLocation.HasBeenEdited;
            // To counter this error because of rounding issues:
            //Precise decimal arithmetic caused a division by zero. Dividend: '46,749091693315834E179', Divisor: '0.0'.
            //and this:
            //Precise decimal arithmetic overflowed. Dividend: '1,0811965450075296614434549189E+29', Divisor: '0.0'.
            targetLocation.GpsEasting = Math.Round(originLocation.GpsEasting.Value, 5);
            // GpsEasting and GpsNorthing are read with .Value, so originLocation must carry both
            // picked coordinates or this throws.
            targetLocation.GpsNorthing = Math.Round(originLocation.GpsNorthing.Value, 5);
            // Snapped coordinates are copied only as a pair. If either half is null, the target
            // keeps its previous snapped easting and northing, so a half-set pair is never
            // written.
            if (originLocation.SnapEastingOS != null)
            {
                if (originLocation.SnapNorthingOS != null)
                {
                    targetLocation.SnapEastingOS = Math.Round(originLocation.SnapEastingOS.Value, 5);
                    targetLocation.SnapNorthingOS = Math.Round(originLocation.SnapNorthingOS.Value, 5);
                }
            }
            // The same paired rule applies to the IAMS snapped coordinates.
            if (originLocation.SnapEastingIAMS != null)
            {
                if (originLocation.SnapNorthingIAMS != null)
                {
                    targetLocation.SnapEastingIAMS = Math.Round(originLocation.SnapEastingIAMS.Value, 5);
                    targetLocation.SnapNorthingIAMS = Math.Round(originLocation.SnapNorthingIAMS.Value, 5);
                }
            }
            // Chainage is assigned last. If this .Value read throws, the target has already been
            // partly overwritten above.
            targetLocation.Chainage = originLocation.Chainage.Value;
            return targetLocation;
        }

        //Dispose
        public void Dispose()
        {
            // Only the persistence service is disposed; the other injected services are not
            // disposed here.
            _persistenceService.Dispose();
        }

        //private methods
        private InventoryItem SetInventoryItem(InventoryItem inventoryItem, CreateGeometryMidPointOffsetResult result)
        {
            // Used by the mid-point path. Coordinates and chainage come from the geometry result,
            // which already has chainageToAdd applied.
            inventoryItem.Geometry = result.CenterOffset.Geometry.ToString();
            inventoryItem.Offset = result.BufferOffset.Geometry.ToString();
            //Only set the location id when it is missing
            if (inventoryItem.StartLocation == null)
                inventoryItem.StartLocation = result.StartLocation.Id;
            inventoryItem.StartEasting = result.StartLocation.GpsEasting;
            inventoryItem.StartNorthing = result.StartLocation.GpsNorthing;
            inventoryItem.StartChainage = result.StartLocation.Chainage;
            //Only set the location id when it is missing
            if (inventoryItem.EndLocation == null)
                inventoryItem.EndLocation = result.EndLocation.Id;
            inventoryItem.EndEasting = result.EndLocation.GpsEasting;
            inventoryItem.EndNorthing = result.EndLocation.GpsNorthing;
            inventoryItem.EndChainage = result.EndLocation.Chainage;
            return inventoryItem;
        }
        /// <summary>
        /// Used when both ends were snapped. Coordinates and chainage come from those snapped
        /// locations, and the item's location ids and ItemLength are left unchanged.
        /// </summary>
        private InventoryItem SetInventoryItem(InventoryItem inventoryItem, CreateGeometryOffsetResult result, Location startLocation, Location endLocation)
        {
            inventoryItem.Geometry = result.CenterOffset.Geometry.ToString();
            inventoryItem.Offset = result.BufferOffset.Geometry.ToString();
            inventoryItem.StartEasting = startLocation.GpsEasting;
            inventoryItem.StartNorthing = startLocation.GpsNorthing;
            inventoryItem.StartChainage = startLocation.Chainage;
            inventoryItem.EndEasting = endLocation.GpsEasting;
            inventoryItem.EndNorthing = endLocation.GpsNorthing;
            inventoryItem.EndChainage = endLocation.Chainage;
            return inventoryItem;
        }
        /// <summary>
        /// Condition-item twin of the mid-point SetInventoryItem. Like that method, it leaves
        /// ItemLength as loaded.
        /// </summary>
        private ConditionItem SetConditionItem(ConditionItem conditionItem, CreateGeometryMidPointOffsetResult result)
        {
            conditionItem.Geometry = result.CenterOffset.Geometry.ToString();
            conditionItem.Offset = result.BufferOffset.Geometry.ToString();
            //Only set the location id when it is missing
            if (conditionItem.StartLocation == null)
                conditionItem.StartLocation = result.StartLocation.Id;
            conditionItem.StartEasting = result.StartLocation.GpsEasting;
            conditionItem.StartNorthing = result.StartLocation.GpsNorthing;
            conditionItem.StartChainage = result.StartLocation.Chainage;
            //Only set the location id when it is missing
            if (conditionItem.EndLocation == null)
                conditionItem.EndLocation = result.EndLocation.Id;
            conditionItem.EndEasting = result.EndLocation.GpsEasting;
            conditionItem.EndNorthing = result.EndLocation.GpsNorthing;
            conditionItem.EndChainage = result.EndLocation.Chainage;
            return conditionItem;
        }
        /// <summary>
        /// StartChainage and EndChainage must be non-null for the length below. That holds only
        /// when both snaps produced a chainage and chainageToAdd was not null.
        /// </summary>
        private ConditionItem SetConditionItem(ConditionItem conditionItem, CreateGeometryOffsetResult result, Location startLocation, Location endLocation)
        {
            conditionItem.Geometry = result.CenterOffset.Geometry.ToString();
            conditionItem.Offset = result.BufferOffset.Geometry.ToString();
            conditionItem.StartEasting = startLocation.GpsEasting;
            conditionItem.StartNorthing = startLocation.GpsNorthing;
            conditionItem.StartChainage = startLocation.Chainage;
            conditionItem.EndEasting = endLocation.GpsEasting;
            conditionItem.EndNorthing = endLocation.GpsNorthing;
            conditionItem.EndChainage = endLocation.Chainage;
            // The length is taken from the chainage difference and is unsigned, so the point order
            // along the road does not matter. A start of 120 and an end of 85 give 35.
            conditionItem.ItemLength = Math.Abs(conditionItem.EndChainage.Value - conditionItem.StartChainage.Value);
            return conditionItem;
        }
        /// <summary>
        /// Used when a condition item has a start but no end. It sets no geometry, so any earlier
        /// shape stays on the record.
        /// </summary>
        private ConditionItem SetConditionItem(ConditionItem conditionItem, Location startLocation)
        {
            conditionItem.StartEasting = startLocation.GpsEasting;
            conditionItem.StartNorthing = startLocation.GpsNorthing;
            conditionItem.StartChainage = startLocation.Chainage;
            return conditionItem;
        }
        /// <summary>
        /// Resets every extent field together so a set never keeps a start without an end, or a
        /// shape without a location.
        /// </summary>
        private InventorySetExtended SetInventorySetToEmpty(InventorySetExtended inventorySet)
        {
            // Location ids are cleared on the set, but the location records themselves are not
            // deleted here.
            inventorySet.StartLocation = null;
            inventorySet.StartChainage = null;
            inventorySet.StartEasting = null;
            inventorySet.StartNorthing = null;
            inventorySet.EndLocation = null;
            inventorySet.EndChainage = null;
            inventorySet.EndEasting = null;
            inventorySet.EndNorthing = null;
            inventorySet.Geometry = null;
            inventorySet.Offset = null;
            return inventorySet;
        }
        /// <summary>
        /// Condition-set twin of SetInventorySetToEmpty; it clears the same ten fields.
        /// </summary>
        private ConditionSetExtended SetConditionSetToEmpty(ConditionSetExtended conditionSet)
        {
            conditionSet.StartLocation = null;
            conditionSet.StartChainage = null;
            conditionSet.StartEasting = null;
            conditionSet.StartNorthing = null;
            conditionSet.EndLocation = null;
            conditionSet.EndChainage = null;
            conditionSet.EndEasting = null;
            conditionSet.EndNorthing = null;
            conditionSet.Geometry = null;
            conditionSet.Offset = null;
            return conditionSet;
        }
    }
}
