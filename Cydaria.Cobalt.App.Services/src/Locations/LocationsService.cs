/*
 * Fetches road-network locations from a remote data service and keeps them in a package-local
 * Entity Framework store. The public entry points take geotechnical assets, slope geometries,
 * inventory items or condition items and collect each item's location ids. They fetch those ids
 * through the Guid-based DownloadLocationsAsync. The results then go to either the insert-only
 * path (AddLocationsAsync) or the insert-or-update path (UpdateLocationsAsync). Read helpers query
 * the same store, and two chainage helpers pick extreme locations from an in-memory list. Every
 * storage failure is logged with the package id and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.SDK.Network.Locations;
using MvvmCross.Logging;
using Microsoft.EntityFrameworkCore;

namespace Cydaria.Cobalt.App.Services.Locations
{
    public class LocationsService : ILocationsService, IDisposable
    {
        /// <summary>
        /// Keeps the injected collaborators for the life of the instance. Dispose disposes the
        /// persistence service passed in here, so the caller must not use that service after
        /// disposing this object.
        /// </summary>
        public LocationsService(
                            ILocationsDataService locationsDataService,
                            PackagePersistenceService persistenceService,
                            IMvxLog log,
                            Guid packageId
        )
        {
            _locationsDataService = locationsDataService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }
        /// <summary>
        /// The "persist" overloads download, then insert only the locations whose ids are not
        /// already stored, so existing rows are never overwritten. Any exception is logged with the
        /// package id and rethrown.
        /// </summary>
        public async Task DownloadAndPersistLocationsAsync(IEnumerable<GeotechnicalAsset> geotechnicalAssets)
        {
            try 
            {
                var locations = await DownloadLocationsAsync(geotechnicalAssets);
                await AddLocationsAsync(locations);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to download assets locations: {e.Message}");
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers see the real failure point rather than this handler.
                throw;
            }
        }

        public async Task DownloadAndPersistLocationsAsync(IEnumerable<SlopeGeometry> slopeGeometries)
        {
            try
            {
                var locations = await DownloadLocationsAsync(slopeGeometries);
                await AddLocationsAsync(locations);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to download slopes locations: {e.Message}");
                throw;
            }
        }

        public async Task DownloadAndPersistLocationsAsync(IEnumerable<InventoryItem> inventoryItems)
        {
            try
            {
                var locations = await DownloadLocationsAsync(inventoryItems);
                await AddLocationsAsync(locations);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to download inventory items locations: {e.Message}");
                throw;
            }
        }

        public async Task DownloadAndPersistLocationsAsync(IEnumerable<ConditionItem> conditionItems)
        {
            try
            {
                var locations = await DownloadLocationsAsync(conditionItems);
                await AddLocationsAsync(locations);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to download condition items locations: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// The "update" overloads download the same way as the persist overloads but go through
        /// UpdateLocationsAsync. That path inserts new ids and overwrites stored ones, marking each
        /// overwritten row as edited.
        /// </summary>
        public async Task DownloadAndUpdateLocationsAsync(IEnumerable<GeotechnicalAssetExtended> geotechnicalAssets)
        {
            try 
            {
                var locations = await DownloadLocationsAsync(geotechnicalAssets);
                await UpdateLocationsAsync(locations);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to update assets locations: {e.Message}");
                throw;
            }
        }

        public async Task DownloadAndUpdateLocationsAsync(IEnumerable<SlopeGeometry> slopeGeometries)
        {
            try 
            {
                var locations = await DownloadLocationsAsync(slopeGeometries);
                await UpdateLocationsAsync(locations);                
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to update slopes locations: {e.Message}");
                throw;
            }
        }

        public async Task DownloadAndUpdateLocationsAsync(IEnumerable<InventoryItem> inventoryItems)
        {
            try 
            {
                var locations = await DownloadLocationsAsync(inventoryItems);
                await UpdateLocationsAsync(locations);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to update inventory items locations: {e.Message}");
                throw;
            }
        }

        public async Task DownloadAndUpdateLocationsAsync(IEnumerable<ConditionItem> conditionItems)
        {
            try 
            {
                var locations = await DownloadLocationsAsync(conditionItems);
                await UpdateLocationsAsync(locations);
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to download condition items locations: {e.Message}");
                throw;
            }
        }

        public async Task<IEnumerable<Location>> DownloadLocationsAsync(IEnumerable<GeotechnicalAsset> geotechnicalAssets)
        {

            // Builds one request per asset carrying exactly two ids, start then end. Both nullable
            // fields must have values, because reading .Value on an empty one throws
            // InvalidOperationException before any request is sent.
            var locationsTasks = geotechnicalAssets.Select(asset => DownloadLocationsAsync(new List<Guid> { asset.StartLocation.Value, asset.EndLocation.Value }));
            // Task.WhenAll runs every per-item request concurrently. If any request fails,
            // awaiting it rethrows that failure and the whole download fails.
            var downloadedLocations = await Task.WhenAll(locationsTasks);
            // Flattens the per-item results into one sequence. For example, 3 assets give 3
            // requests and up to 6 locations, with duplicates kept if assets share ids.
            return downloadedLocations.SelectMany(x => x);
        }

        public async Task<IEnumerable<Location>> DownloadLocationsAsync(IEnumerable<SlopeGeometry> slopeGeometries)
        {

            // Each slope geometry contributes a single location id, so one request per slope;
            // Location must have a value.
            var locationsTasks = slopeGeometries.Select(slopeGeometry => DownloadLocationsAsync(new List<Guid> { slopeGeometry.Location.Value }));
            var downloadedLocations = await Task.WhenAll(locationsTasks);
            return downloadedLocations.SelectMany(x => x);
        }

        public async Task<IEnumerable<Location>> DownloadLocationsAsync(IEnumerable<InventoryItem> inventoryItems)
        {

            // Only ids that are present are collected, in the order start, end, mid. An item with
            // none yields an empty list, for which the Guid overload returns null without a
            // network call.
            var locationsTasks = inventoryItems.Select(inventoryItem => 
            {
                List<Guid> locationIds = new List<Guid>();
                if (inventoryItem.StartLocation.HasValue)
                {
                    locationIds.Add(inventoryItem.StartLocation.Value);
                }
                if (inventoryItem.EndLocation.HasValue)
                {
                    locationIds.Add(inventoryItem.EndLocation.Value);
                }
                if (inventoryItem.MidLocation.HasValue)
                {
                    locationIds.Add(inventoryItem.MidLocation.Value);
                }
                return DownloadLocationsAsync(locationIds);
            });
            var downloadedLocations = await Task.WhenAll(locationsTasks);
            // When every item lacked ids or got no results, the method returns null instead of an
            // empty sequence. AddLocationsAsync and UpdateLocationsAsync treat null as nothing to
            // do.
            if (downloadedLocations.All(l => l == null))
            {
                return null;
            }
            else
            {
                // Null per-item results are dropped before flattening, so a mix such as [null, {A,
                // B}, {C}] yields A, B, C.
                var nonNullLocations = downloadedLocations.Where(l => l != null).ToArray();
                if (nonNullLocations.Any(x => x != null))
                {
                    return nonNullLocations.SelectMany(x => x);
                }
                else
                {
                    return null;
                }
            }
        }

        public async Task<IEnumerable<Location>> DownloadLocationsAsync(IEnumerable<ConditionItem> conditionItems)
        {

            // Same id collection and null handling as the inventory-item overload, applied to
            // condition items.
            var locationsTasks = conditionItems.Select(conditionItem => 
            {
                List<Guid> locationIds = new List<Guid>();
                if (conditionItem.StartLocation.HasValue)
                {
                    locationIds.Add(conditionItem.StartLocation.Value);
                }
                if (conditionItem.EndLocation.HasValue)
                {
                    locationIds.Add(conditionItem.EndLocation.Value);
                }
                if (conditionItem.MidLocation.HasValue)
                {
                    locationIds.Add(conditionItem.MidLocation.Value);
                }
                return DownloadLocationsAsync(locationIds);
            });
            var downloadedLocations = await Task.WhenAll(locationsTasks);
            if (downloadedLocations.All(l => l == null))
            {
                return null;
            }
            else
            {
                var nonNullLocations = downloadedLocations.Where(l => l != null).ToArray();
                if (nonNullLocations.Any(x => x != null))
                {
                    return nonNullLocations.SelectMany(x => x);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Single point of contact with the remote data service. It returns only the Results of the
        /// one PagedResult the service gives back; no further pages are requested here.
        /// </summary>
        public async Task<IEnumerable<Location>> DownloadLocationsAsync(IEnumerable<Guid> locationIds)
        {
            PagedResult<Location> downloadLocations = null;
            // An empty id list skips the remote call entirely and returns null. Count() enumerates
            // the sequence, so a lazily built sequence is evaluated here and again when passed to
            // the service.
            if (locationIds.Count() > 0)
            {
                var locationsParameters = new GetLocationsParameters
                {
                    LocationsIds = locationIds
                };

                downloadLocations = await _locationsDataService.GetLocationsAsync(locationsParameters);
            }

            return downloadLocations?.Results;
        }        

        /// <summary>
        /// Reads only from the local store. The Contains filter selects the rows whose Id is in the
        /// given list, and ids that are not stored are simply absent from the result.
        /// </summary>
        public async Task<IEnumerable<Location>> GetLocationsAsync(IEnumerable<Guid> locationIds)
        {
            var locations = await _persistenceService.Locations
                    .Where(l => locationIds.Contains(l.Id))
                    .ToListAsync();
            return locations;
        }

        /// <summary>
        /// Returns stored locations keyed by a LocationSummary built from each stored row plus the
        /// Type carried by the matching trimmed entry. A null input gives an empty dictionary.
        /// </summary>
        public async Task<IDictionary<LocationSummary, LocationExtended>> GetLocationsDictionaryAsync(IEnumerable<LocationTrimmed> locationsTrimmed)
        {
            var locationIds = locationsTrimmed?.Select(l => l.Id).ToList();
            // The key selector runs in memory on each fetched row. It takes Type from the first
            // trimmed entry with the same Id, and copies the rest of the summary from the stored
            // location.
            var locationTypeMapper = new Func<LocationExtended, LocationSummary>(location => new LocationSummary()
            {
                Type = locationsTrimmed.FirstOrDefault(l => l.Id == location.Id).Type,
                NetworkSegmentIAMS = location.NetworkSegmentIAMS,
                Chainage = location.Chainage,
                CarriagewayType = location.CarriagewayType,
                Description = location.Description
            });
            Dictionary<LocationSummary, LocationExtended> locationsDictionary;
            if (locationIds != null)
            {
                locationsDictionary = await _persistenceService.Locations
                    .Where(location => locationIds.Contains(location.Id))
                    .ToDictionaryAsync(locationTypeMapper);
            }
            else
            {
                locationsDictionary = new Dictionary<LocationSummary, LocationExtended>();
            }

            return locationsDictionary;
        }

        public async Task<LocationExtended> GetLocationAsync(Guid locationId)
        {
            // Returns null when no stored location has this id.
            var location = await _persistenceService.Locations.FirstOrDefaultAsync(x => x.Id == locationId);
            return location;
        }
        /// <summary>
        /// Wraps the downloaded Location in a LocationExtended and saves at once. Unlike
        /// AddLocationsAsync it does not check for an existing row with the same id, and a null
        /// argument is silently ignored.
        /// </summary>
        public async Task AddLocationAsync(Location location)
        {
            try
            {
                if (location != null)
                {
                    var locationExtended = new LocationExtended(location);
                    _persistenceService.Add(locationExtended);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to add location: {e.Message}");
                throw;
            }
        }

        public async Task AddLocationAsync(LocationExtended locationExtended)
        {
            try
            {
                if (locationExtended != null)
                {
                    _persistenceService.Add(locationExtended);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to add location: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Inserts only locations whose ids are not stored yet, saving after each insert. Because
        /// of that, a repeated id within the same batch is skipped too. For example, input [A, B,
        /// A] stores A and B, and the second A finds A's row with count 1.
        /// </summary>
        public async Task AddLocationsAsync(IEnumerable<Location> locations)
        {
            try
            {
                if (locations != null && locations.Any())
                {
                    // Select is lazy, so LocationExtended objects are created as the foreach below
                    // enumerates; the earlier Any() only checks the source.
                    var locationsExtended = locations.Select(a => new LocationExtended(a));

                    foreach (var locationExtended in locationsExtended)
                    {
                        // One count query per location, run against the database, which already
                        // includes rows saved earlier in this loop.
                        var count = await _persistenceService.Locations.Where(x => x.Id == locationExtended.Id).CountAsync();

                        if (count == 0)
                        {
                            _persistenceService.Add(locationExtended);
                            await _persistenceService.SaveChangesAsync();
                        }             
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to add locations: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Overwrites the stored row with this object's values and flags it as edited. The flag is
        /// set on the caller's object before saving, so it is written in the same update.
        /// </summary>
        public async Task UpdateLocationAsync(LocationExtended locationExtended)
        {
            try
            {
                locationExtended.HasBeenEdited = true;
                // Local searches only entities already tracked by the context; it does not query
                // the database.
                var trackedLocation = _persistenceService.Locations.Local.FirstOrDefault(x => x.Id == locationExtended.Id);
                if (trackedLocation != null && !ReferenceEquals(trackedLocation, locationExtended))
                {
                    // EF Core refuses to track two instances with the same key. Detaching a
                    // different tracked instance lets Update attach this one and mark all of its
                    // properties modified.
                    _persistenceService.Entry(trackedLocation).State = EntityState.Detached;
                }
                _persistenceService.Update(locationExtended);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to update location: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Upsert for downloaded locations: ids not yet stored are inserted, and stored ones are
        /// replaced through UpdateLocationAsync. As a result every replaced row ends up with
        /// HasBeenEdited set to true.
        /// </summary>
        public async Task UpdateLocationsAsync(IEnumerable<Location> locations)
        {
            try
            {
                if (locations != null && locations.Any())
                {
                    var locationsExtended = locations.Select(a => new LocationExtended(a));

                    foreach (var locationExtended in locationsExtended)
                    {
                        var count = await _persistenceService.Locations.Where(x => x.Id == locationExtended.Id).CountAsync();
                        
                        if (count == 0)
                        {
                            await AddLocationAsync(locationExtended);
                        }
                        else
                        {
                            await UpdateLocationAsync(locationExtended);
                        }
                    }
                    // AddLocationAsync and UpdateLocationAsync already save per item; this final
                    // call commits whatever is still pending on the shared context.
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to update locations: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Remove marks the entity for deletion, attaching it first if the context is not tracking
        /// it; the delete is written by the save that follows.
        /// </summary>
        public async Task DeleteLocationAsync(LocationExtended locationExtended)
        {
            try
            {
                _persistenceService.Remove(locationExtended);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e, $"Package ID: {_packageId}. Failed to delete location: {e.Message}");
                throw;
            }
        }

        /// <summary>
        /// Linear scan keeping the location with the highest chainage; on a tie the first one seen
        /// stays.
        /// </summary>
        public Location GetMaxChainageLocation(IEnumerable<Location> locations)
        {
            // If nothing qualifies, for example an empty list or all chainages null, a new empty
            // Location is returned rather than null.
            var maxChainageLocation = new Location();
            decimal maxChainage = -1;

            foreach (var location in locations)
            {
                // A lifted comparison with a null Chainage is false, so those locations are
                // skipped. For chainages 5, null, 12, the result is the location with 12.
                if (location.Chainage > maxChainage)
                {
                    maxChainage = location.Chainage.Value;
                    maxChainageLocation = location;

                }
            }

            return maxChainageLocation;
        }

        /// <summary>
        /// Mirror of GetMaxChainageLocation keeping the lowest chainage. Only chainages below the
        /// starting bound of 1000000 can be chosen, and if none is, a new empty Location is
        /// returned.
        /// </summary>
        public Location GetMinChainageLocation(IEnumerable<Location> locations)
        {
            var minChainageLocation = new Location();
            decimal minChainage = 1000000;

            foreach (var location in locations)
            {
                // Null chainages compare false and are skipped. For chainages 12, null, 5, the
                // result is the location with 5, and on a tie the first one seen is kept.
                if (location.Chainage < minChainage)
                {
                    minChainage = location.Chainage.Value;
                    minChainageLocation = location;

                }
            }

            return minChainageLocation;
        }
        /// <summary>
        /// Disposes the injected persistence service, so this instance owns the context's lifetime.
        /// </summary>
        public void Dispose()
        {
            _persistenceService.Dispose();
        }

        readonly ILocationsDataService _locationsDataService;
        readonly PackagePersistenceService _persistenceService;
        readonly IMvxLog _log;
        /// <summary>
        /// Used only to tag log messages with the package being processed.
        /// </summary>
        readonly Guid _packageId;

    }

}
