/*
 * Declares the contract for locations tied to geotechnical assets, slope geometries, inventory
 * items and condition items. Download, persist and update overloads are chosen by the element type
 * of the sequence passed in. Local reads work by identifier or through a dictionary built from
 * trimmed records, and writes work on single or batched locations. Two synchronous members pick
 * the highest- or lowest-chainage location from a sequence the caller supplies.
 */
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Locations
{
    public interface ILocationsService
    {
        /// <summary>
        /// The persist overloads take the SDK asset model, while the update overloads below take
        /// the app's extended asset model. Slope geometries, inventory items and condition items
        /// use the same type in both.
        /// </summary>
        Task DownloadAndPersistLocationsAsync(IEnumerable<GeotechnicalAsset> geotechnicalAssets);
        Task DownloadAndPersistLocationsAsync(IEnumerable<SlopeGeometry> slopeGeometries);
        Task DownloadAndPersistLocationsAsync(IEnumerable<InventoryItem> inventoryItems);
        Task DownloadAndPersistLocationsAsync(IEnumerable<ConditionItem> conditionItems);
        Task DownloadAndUpdateLocationsAsync(IEnumerable<GeotechnicalAssetExtended> geotechnicalAssets);
        Task DownloadAndUpdateLocationsAsync(IEnumerable<SlopeGeometry> slopeGeometries);
        Task DownloadAndUpdateLocationsAsync(IEnumerable<InventoryItem> inventoryItems);
        Task DownloadAndUpdateLocationsAsync(IEnumerable<ConditionItem> conditionItems);
        /// <summary>
        /// These overloads return the fetched locations to the caller. The persist and update
        /// members return only a task.
        /// </summary>
        Task<IEnumerable<Location>> DownloadLocationsAsync(IEnumerable<GeotechnicalAsset> geotechnicalAssets);
        Task<IEnumerable<Location>> DownloadLocationsAsync(IEnumerable<InventoryItem> inventoryItems);
        Task<IEnumerable<Location>> DownloadLocationsAsync(IEnumerable<ConditionItem> conditionItems);
        Task<IEnumerable<Location>> DownloadLocationsAsync(IEnumerable<Guid> locationIds);
        Task<IEnumerable<Location>> GetLocationsAsync(IEnumerable<Guid> locationIds);
        /// <summary>
        /// Takes trimmed location records and returns a dictionary that maps each summary to its
        /// extended model.
        /// </summary>
        Task<IDictionary<LocationSummary, LocationExtended>> GetLocationsDictionaryAsync(IEnumerable<LocationTrimmed> locationsSummary);
        Task<LocationExtended> GetLocationAsync(Guid locationId);
        Task AddLocationAsync(Location location);
        /// <summary>
        /// Overloads accept either the SDK location or the extended app model.
        /// </summary>
        Task AddLocationAsync(LocationExtended locationExtended);
        Task AddLocationsAsync(IEnumerable<Location> locations);
        Task UpdateLocationAsync(LocationExtended locationExtended);
        Task UpdateLocationsAsync(IEnumerable<Location> locations);
        Task DeleteLocationAsync(LocationExtended locationExtended);
        /// <summary>
        /// Returns a location directly, not a task, so it works on an in-memory sequence without
        /// any asynchronous access.
        /// </summary>
        Location GetMaxChainageLocation(IEnumerable<Location> locations);
        Location GetMinChainageLocation(IEnumerable<Location> locations);
    }
}
