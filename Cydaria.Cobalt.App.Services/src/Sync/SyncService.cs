/*
 * Uploads the files of an asset's locally created documents, then builds one sync request that
 * holds the asset and every entity tied to it through activity links, each tagged with a sync
 * action. SyncFiles replaces each document's File id with the id the upload returns. SyncData
 * takes a document list in that shape and deletes those File ids on the server if building or
 * sending the request fails. Each public method stores the services it is given in instance
 * fields, and the private helpers read those fields, so a helper only works after its public
 * method has assigned them. SyncFiles rethrows on an exception, while SyncData logs the error and
 * returns a failed SyncResponse.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionSets;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.InventorySets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.Nrmrs;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Activities;
using Cydaria.Cobalt.App.Services.ConditionItems;
using Cydaria.Cobalt.App.Services.ConditionSets;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.InventoryItems;
using Cydaria.Cobalt.App.Services.InventorySets;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Nrmrs;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.Services.SlopeGeometries;
using Cydaria.Cobalt.SDK.Files;
using Cydaria.Cobalt.SDK.Geotechnical.Sync;
using Cydaria.Cobalt.SDK.Models.Documents;
using Cydaria.Cobalt.SDK.Models.Files;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Sync;
using Cydaria.Cobalt.Utilities.Http.Models;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Activity = Cydaria.Cobalt.SDK.Models.Geotechnical.Activities.Activity;
using AnimalBurrowing = Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.AnimalBurrowing;
using ConditionItem = Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems.ConditionItem;
using ConditionSet = Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.ConditionSet;
using Document = Cydaria.Cobalt.SDK.Models.Documents.Document;
using InventorySet = Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets.InventorySet;

namespace Cydaria.Cobalt.App.Services.Sync
{
    /// <summary>
    /// Sends one geotechnical asset and its related data to the server. Only two dependencies come
    /// in through the constructor; the other services arrive as method arguments on each call.
    /// </summary>
    public class SyncService : ISyncService
    {
        /// <summary>
        /// Sends the assembled SyncParameters and deletes uploaded files by id when a step fails.
        /// </summary>
        private readonly ISyncDataService _syncDataService;
        /// <summary>
        /// Uploads one file stream per call in SyncFiles.
        /// </summary>
        private readonly IFilesDataService _filesDataService;
        /// <summary>
        /// This field and the ones below are empty until SyncFiles or SyncData assigns them, and
        /// each call overwrites them with that call's arguments, so the private helpers always use
        /// the services from the latest call.
        /// </summary>
        private ActivitiesService _activitiesService;
        private SlopeGeometriesService _slopeGeometriesService;
        private InventoryItemsService _inventoryItemsService;
        private InventorySetsService _inventorySetsService;
        private ConditionItemsService _conditionItemsService;
        private ConditionSetsService _conditionSetsService;
        private NrmrsService _nrmrsService;
        /// <summary>
        /// Assigned in SyncFiles and read by GetDocuments, so it must be set before GetDocuments
        /// runs.
        /// </summary>
        private DocumentsService _documentsService;
        /// <summary>
        /// Assigned in SyncFiles and used there to open each document's stored file.
        /// </summary>
        private IFilesService _filesService;
        /// <summary>
        /// Used only by GetSyncLocations, once for each distinct location id.
        /// </summary>
        private LocationsService _locationsService;
        /// <summary>
        /// Resolves named picklists whose Id values are compared with entity Type fields to pick a
        /// branch.
        /// </summary>
        private PicklistsService _picklistsService;

        /// <summary>
        /// Stores only the two long-lived data services; the per-call services are assigned later
        /// by the public methods.
        /// </summary>
        public SyncService(ISyncDataService syncDataService, IFilesDataService filesDataService)
        {
            _syncDataService = syncDataService;
            _filesDataService = filesDataService;
        }

        /// <summary>
        /// Uploads every local document of the asset one at a time and returns those documents with
        /// File set to the server's file id. If an upload result holds no files, it logs the first
        /// error and returns null. If any exception occurs, it deletes the files already uploaded
        /// in this call and rethrows. Example: with three documents where the third upload throws,
        /// the two ids in fileIds are deleted and the exception reaches the caller.
        /// </summary>
        public async Task<List<Document>> SyncFiles(GeotechnicalAssetExtended assetExtended,
            DocumentsService documentsService, IFilesService filesService, IMvxLog log, Guid packageId)
        {
            // Records each server file id right after its upload so the catch block can remove
            // exactly the files this call created.
            var fileIds = new List<Guid>();
            try
            {
                // The services must be stored before GetDocuments runs, because it reads
                // _documentsService.
                _documentsService = documentsService;
                _filesService = filesService;
                var documents = await GetDocuments(assetExtended);
                foreach (var document in documents)
                {
                    // File is nullable; calling Value on a document with no file throws, and the
                    // catch block handles that like any other failure.
                    var fileToSync = await _filesService.GetFileStream(document.File.Value);
                    var apiFileStream = new ApiFileStream(fileToSync.File.Name, fileToSync.File.ContentType);
                    // The stored file is copied into an ApiFileStream that carries the original
                    // name and content type for the upload.
                    await fileToSync.FileStream.CopyToAsync(apiFileStream);
                    // After the copy the position sits at the end of the data, so it is reset to
                    // zero; otherwise the upload would start reading at the end.
                    apiFileStream.Position = 0;
                    var syncResult = await _filesDataService.UploadFileAsync(null, apiFileStream);
                    // Only the first returned file is used, since each call uploads a single
                    // stream.
                    if (syncResult.Files.Count > 0)
                    {
                        fileIds.Add(syncResult.Files.FirstOrDefault().Id);
                        // Changes the document object that GetDocuments returned, so the list this
                        // method returns carries server ids in place of local ones.
                        document.File = syncResult.Files.FirstOrDefault().Id;
                    }
                    else
                    {
                        // Logs the first error from the upload result, with the package id in the
                        // message so log lines from one package can be matched up.
                        log.Error(syncResult.Errors.FirstOrDefault().ToString(),
                            $"Package ID: {packageId}. Failed to sync file: {fileToSync.File.Name}");
                        return null;
                    }
                }

                return documents;
            }
            catch (Exception ex)
            {
                // The package id goes into the message so every failure in a package can be traced
                // to it.
                log.Error(ex, $"Package ID: {packageId}. Failed to sync files: {ex.Message}");

                // Calls the delete service only when at least one file went up before the failure.
                if (fileIds.Any())
                {
                    await _syncDataService.DeleteSyncedFiles(fileIds.ToArray());
                }

                // Rethrows so the caller learns the upload failed, after the uploaded files have
                // been cleaned up.
                throw;
            }
        }

        /// <summary>
        /// Gathers the asset's activities and linked entities, derives a sync action for each,
        /// packs them all into one SyncParameters and sends it. Any exception is logged, the files
        /// named by the documents' File ids are deleted, and a SyncResponse with SyncStatus false
        /// and the exception message is returned rather than thrown.
        /// </summary>
        public async Task<SyncResponse> SyncData(GeotechnicalAssetExtended assetExtended, List<Document> documents,
            ActivitiesService activitiesService, SlopeGeometriesService slopeGeometriesService,
            InventoryItemsService inventoryItemsService, InventorySetsService inventorySetsService,
            ConditionItemsService conditionItemsService, ConditionSetsService conditionSetsService,
            NrmrsService nrmrsService, LocationsService locationsService, PicklistsService picklistsService, IMvxLog log,
            Guid packageId)
        {
            try
            {
                // Every private helper below reads these fields, so they must all be assigned
                // before the first helper call.
                _activitiesService = activitiesService;
                _slopeGeometriesService = slopeGeometriesService;
                _inventoryItemsService = inventoryItemsService;
                _inventorySetsService = inventorySetsService;
                _conditionItemsService = conditionItemsService;
                _conditionSetsService = conditionSetsService;
                _nrmrsService = nrmrsService;
                _locationsService = locationsService;
                _picklistsService = picklistsService;

                // Loads all activities; the loop below keeps only those tied to this asset.
                var activities = await _activitiesService.GetActivitiesAsync();
                // These three picklist Ids are matched against activity.Type to sort activities
                // into data captures, inspections and monitorings.
                var dataCaptureType = await _picklistsService.GetPicklistAsync("DataCapture");
                var inspectionType = await _picklistsService.GetPicklistAsync("Inspection");
                var monitoringType = await _picklistsService.GetPicklistAsync("Monitoring");

                var dataCaptures = new List<DataCapture>();
                var inspections = new List<Inspection>();
                var monitorings = new List<Monitoring>();
                // Link records between activities and this asset's entities. Each has an Activity
                // id, an Entity id and an IsConfirmation flag, and they feed both the activity id
                // list and the sync actions.
                var activitySlopeGeometries =
                    await _activitiesService.GetActivitySlopeGeometriesAsync(assetExtended.Id);
                var activityInventoryItems =
                    await _activitiesService.GetActivityInventoryItemsAsync(assetExtended.Id);
                var activityConditionItems =
                    await _activitiesService.GetActivityConditionItemsAsync(assetExtended.Id);
                var activityInventorySets = await _activitiesService.GetActivityInventorySetsAsync(assetExtended.Id);
                var activityConditionSets = await _activitiesService.GetActivityConditionSetsAsync(assetExtended.Id);
                // May hold the same id more than once when one activity links to several entities;
                // Contains below is unaffected by duplicates.
                var activitiesIds = new List<Guid>();

                //Getting related activities id

                //Asset related activities
                activitiesIds.AddRange(
                    (await _activitiesService.GetAssetActivitiesAsync(assetExtended.Id))
                    .Select(x => x.Id));
                //Slope Geometries related activities
                activitiesIds.AddRange(
                    activitySlopeGeometries.Select(x => x.Activity));
                //Inventory Items related activities
                activitiesIds.AddRange(
                    activityInventoryItems.Select(x => x.Activity));
                //Condition items related activities
                activitiesIds.AddRange(
                    activityConditionItems.Select(x => x.Activity));
                //InventorySets related activities
                activitiesIds.AddRange(
                    activityInventorySets.Select(x => x.Activity));
                //ConditionSets related activities
                activitiesIds.AddRange(
                    activityConditionSets.Select(x => x.Activity));

                // Checks each activity against the collected ids; Contains scans the list, so the
                // cost grows with the number of activities times the number of links.
                foreach (var activity in activities)
                {
                    if (activitiesIds.Contains(activity.Id))
                    {
                        // Only the activities of this asset are stamped with its Area and saved.
                        activity.Area = assetExtended.Area;
                        // Saves the Area change locally before the activity's detail record is
                        // loaded.
                        await _activitiesService.UpdateActivityAsync(activity);

                        // An activity whose Type matches none of the three picklists is still
                        // stamped and saved but goes into none of the three lists.
                        if (activity.Type == dataCaptureType.Id)
                            dataCaptures.Add(await _activitiesService.GetDataCaptureAsync(activity.Id));
                        else if (activity.Type == inspectionType.Id)
                            inspections.Add(await _activitiesService.GetInspectionAsync(activity.Id));
                        else if (activity.Type == monitoringType.Id)
                            monitorings.Add(await _activitiesService.GetMonitoringAsync(activity.Id));
                    }
                }

                //Getting entities
                var slopeGeometries =
                    await GetSlopeGeometriesFromActivities(activitySlopeGeometries);
                // Each helper fetches one entity per link, in link order.
                var inventoryItems = await GetInventoryItemsFromActivities(activityInventoryItems);
                var conditionItems = await GetConditionItemsFromActivities(activityConditionItems);
                var inventorySets = await GetInventorySetsFromActivities(activityInventorySets);
                var conditionSets = await GetConditionSetsFromActivities(activityConditionSets);

                // Finds inventory items that linked condition items refer to but that are not
                // linked themselves. This list may repeat an id: if two condition items both point
                // to unlinked item P, P appears twice.
                var parentInventoryItemIds = conditionItems.Where(c => c.InventoryItem.HasValue &&
                                                                       !inventoryItems.Any(i => i.Id == c.InventoryItem))
                    .Select(c => c.InventoryItem).ToList();

                foreach (var parentInventoryItemId in parentInventoryItemIds)
                {
                    // The Where clause above keeps only values that have HasValue, so Value cannot
                    // throw here.
                    var parentInventoryItemIdValue = parentInventoryItemId.Value;
                    
                    // Skips ids already fetched, so in the example above P is fetched and added
                    // only once even though it appears twice.
                    if (!inventoryItems.Select(i => i.Id).Contains(parentInventoryItemIdValue))
                    {
                        // Parent items are added to inventoryItems so they are sent with the
                        // request and their locations are collected by GetSyncLocations.
                        inventoryItems.Add(await _inventoryItemsService.GetInventoryItemAsync(parentInventoryItemIdValue));
                    }
                }


                // Object initializer members run in the order written, so the awaited helpers
                // below run one after another, not at the same time.
                var syncParameters = new SyncParameters
                {
                    SyncAsset = new SyncAsset
                    {
                        Action = assetExtended.IsLocal ? SyncAction.Create : SyncAction.Update,
                        GeotechnicalAsset = assetExtended
                    },
                    //Using activitySlopeGeometries to set the action to the sync
                    SyncSlopeGeometries = GetSyncSlopeGeometries(slopeGeometries, activitySlopeGeometries),
                    //Using activityInventoryItems to set the action to the sync
                    SyncInventoryItems =
                        await GetSyncInventoryItems(inventoryItems, parentInventoryItemIds, activityInventoryItems),
                    //Using activityConditionItems to set the action to the sync
                    SyncConditionItems = await GetSyncConditionItems(conditionItems, activityConditionItems),
                    //Using activityInventorySets to set the action to the sync
                    SyncInventorySets = await GetSyncInventorySets(activityInventorySets),
                    //Using activityConditionSets to set the action to the sync
                    SyncConditionSets = await GetSyncConditionSets(activityConditionSets),
                    //Using asset, inventoryItems and conditionItems to set the action to the sync
                    SyncNrmrs = await GetSyncNrmrs(assetExtended),
                    //Using assetExtended, slopeGeometries, inventoryItems, conditionItems, inventorySets and conditionSets to set the action to the sync
                    SyncLocations = await GetSyncLocations(assetExtended, slopeGeometries, inventoryItems,
                        conditionItems,
                        inventorySets, conditionSets),
                    ActivityAsset = (await _activitiesService.GetActivityAssetsAsync()).FirstOrDefault(a =>
                        a.Entity == assetExtended.Id),
                    ActivitySlopeGeometries = activitySlopeGeometries,
                    ActivityInventoryItems = activityInventoryItems,
                    ActivityConditionItems = activityConditionItems,
                    ActivityInventorySets = activityInventorySets,
                    ActivityConditionSets = activityConditionSets,
                    DataCaptures = dataCaptures,
                    Inspections = inspections,
                    Monitorings = monitorings,
                    Documents = documents
                };

                // Returns the server's response as is; only an exception leads to the failure
                // response built in the catch block.
                return await _syncDataService.SyncData(syncParameters);
            }
            catch (Exception e)
            {
                // Logged with the package id, as in SyncFiles.
                log.Error(e, $"Package ID: {packageId}. Failed to sync data: {e.Message}");

                // Each document's File here is expected to be the server id set by SyncFiles, so
                // those uploaded files are deleted when the data sync fails.
                if (documents.Any())
                {
                    // Calling Value throws if a document has no file id; that exception would
                    // leave this catch block.
                    await _syncDataService.DeleteSyncedFiles(documents.Select(d => d.File.Value).ToArray());
                }

                // Reports the failure through the response instead of rethrowing, unlike
                // SyncFiles.
                return new SyncResponse
                {
                    SyncStatus = false,
                    Message = e.Message
                };
            }
        }

        /// <summary>
        /// Fetches the slope geometry named by each link, one awaited call at a time. If two links
        /// point to the same geometry, it appears twice in the result.
        /// </summary>
        private async Task<List<SlopeGeometryExtended>> GetSlopeGeometriesFromActivities(
            List<ActivitySlopeGeometry> activitySlopeGeometries)
        {
            var slopeGeometries = new List<SlopeGeometryExtended>();
            foreach (var activitySlopeGeometry in activitySlopeGeometries)
            {
                slopeGeometries.Add(await _slopeGeometriesService.GetSlopeGeometryAsync(activitySlopeGeometry.Entity));
            }

            return slopeGeometries;
        }

        /// <summary>
        /// Fetches the inventory item for each link in order. Parent items that have no link are
        /// added later by SyncData, not here.
        /// </summary>
        private async Task<List<InventoryItem>> GetInventoryItemsFromActivities(
            List<ActivityInventoryItem> activityInventoryItems)
        {
            var inventoryItems = new List<InventoryItem>();
            foreach (var activityInventoryItem in activityInventoryItems)
            {
                inventoryItems.Add(await _inventoryItemsService.GetInventoryItemAsync(activityInventoryItem.Entity));
            }

            return inventoryItems;
        }

        /// <summary>
        /// Fetches the condition item for each link. Their InventoryItem references are what
        /// SyncData uses to find unlinked parent items.
        /// </summary>
        private async Task<List<ConditionItem>> GetConditionItemsFromActivities(
            List<ActivityConditionItem> activityConditionItems)
        {
            var conditionItems = new List<ConditionItem>();
            foreach (var activityConditionItem in activityConditionItems)
            {
                conditionItems.Add(await _conditionItemsService.GetConditionItemAsync(activityConditionItem.Entity));
            }

            return conditionItems;
        }

        /// <summary>
        /// Fetches the inventory set for each link. The result feeds only GetSyncLocations;
        /// GetSyncInventorySets loads its own copies.
        /// </summary>
        private async Task<List<InventorySet>> GetInventorySetsFromActivities(
            List<ActivityInventorySet> activityInventorySets)
        {
            var inventorySets = new List<InventorySet>();
            foreach (var activityInventorySet in activityInventorySets)
            {
                inventorySets.Add(await _inventorySetsService.GetInventorySetAsync(activityInventorySet.Entity));
            }

            return inventorySets;
        }

        /// <summary>
        /// Fetches the condition set for each link. As with inventory sets, the result is used only
        /// to collect locations.
        /// </summary>
        private async Task<List<ConditionSet>> GetConditionSetsFromActivities(
            List<ActivityConditionSet> activityConditionSets)
        {
            var conditionSets = new List<ConditionSet>();
            foreach (var activityConditionSet in activityConditionSets)
            {
                conditionSets.Add(await _conditionSetsService.GetConditionSetAsync(activityConditionSet.Entity));
            }

            return conditionSets;
        }

        /// <summary>
        /// Sets each geometry's action. A local geometry is Create; otherwise Delete if its link
        /// has IsConfirmation set, else Update. Every geometry here came from a link, so the lookup
        /// finds one for each item passed in from SyncData.
        /// </summary>
        private List<SyncSlopeGeometry> GetSyncSlopeGeometries(List<SlopeGeometryExtended> slopeGeometries,
            List<ActivitySlopeGeometry> activitySlopeGeometries)
        {
            var syncSlopeGeometries = new List<SyncSlopeGeometry>();
            foreach (var slopeGeometry in slopeGeometries)
            {
                // FirstOrDefault picks the first link for the geometry; with duplicate links the
                // first one decides the action.
                var activitySlopeGeometry =
                    activitySlopeGeometries.FirstOrDefault(a => a.Entity == slopeGeometry.Id);
                syncSlopeGeometries.Add(new SyncSlopeGeometry
                {
                    Action = slopeGeometry.IsLocal
                        ? SyncAction.Create
                        : activitySlopeGeometry.IsConfirmation
                            ? SyncAction.Delete
                            : SyncAction.Update,
                    SlopeGeometry = slopeGeometry
                });
            }

            return syncSlopeGeometries;
        }

        /// <summary>
        /// Builds one SyncInventoryItem per item. Parent items fetched only to back condition items
        /// get Unknown and no detail records. Other items get the same Create, Delete or Update
        /// rule as slope geometries, plus the one detail record whose picklist Id matches the
        /// item's Type.
        /// </summary>
        private async Task<List<SyncInventoryItem>> GetSyncInventoryItems(List<InventoryItem> inventoryItems,
            IEnumerable<Guid?> parentInventoryItemIds, List<ActivityInventoryItem> activityInventoryItems)
        {
            var syncInventoryItems = new List<SyncInventoryItem>();
            // Five type picklists are loaded once per call, not once per item.
            var accessConstraintType = await _picklistsService.GetPicklistAsync("Access Constraint");
            var drainageType = await _picklistsService.GetPicklistAsync("Drainage");
            var geologyMaterialType = await _picklistsService.GetPicklistAsync("Geology Material");
            var sgmType = await _picklistsService.GetPicklistAsync("SGM");
            var vegetationType = await _picklistsService.GetPicklistAsync("Vegetation");

            foreach (var item in inventoryItems)
            {
                // Parent items have no link, so this is null for them; the parent branch below is
                // checked first and never reads IsConfirmation.
                var activityInventoryItem =
                    activityInventoryItems.FirstOrDefault(a => a.Entity == item.Id);

                // Rounds the item's coordinates to 12 decimal places on the item object itself, so
                // later readers of these objects in this call see the rounded values. Value throws
                // if a coordinate is null.
                item.StartEasting = Math.Round(item.StartEasting.Value, 12);
                item.StartNorthing = Math.Round(item.StartNorthing.Value, 12);
                item.EndEasting = Math.Round(item.EndEasting.Value, 12);
                item.EndNorthing = Math.Round(item.EndNorthing.Value, 12);

                //if item is a parent item, should not add an action, the same thing for item details
                if (parentInventoryItemIds.Contains(item.Id))
                {
                    // Unknown marks the item as included only for reference, with no create,
                    // update or delete requested.
                    syncInventoryItems.Add(new SyncInventoryItem
                    {
                        Action = SyncAction.Unknown,
                        InventoryItem = item
                    });
                }
                else
                {
                    // Only the detail whose picklist matches is fetched. Example: if Type equals
                    // the Drainage picklist Id, GetDrainageAsync is awaited and the other four
                    // details stay null.
                    syncInventoryItems.Add(new SyncInventoryItem
                    {
                        Action = item.IsLocal
                            ? SyncAction.Create
                            : activityInventoryItem.IsConfirmation
                                ? SyncAction.Delete
                                : SyncAction.Update,
                        InventoryItem = item,
                        AccessConstraint = item.Type.Value == accessConstraintType.Id
                            ? await _inventoryItemsService.GetAccessConstraintAsync(item.Id)
                            : null,
                        Drainage = item.Type.Value == drainageType.Id
                            ? await _inventoryItemsService.GetDrainageAsync(item.Id)
                            : null,
                        GeologyMaterial = item.Type.Value == geologyMaterialType.Id
                            ? await _inventoryItemsService.GetGeologyMaterialAsync(item.Id)
                            : null,
                        Sgm = item.Type.Value == sgmType.Id ? await _inventoryItemsService.GetSgmAsync(item.Id) : null,
                        Vegetation = item.Type.Value == vegetationType.Id
                            ? await _inventoryItemsService.GetVegetationAsync(item.Id)
                            : null
                    });
                }
            }

            // The list keeps the order of the items passed in: linked items first, then the
            // parents SyncData added.
            return syncInventoryItems;
        }

        /// <summary>
        /// Builds one SyncConditionItem per condition item with the Create, Delete or Update rule,
        /// rounded coordinates, and the detail record for whichever of the 29 condition types
        /// matches the item's Type.
        /// </summary>
        private async Task<List<SyncConditionItem>> GetSyncConditionItems(List<ConditionItem> conditionItems,
            List<ActivityConditionItem> activityConditionItems)
        {
            var syncConditionItems = new List<SyncConditionItem>();
            // Each named picklist is looked up once per call; its Id is matched against item.Type
            // below to choose which detail service method to await.
            var animalBurrowingType = await _picklistsService.GetPicklistAsync("Animal Burrowing");
            var cableTrenchType = await _picklistsService.GetPicklistAsync("Cable Trench");
            var crackedPavementType = await _picklistsService.GetPicklistAsync("Cracked Pavement");
            var desiccationType = await _picklistsService.GetPicklistAsync("Desiccation");
            var dislocatedBarrierType = await _picklistsService.GetPicklistAsync("Dislocated Barrier");
            var dislocatedTreesType = await _picklistsService.GetPicklistAsync("Dislocated Trees");
            var distortedStructureType = await _picklistsService.GetPicklistAsync("Distorted Structure");
            var erosionType = await _picklistsService.GetPicklistAsync("Erosion");
            var generalDefectType = await _picklistsService.GetPicklistAsync("General Defect");
            var generalHazardType = await _picklistsService.GetPicklistAsync("General Hazard");
            var highMoistureContentType = await _picklistsService.GetPicklistAsync("High Moisture Content");
            var hydrophilicVegetationType = await _picklistsService.GetPicklistAsync("Hydrophilic Vegetation");
            var landfillProximityType = await _picklistsService.GetPicklistAsync("Landfill Proximity");
            var leachateType = await _picklistsService.GetPicklistAsync("Leachate");
            var marshyType = await _picklistsService.GetPicklistAsync("Marshy");
            var planarFailureType = await _picklistsService.GetPicklistAsync("Planar Failure");
            var pondingType = await _picklistsService.GetPicklistAsync("Ponding");
            var poorBackfilledExcavationType = await _picklistsService.GetPicklistAsync("Poor Backfilled Excavation");
            var ravellingType = await _picklistsService.GetPicklistAsync("Ravelling");
            var repairType = await _picklistsService.GetPicklistAsync("Repair");
            var seepageType = await _picklistsService.GetPicklistAsync("Seepage");
            var slipType = await _picklistsService.GetPicklistAsync("Slip");
            var slopeBulgeType = await _picklistsService.GetPicklistAsync("Slope Bulge");
            var subsidenceType = await _picklistsService.GetPicklistAsync("Subsidence");
            var tensionCracksType = await _picklistsService.GetPicklistAsync("Tension Cracks");
            var terracingType = await _picklistsService.GetPicklistAsync("Terracing");
            var toeDebrisType = await _picklistsService.GetPicklistAsync("Toe Debris");
            var unbackfilledExcavationType = await _picklistsService.GetPicklistAsync("Unbackfilled Excavation");
            var wedgeBlockFailureType = await _picklistsService.GetPicklistAsync("Wedge Block Failure");

            // Every condition item came from a link, so the lookup below is expected to find one.
            foreach (var item in conditionItems)
            {
                var activityConditionItem =
                    activityConditionItems.FirstOrDefault(a => a.Entity == item.Id);

                // Same 12-decimal rounding as for inventory items, applied to the item object
                // itself.
                item.StartEasting = Math.Round(item.StartEasting.Value, 12);
                item.StartNorthing = Math.Round(item.StartNorthing.Value, 12);
                item.EndEasting = Math.Round(item.EndEasting.Value, 12);
                item.EndNorthing = Math.Round(item.EndNorthing.Value, 12);

                // Each detail is fetched only when its picklist Id equals the item's Type, so
                // normally one is set and the rest stay null; two would be set only if two
                // picklists shared an Id.
                syncConditionItems.Add(new SyncConditionItem
                {
                    Action = item.IsLocal
                        ? SyncAction.Create
                        : activityConditionItem.IsConfirmation
                            ? SyncAction.Delete
                            : SyncAction.Update,
                    ConditionItem = item,
                    AnimalBurrowing = item.Type.Value == animalBurrowingType.Id
                        ? await _conditionItemsService.GetAnimalBurrowingAsync(item.Id)
                        : null,
                    CableTrench = item.Type.Value == cableTrenchType.Id
                        ? await _conditionItemsService.GetCableTrenchAsync(item.Id)
                        : null,
                    CrackedPavement = item.Type.Value == crackedPavementType.Id
                        ? await _conditionItemsService.GetCrackedPavementAsync(item.Id)
                        : null,
                    Desiccation = item.Type.Value == desiccationType.Id
                        ? await _conditionItemsService.GetDesiccationAsync(item.Id)
                        : null,
                    DislocatedBarrier = item.Type.Value == dislocatedBarrierType.Id
                        ? await _conditionItemsService.GetDislocatedBarrierAsync(item.Id)
                        : null,
                    DislocatedTrees = item.Type.Value == dislocatedTreesType.Id
                        ? await _conditionItemsService.GetDislocatedTreesAsync(item.Id)
                        : null,
                    DistortedStructure = item.Type.Value == distortedStructureType.Id
                        ? await _conditionItemsService.GetDistortedStructureAsync(item.Id)
                        : null,
                    Erosion = item.Type.Value == erosionType.Id
                        ? await _conditionItemsService.GetErosionAsync(item.Id)
                        : null,
                    GeneralDefect = item.Type.Value == generalDefectType.Id
                        ? await _conditionItemsService.GetGeneralDefectAsync(item.Id)
                        : null,
                    GeneralHazard = item.Type.Value == generalHazardType.Id
                        ? await _conditionItemsService.GetGeneralHazardAsync(item.Id)
                        : null,
                    HighMoistureContent = item.Type.Value == highMoistureContentType.Id
                        ? await _conditionItemsService.GetHighMoistureContentAsync(item.Id)
                        : null,
                    HydrophilicVegetation = item.Type.Value == hydrophilicVegetationType.Id
                        ? await _conditionItemsService.GetHydrophilicVegetationAsync(item.Id)
                        : null,
                    LandfillProximity = item.Type.Value == landfillProximityType.Id
                        ? await _conditionItemsService.GetLandfillProximityAsync(item.Id)
                        : null,
                    Leachate = item.Type.Value == leachateType.Id
                        ? await _conditionItemsService.GetLeachateAsync(item.Id)
                        : null,
                    Marshy = item.Type.Value == marshyType.Id
                        ? await _conditionItemsService.GetMarshyAsync(item.Id)
                        : null,
                    PlanarFailure = item.Type.Value == planarFailureType.Id
                        ? await _conditionItemsService.GetPlanarFailureAsync(item.Id)
                        : null,
                    Ponding = item.Type.Value == pondingType.Id
                        ? await _conditionItemsService.GetPondingAsync(item.Id)
                        : null,
                    PoorBackfilledExcavation = item.Type.Value == poorBackfilledExcavationType.Id
                        ? await _conditionItemsService.GetPoorBackfilledExcavationAsync(item.Id)
                        : null,
                    Ravelling = item.Type.Value == ravellingType.Id
                        ? await _conditionItemsService.GetRavellingAsync(item.Id)
                        : null,
                    Repair = item.Type.Value == repairType.Id
                        ? await _conditionItemsService.GetRepairAsync(item.Id)
                        : null,
                    Seepage = item.Type.Value == seepageType.Id
                        ? await _conditionItemsService.GetSeepageAsync(item.Id)
                        : null,
                    Slip = item.Type.Value == slipType.Id
                        ? await _conditionItemsService.GetSlipAsync(item.Id)
                        : null,
                    SlopeBulge = item.Type.Value == slopeBulgeType.Id
                        ? await _conditionItemsService.GetSlopeBulgeAsync(item.Id)
                        : null,
                    Subsidence = item.Type.Value == subsidenceType.Id
                        ? await _conditionItemsService.GetSubsidenceAsync(item.Id)
                        : null,
                    TensionCracks = item.Type.Value == tensionCracksType.Id
                        ? await _conditionItemsService.GetTensionCracksAsync(item.Id)
                        : null,
                    Terracing = item.Type.Value == terracingType.Id
                        ? await _conditionItemsService.GetTerracingAsync(item.Id)
                        : null,
                    ToeDebris = item.Type.Value == toeDebrisType.Id
                        ? await _conditionItemsService.GetToeDebrisAsync(item.Id)
                        : null,
                    UnbackfilledExcavation = item.Type.Value == unbackfilledExcavationType.Id
                        ? await _conditionItemsService.GetUnbackfilledExcavationAsync(item.Id)
                        : null,
                    WedgeBlockFailure = item.Type.Value == wedgeBlockFailureType.Id
                        ? await _conditionItemsService.GetWedgeBlockFailureAsync(item.Id)
                        : null
                });
            }

            // One entry per condition item, in the same order as conditionItems.
            return syncConditionItems;
        }

        /// <summary>
        /// Fetches each linked inventory set again and applies the Create, Delete or Update rule
        /// using that link's IsConfirmation flag.
        /// </summary>
        private async Task<List<SyncInventorySet>> GetSyncInventorySets(
            List<ActivityInventorySet> activityInventorySets)
        {
            // Built from the links directly, so duplicate links yield duplicate entries, each with
            // its own link's action.
            var syncInventorySets = new List<SyncInventorySet>();
            foreach (var activityInventorySet in activityInventorySets)
            {
                var inventorySet = await _inventorySetsService.GetInventorySetAsync(activityInventorySet.Entity);
                syncInventorySets.Add(new SyncInventorySet
                {
                    Action = inventorySet.IsLocal
                        ? SyncAction.Create
                        : activityInventorySet.IsConfirmation
                            ? SyncAction.Delete
                            : SyncAction.Update,
                    InventorySet = inventorySet
                });
            }

            return syncInventorySets;
        }

        /// <summary>
        /// Same as GetSyncInventorySets, for condition sets: a fresh fetch per link and the same
        /// action rule.
        /// </summary>
        private async Task<List<SyncConditionSet>> GetSyncConditionSets(List<ActivityConditionSet> activityConditionSets)
        {
            var syncConditionSets = new List<SyncConditionSet>();
            foreach (var activityConditionSet in activityConditionSets)
            {
                var conditionSet =
                    await _conditionSetsService.GetConditionSetAsync(activityConditionSet.Entity);
                syncConditionSets.Add(new SyncConditionSet
                {
                    Action = conditionSet.IsLocal
                        ? SyncAction.Create
                        : activityConditionSet.IsConfirmation
                            ? SyncAction.Delete
                            : SyncAction.Update,
                    ConditionSet = conditionSet
                });
            }

            return syncConditionSets;
        }

        /// <summary>
        /// Gathers NRMRs from all inventory items, condition items and condition sets attached to
        /// the asset, whether or not they have an activity link. Local NRMRs become Create and
        /// edited non-local ones become Update; any others are left out of the request entirely.
        /// </summary>
        private async Task<List<SyncNrmr>> GetSyncNrmrs(GeotechnicalAssetExtended asset)
        {
            // Queries by asset, unlike the link-based lists SyncData uses, so this can include
            // entities that no activity touches.
            var inventoryItems = await _inventoryItemsService.GetInventoryItemsAsync(EntityType.Asset, asset.Id);
            var conditionItems = await _conditionItemsService.GetConditionItemsAsync(EntityType.Asset, asset.Id);
            var conditionSets = await _conditionSetsService.GetConditionSetsAsync(asset.Id);

            var nrmrs = new List<NrmrExtended>();
            foreach (var inventoryItem in inventoryItems)
            {
                // NRMRs are collected per owning entity type; an entity with none adds nothing.
                nrmrs.AddRange(await _nrmrsService.GetNrmrsAsync(EntityType.InventoryItem, inventoryItem.Id));
            }

            foreach (var conditionItem in conditionItems)
            {
                nrmrs.AddRange(await _nrmrsService.GetNrmrsAsync(EntityType.ConditionItem, conditionItem.Id));
            }

            foreach (var conditionSet in conditionSets)
            {
                nrmrs.AddRange(await _nrmrsService.GetNrmrsAsync(EntityType.ConditionSet, conditionSet.Id));
            }

            var syncNrmrs = new List<SyncNrmr>();
            foreach (var nrmr in nrmrs)
            {
                // IsLocal is checked first, so a local NRMR that was also edited is still sent as
                // Create.
                if (nrmr.IsLocal)
                {
                    syncNrmrs.Add(new SyncNrmr
                    {
                        Action = SyncAction.Create,
                        Nrmr = nrmr
                    });
                }
                else if (!nrmr.IsLocal && nrmr.HasBeenEdited)
                {
                    syncNrmrs.Add(new SyncNrmr
                    {
                        Action = SyncAction.Update,
                        Nrmr = nrmr
                    });
                }
            }

            // Unchanged non-local NRMRs are absent here, whereas unchanged locations are still
            // sent with Unknown.
            return syncNrmrs;
        }

        /// <summary>
        /// Collects every location id the asset and its entities refer to, removes duplicates,
        /// fetches each location and tags it Create, Update or Unknown.
        /// </summary>
        private async Task<List<SyncLocation>> GetSyncLocations(GeotechnicalAssetExtended asset,
            List<SlopeGeometryExtended> slopeGeometries,
            List<InventoryItem> inventoryItems, List<ConditionItem> conditionItems, List<InventorySet> inventorySets,
            List<ConditionSet> conditionSets)
        {
            var locationIds = new List<Guid>();
            // The asset's start and end locations are required; Value throws if either is null.
            locationIds.Add(asset.StartLocation.Value);
            locationIds.Add(asset.EndLocation.Value);

            // Only slope geometries of the Intermediate type have their own location included.
            var intermediateType = await _picklistsService.GetPicklistAsync("Intermediate");

            foreach (var slopeGeometry in slopeGeometries)
            {
                if (slopeGeometry.Type == intermediateType.Id)
                    locationIds.Add(slopeGeometry.Location.Value);
            }

            foreach (var item in inventoryItems)
            {
                // Start and end are required for items, while the mid location is optional and
                // checked for null.
                locationIds.Add(item.StartLocation.Value);
                locationIds.Add(item.EndLocation.Value);
                if (item.MidLocation != null)
                    locationIds.Add(item.MidLocation.Value);
            }

            foreach (var conditionItem in conditionItems)
            {
                locationIds.Add(conditionItem.StartLocation.Value);
                locationIds.Add(conditionItem.EndLocation.Value);
                if (conditionItem.MidLocation != null)
                    locationIds.Add(conditionItem.MidLocation.Value);
            }

            // Sets may lack start or end locations, so both are checked before adding.
            foreach (var inventorySet in inventorySets)
            {
                if (inventorySet.StartLocation != null)
                    locationIds.Add(inventorySet.StartLocation.Value);
                if (inventorySet.EndLocation != null)
                    locationIds.Add(inventorySet.EndLocation.Value);
            }

            foreach (var conditionSet in conditionSets)
            {
                if (conditionSet.StartLocation != null)
                    locationIds.Add(conditionSet.StartLocation.Value);
                if (conditionSet.EndLocation != null)
                    locationIds.Add(conditionSet.EndLocation.Value);
            }

            var syncLocations = new List<SyncLocation>();
            // Distinct makes shared points load once. Example: if an inventory item and a
            // condition item both start at location L, L is fetched once and yields one
            // SyncLocation.
            foreach (var locationId in locationIds.Distinct())
            {
                var location = await _locationsService.GetLocationAsync(locationId);
                var syncLocation = new SyncLocation
                {
                    Location = location
                };

                // The three branches cover every combination of IsLocal and HasBeenEdited, so
                // every location gets an explicit action.
                if (location.IsLocal)
                {
                    syncLocation.Action = SyncAction.Create;
                }
                else if (!location.IsLocal && location.HasBeenEdited)
                {
                    syncLocation.Action = SyncAction.Update;
                }
                else if (!location.IsLocal && !location.HasBeenEdited)
                {
                    // Unchanged server locations are still sent, tagged Unknown, unlike unchanged
                    // NRMRs which are left out.
                    syncLocation.Action = SyncAction.Unknown;
                }

                syncLocations.Add(syncLocation);
            }

            return syncLocations;
        }

        /// <summary>
        /// Returns only the asset's documents flagged IsLocal; other documents are not re-uploaded
        /// by SyncFiles.
        /// </summary>
        private async Task<List<Document>> GetDocuments(GeotechnicalAssetExtended assetExtended)
        {
            var documentsExtended =
                await _documentsService.GetDocumentsAsync(assetExtended.Id, EntityType.Asset);

            var documents = new List<Document>();
            foreach (var document in documentsExtended)
            {
                if (document.IsLocal)
                {
                    documents.Add(document);
                }
            }

            return documents;
        }
    }
}
