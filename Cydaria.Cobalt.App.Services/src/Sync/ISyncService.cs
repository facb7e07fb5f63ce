/*
 * Declares synchronisation of one geotechnical asset in two calls: SyncFiles yields a list of
 * documents, and SyncData takes such a list back along with the asset, so the first call's result
 * can feed the second.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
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
using Cydaria.Cobalt.SDK.Models.Documents;
using Cydaria.Cobalt.SDK.Models.Sync;
using MvvmCross.Logging;

namespace Cydaria.Cobalt.App.Services.Sync
{
    public interface ISyncService
    {
        /// <summary>
        /// The documents and files services, logger and package id are supplied per call as
        /// arguments.
        /// </summary>
        Task<List<Document>> SyncFiles(GeotechnicalAssetExtended assetExtended, DocumentsService documentsService, IFilesService filesService, IMvxLog log, Guid packageId);
        /// <summary>
        /// All nine collaborating services are passed as concrete instances, together with the
        /// logger and package id, and the outcome comes back as an SDK SyncResponse.
        /// </summary>
        Task<SyncResponse> SyncData(GeotechnicalAssetExtended assetExtended, List<Document> documents, ActivitiesService activitiesService, SlopeGeometriesService slopeGeometriesService, InventoryItemsService inventoryItemsService, InventorySetsService inventorySetsService, ConditionItemsService conditionItemsService, ConditionSetsService conditionSetsService, NrmrsService nrmrsService, LocationsService locationsService, PicklistsService picklistsService, IMvxLog log, Guid packageId);
    }
}
