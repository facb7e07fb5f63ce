/*
 * Declares the package-scoped condition item contract. Items are downloaded by geotechnical asset
 * ids, then read under a parent entity (EntityType plus Guid) as enumerables, summary-keyed
 * dictionaries or counts. A single item can be fetched by Guid, by visible int id, or through one
 * typed getter per condition kind. Items are written through generic single and bulk add, single
 * and bulk update, and single delete.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.ConditionItems
{
    public interface IConditionItemsService
    {
        /// <summary>
        /// Both download-and-persist and download-and-update return only Guid sequences, not the
        /// condition items themselves.
        /// </summary>
        Task<IEnumerable<Guid>> DownloadAndPersistConditionItemsAsync(IEnumerable<Guid> geotechnicalAssetIds);
        Task<IEnumerable<Guid>> DownloadAndUpdateConditionItemsAsync(IEnumerable<Guid> geotechnicalAssetIds);

        /// <summary>
        /// The plural typed download also takes a List of condition item ids; when omitted, route
        /// is null and updateConditionItem is false.
        /// </summary>
        Task<IEnumerable<T>> DownloadConditionItemsTypeAsync<T>(IEnumerable<Guid> geotechnicalAssetIds, List<Guid> conditionItemIds, string route = null, bool updateConditionItem = false) where T : ConditionItem;
        /// <summary>
        /// The single-asset variant names its flag updateInventoryItem instead of
        /// updateConditionItem; it also defaults to false, as does route to null.
        /// </summary>
        Task<IEnumerable<T>> DownloadConditionItemTypeAsync<T>(Guid geotechnicalAssetId, string route = null, bool updateInventoryItem = false) where T : ConditionItem;

        /// <summary>
        /// Parent lookups pair the Guid with an EntityType, so the same id is queried under a
        /// specific parent kind.
        /// </summary>
        Task<IEnumerable<ConditionItem>> GetConditionItemsAsync(EntityType parentEntityType, Guid parentId);
        Task<IDictionary<ConditionItemSummary, ConditionItem>> GetConditionItemsDictionaryAsync(EntityType parentEntityType, Guid parentId);
        Task<int> GetConditionItemsCountAsync(EntityType parentEntityType, Guid parentId);
        Task<ConditionItem> GetConditionItemAsync(Guid conditionItemId);
        /// <summary>
        /// Each typed getter from here down takes the condition item Guid and returns its own
        /// specific type, so callers needing one kind avoid casting from ConditionItem.
        /// </summary>
        Task<AnimalBurrowing> GetAnimalBurrowingAsync(Guid conditionItemId);
        Task<CableTrench> GetCableTrenchAsync(Guid conditionItemId);
        Task<CrackedPavement> GetCrackedPavementAsync(Guid conditionItemId);
        Task<Desiccation> GetDesiccationAsync(Guid conditionItemId);
        Task<DislocatedBarrier> GetDislocatedBarrierAsync(Guid conditionItemId);
        Task<DislocatedTrees> GetDislocatedTreesAsync(Guid conditionItemId);
        Task<DistortedStructure> GetDistortedStructureAsync(Guid conditionItemId);
        Task<Erosion> GetErosionAsync(Guid conditionItemId);
        Task<GeneralDefect> GetGeneralDefectAsync(Guid conditionItemId);
        Task<GeneralHazard> GetGeneralHazardAsync(Guid conditionItemId);
        Task<HighMoistureContent> GetHighMoistureContentAsync(Guid conditionItemId);
        Task<HydrophilicVegetation> GetHydrophilicVegetationAsync(Guid conditionItemId);
        Task<LandfillProximity> GetLandfillProximityAsync(Guid conditionItemId);
        Task<Leachate> GetLeachateAsync(Guid conditionItemId);
        Task<Marshy> GetMarshyAsync(Guid conditionItemId);
        Task<PlanarFailure> GetPlanarFailureAsync(Guid conditionItemId);
        Task<Ponding> GetPondingAsync(Guid conditionItemId);
        Task<PoorBackfilledExcavation> GetPoorBackfilledExcavationAsync(Guid conditionItemId);
        Task<Ravelling> GetRavellingAsync(Guid conditionItemId);
        Task<Repair> GetRepairAsync(Guid conditionItemId);
        Task<Seepage> GetSeepageAsync(Guid conditionItemId);
        Task<Slip> GetSlipAsync(Guid conditionItemId);
        Task<SlopeBulge> GetSlopeBulgeAsync(Guid conditionItemId);
        Task<Subsidence> GetSubsidenceAsync(Guid conditionItemId);
        Task<TensionCracks> GetTensionCracksAsync(Guid conditionItemId);
        Task<Terracing> GetTerracingAsync(Guid conditionItemId);
        Task<ToeDebris> GetToeDebrisAsync(Guid conditionItemId);
        Task<UnbackfilledExcavation> GetUnbackfilledExcavationAsync(Guid conditionItemId);
        Task<WedgeBlockFailure> GetWedgeBlockFailureAsync(Guid conditionItemId);
        /// <summary>
        /// Visible-id overload of GetConditionItemAsync, chosen when the argument is an int.
        /// </summary>
        Task<ConditionItem> GetConditionItemAsync(int visibleId);
        Task AddConditionItemAsync<T>(T conditionItem) where T : ConditionItem;
        Task AddConditionItemsAsync<T>(IEnumerable<T> conditionItems) where T : ConditionItem;

        /// <summary>
        /// updateStatus defaults to true, so omitting it is the same as passing true.
        /// </summary>
        Task UpdateConditionItemAsync(ConditionItem conditionItem, bool updateStatus = true);
        Task UpdateConditionItemsAsync<T>(IEnumerable<T> conditionItems) where T : ConditionItem;
        /// <summary>
        /// Delete takes the whole ConditionItem rather than an id and, unlike add and update, has
        /// no bulk form.
        /// </summary>
        Task DeleteConditionItemAsync(ConditionItem conditionItem);
    }
}
