/*
 * Keeps a package's local copy of slope geometries in step with a remote data service and serves
 * that copy to the app. Downloads run per geotechnical asset: slopes are fetched, their locations
 * are handed to the locations service, then each asset's slopes are wrapped as
 * SlopeGeometryExtended, given a derived height and morphology factor, and saved through the
 * shared persistence service. The read, update and delete methods use that same persistence
 * service, which is disposed along with this service. Download and write methods log failures
 * tagged with the package id. The persist-download path and AddSlopeGeometriesAsync rethrow, while
 * the update, single-add and delete methods log and return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Picklists;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Locations;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.SDK.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using static Cydaria.Cobalt.App.Models.Picklists.Statuses;
using File = Cydaria.Cobalt.SDK.Models.Files.File;

namespace Cydaria.Cobalt.App.Services.SlopeGeometries
{
    public class SlopeGeometriesService : ISlopeGeometriesService, IDisposable
    {
        private readonly ISlopeGeometriesDataService _slopeGeometriesDataService;
        private readonly ILocationsService _locationsService;
        private readonly IFilesService _filesService;
        private readonly IPicklistsService _picklistsService;
        /// <summary>
        /// Wraps the database used by every local query and save here; Dispose releases it, so this
        /// service cannot be used after disposal.
        /// </summary>
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only in log messages; no query filters on it.
        /// </summary>
        private readonly Guid _packageId;

        public SlopeGeometriesService(
            ISlopeGeometriesDataService slopeGeometriesDataService,
            ILocationsService locationsService,
            IFilesService filesService,
            IPicklistsService picklistsService,
            PackagePersistenceService persistenceService,
            IMvxLog log,
            Guid packageId)
        {
            _slopeGeometriesDataService = slopeGeometriesDataService;
            _locationsService = locationsService;
            _filesService = filesService;
            _picklistsService = picklistsService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        #region Download

        /// <summary>
        /// Downloads every asset's slopes concurrently, then saves them asset by asset and returns
        /// the saved ids in asset order. If any download fails, Task.WhenAll throws before anything
        /// is saved here, and the error is logged and rethrown. If a save fails, slopes of earlier
        /// assets stay saved and later assets are not attempted.
        /// </summary>
        public async Task<IEnumerable<Guid>> DownloadAndPersistSlopeGeometriesAsync(
            IEnumerable<Guid> geotechnicalAssetIds)
        {
            try
            {
                var downloadAndPersistSlopeGeometriesTasks = geotechnicalAssetIds.Select(assetId =>
                    DownloadSlopeGeometriesAsync(
                        assetId));

                // Task.WhenAll enumerates the Select, which starts all downloads together, and
                // returns one sequence per asset in the order of geotechnicalAssetIds.
                var slopeGeometriesResult = await Task.WhenAll(downloadAndPersistSlopeGeometriesTasks);

                var slopeGeometriesIds = new List<Guid>();

                foreach (var slopes in slopeGeometriesResult)
                {
                    // AddSlopeGeometriesAsync logs its own errors and rethrows them, so a save
                    // that fails here stops the ids from being counted as persisted.
                    await AddSlopeGeometriesAsync(slopes.ToList());

                    slopeGeometriesIds.AddRange(slopes.Select(s => s.Id));
                }


                return slopeGeometriesIds;
            }
            catch (Exception e)
            {
                _log.Error(e,
                    $"Package ID: {_packageId}. Failed to download slope geometries: {e.Message}");

                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as the persist variant but passes updateSlopeGeometry as true and
        /// never throws. Any failure is logged and the ids gathered up to that point are returned,
        /// possibly as an empty list.
        /// </summary>
        public async Task<IEnumerable<Guid>> DownloadAndUpdateSlopeGeometriesAsync(
            IEnumerable<Guid> geotechnicalAssetIds)
        {
            var slopeGeometriesIds = new List<Guid>();

            try
            {
                var downloadAndUpdateSlopeGeometriesTasks = geotechnicalAssetIds
                    .Select(assetId => DownloadSlopeGeometriesAsync(assetId, true));

                var slopeGeometriesResult = await Task.WhenAll(downloadAndUpdateSlopeGeometriesTasks);

                foreach (var slopes in slopeGeometriesResult)
                {
                    // UpdateSlopeGeometriesAsync catches and logs its own errors, so these ids are
                    // added whether or not that update was saved.
                    await UpdateSlopeGeometriesAsync(slopes.ToList());

                    slopeGeometriesIds.AddRange(slopes.Select(s => s.Id));
                }
            }
            catch (Exception e)
            {
                _log.Error(e,
                    $"Package ID: {_packageId}. Failed to download slope geometries: {e.Message}");
            }

            return slopeGeometriesIds;
        }

        /// <summary>
        /// Fetches one asset's slopes from the remote data service. Before returning, it sends the
        /// intermediate slopes to the locations service, and the flag chooses update over persist.
        /// It returns the full result list, including non-intermediate slopes, or null when the
        /// service returns no result.
        /// </summary>
        public async Task<IEnumerable<SlopeGeometry>> DownloadSlopeGeometriesAsync(
            Guid geotechnicalAssetId, bool updateSlopeGeometry = false)
        {
            try
            {
                // Download the slope geometries
                var parameters = new GetSlopeGeometriesParameters
                {
                    GeotechnicalAssetId = geotechnicalAssetId
                };

                var slopeGeometriesResult = await _slopeGeometriesDataService.GetSlopeGeometriesAsync(parameters);
                // The Intermediate picklist entry is fetched by name. Slopes with no type are
                // treated as intermediate as well.
                var intermediateSlopeType = await _picklistsService.GetPicklistAsync("Intermediate");
                // Where is deferred, so this filter, including the read of
                // intermediateSlopeType.Id, runs only when the locations service enumerates it.
                // When the result is null, null is passed on.
                var intermediateSlopeGeometries = slopeGeometriesResult?.Results
                    .ToList()
                    .Where(s => s.Type == null || s.Type == intermediateSlopeType.Id);

                // Update or persist the locations
                if (updateSlopeGeometry)
                {
                    await _locationsService.DownloadAndUpdateLocationsAsync(intermediateSlopeGeometries);
                }
                else
                {
                    await _locationsService.DownloadAndPersistLocationsAsync(intermediateSlopeGeometries);
                }

                return slopeGeometriesResult?.Results;
            }
            catch (Exception e)
            {
                _log.Error(e,
                    $"Package ID: {_packageId}. Failed to download slope geometries from geotechnical asset: {geotechnicalAssetId}.");

                throw;
            }
        }

        #endregion

        #region Add

        /// <summary>
        /// Saves one slope immediately, with its derived fields set. A null argument is ignored,
        /// and failures are only logged, so callers cannot tell whether the slope was stored.
        /// </summary>
        public async Task AddSlopeGeometryAsync(SlopeGeometryExtended slopeGeometry)
        {
            try
            {
                if (slopeGeometry == null) return;

                SetCalculatedFields(slopeGeometry);

                _persistenceService.Add(slopeGeometry);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e,
                    $"Package ID: {_packageId}. Failed to add slope geometry: {e.Message}");
            }
        }


        /// <summary>
        /// Wraps each downloaded slope, derives its fields and saves all of them in one
        /// SaveChangesAsync call. Null or empty input saves nothing. Failures are logged and
        /// rethrown so DownloadAndPersistSlopeGeometriesAsync stops.
        /// </summary>
        public async Task AddSlopeGeometriesAsync(List<SlopeGeometry> slopeGeometries)
        {
            try
            {
                if (slopeGeometries == null) return;

                if (slopeGeometries.Any())
                {
                    var slopeGeometriesExtended = slopeGeometries.Select(a => new SlopeGeometryExtended(a)).ToList();

                    foreach (var slopeGeometryExtended in slopeGeometriesExtended)
                    {
                        SetCalculatedFields(slopeGeometryExtended);
                    }

                    _persistenceService.AddRange(slopeGeometriesExtended);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                _log.Error(e,
                    $"Package ID: {_packageId}. Failed to add slope geometries: {e.Message}");

                throw;
            }
        }

        #endregion Add

        #region Update

        /// <summary>
        /// Marks a slope as Submitted when it has no status or is still Draft, recomputes its
        /// derived fields and saves it. Statuses are matched by a picklist Value equal to the enum
        /// name, and any other status is left as it is. Failures are logged, not thrown.
        /// </summary>
        public async Task UpdateSlopeGeometryAsync(SlopeGeometryExtended slopeGeometry)
        {
            try
            {
                var statusDraft =
                    await _persistenceService.Picklists.FirstOrDefaultAsync(p => p.Value == Draft.ToString());

                if (slopeGeometry.Status == null || slopeGeometry.Status == statusDraft.Id)
                {
                    var statusSubmitted =
                        await _persistenceService.Picklists.FirstOrDefaultAsync(p => p.Value == Submitted.ToString());

                    slopeGeometry.Status = statusSubmitted.Id;
                }

                SetCalculatedFields(slopeGeometry);

                _persistenceService.Update(slopeGeometry);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e,
                    $"Package ID: {_packageId}. Failed to update slope geometry: {e.Message}");
            }
        }

        /// <summary>
        /// For each incoming slope, one with no stored row of the same Id is added and saved at
        /// once through AddSlopeGeometryAsync. An existing one gets its derived fields recomputed,
        /// is marked for update and has its activity links removed. A final SaveChangesAsync
        /// commits the updates. Null or empty input does nothing, and failures are logged, not
        /// thrown.
        /// </summary>
        public async Task UpdateSlopeGeometriesAsync(List<SlopeGeometry> slopeGeometries)
        {
            try
            {
                if (slopeGeometries == null || !slopeGeometries.Any()) return;

                // This Select is deferred: each enumeration, here and inside
                // DeleteSlopeGeometriesLinksAsync, builds new SlopeGeometryExtended instances from
                // the input list.
                var slopeGeometriesExtended = slopeGeometries.Select(a => new SlopeGeometryExtended(a));

                foreach (var slopeGeometryExtended in slopeGeometriesExtended)
                {
                    var count = await _persistenceService.SlopeGeometries
                        .Where(x => x.Id == slopeGeometryExtended.Id)
                        .CountAsync();

                    if (count == 0) await AddSlopeGeometryAsync(slopeGeometryExtended);
                    else
                    {
                        SetCalculatedFields(slopeGeometryExtended);

                        _persistenceService.Update(slopeGeometryExtended);

                        // Passes the whole collection, so links are looked up for every incoming
                        // slope. That helper calls SaveChangesAsync itself, which commits the
                        // Update above before the final save.
                        await DeleteSlopeGeometriesLinksAsync(slopeGeometriesExtended);
                    }
                }

                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e,
                    $"Package ID: {_packageId}. Failed to update slope geometries: {e.Message}");
            }
        }

        #endregion Update

        #region Get

        /// <summary>
        /// Returns null when no stored slope has this Id.
        /// </summary>
        public async Task<SlopeGeometryExtended> GetSlopeGeometryAsync(Guid slopeGeometryId)
        {
            return await _persistenceService.SlopeGeometries.FirstOrDefaultAsync(x =>
                    x.Id == slopeGeometryId);
        }

        /// <summary>
        /// Looks up by the visible number used as the summary ID instead of by the Guid, and
        /// returns null when none matches.
        /// </summary>
        public async Task<SlopeGeometryExtended> GetSlopeGeometryAsync(int visibleId)
        {
            var slopeGeometry =
                await _persistenceService.SlopeGeometries.FirstOrDefaultAsync(x =>
                    x.VisibleId == visibleId);

            return slopeGeometry;
        }

        public async Task<IEnumerable<SlopeGeometryExtended>> GetSlopeGeometriesAsync(Guid geotechnicalAssetId)
        {
            var slopeGeometries =
                await _persistenceService.SlopeGeometries.Where(x =>
                    x.GeotechnicalAsset == geotechnicalAssetId).ToListAsync();

            return slopeGeometries;
        }

        /// <summary>
        /// Loads the asset's slopes into memory, then pairs each one with a display summary built
        /// by GetDictionary.
        /// </summary>
        public async Task<IDictionary<SlopeGeometrySummary, SlopeGeometryExtended>> GetSlopeGeometriesDictionaryAsync(
            Guid geotechnicalAssetId)
        {
            var slopeGeometries = await _persistenceService.SlopeGeometries
                .Where(x => x.GeotechnicalAsset == geotechnicalAssetId).ToListAsync();

            return GetDictionary(slopeGeometries);
        }

        /// <summary>
        /// Joins the activity's link rows to stored slopes on Entity equal to Id. AddRange runs the
        /// query synchronously, and since the method has no await it completes synchronously. A
        /// slope with several link rows for this activity is passed on once per row.
        /// </summary>
        public async Task<IDictionary<SlopeGeometrySummary, SlopeGeometryExtended>>
            GetActivitySlopeGeometriesDictionaryAsync(
                Guid activityId)
        {
            var activitySlopeGeometries = _persistenceService.SlopeGeometries.Join(_persistenceService
                    .ActivitySlopeGeometries.Where(
                        a => a.Activity == activityId), s => s.Id,
                    a => a.Entity,
                    (s, a) => s);

            var slopeGeometries = new List<SlopeGeometryExtended>();

            slopeGeometries.AddRange(activitySlopeGeometries);

            return GetDictionary(slopeGeometries);
        }

        /// <summary>
        /// Counts in the database without loading the rows.
        /// </summary>
        public async Task<int> GetSlopeGeometriesCountAsync(Guid geotechnicalAssetId)
        {
            return await _persistenceService.SlopeGeometries
                .Where(x => x.GeotechnicalAsset.Value == geotechnicalAssetId).CountAsync();
        }

        #endregion Get

        #region Delete

        /// <summary>
        /// Removes the slope, an activity link, its location and each attached document with its
        /// file row, then commits all removals with one SaveChangesAsync. Each stored file is
        /// deleted through the files service inside the loop, before that save runs. Failures are
        /// logged, not thrown.
        /// </summary>
        public async Task DeleteSlopeGeometryAsync(SlopeGeometryExtended slopeGeometry)
        {
            try
            {
                // Delete slope geometry
                _persistenceService.Remove(slopeGeometry);

                // Only the first activity link is removed. If there is no link, nothing is removed.
                var activitySlopeGeometry = await _persistenceService.ActivitySlopeGeometries.FirstOrDefaultAsync(a =>
                    a.Entity == slopeGeometry.Id);

                if (activitySlopeGeometry != null) _persistenceService.Remove(activitySlopeGeometry);

                // Delete slope geometry location
                var location = await _persistenceService.Locations
                    .FirstOrDefaultAsync(l => l.Id == slopeGeometry.Location);
                _persistenceService.Remove(location);

                // Delete slope geometry photos
                var documents = await _persistenceService.Documents
                    .Where(x => x.Entity.Value == slopeGeometry.Id).ToListAsync();

                foreach (var document in documents)
                {
                    // Finds the file row the document points to. The files service is then called
                    // with that file's Id as a string.
                    var file = await _persistenceService.Files.FirstOrDefaultAsync(f => f.Id == document.File.Value);
                    _persistenceService.Remove(file);

                    await _filesService.DeleteFileAsync(file.Id.ToString());

                    _persistenceService.Remove(document);
                }

                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception e)
            {
                _log.Error(e,
                    $"Package ID: {_packageId}. Failed to delete slope geometry: {e.Message}");
            }
        }

        #endregion Delete

        /// <summary>
        /// Disposes the injected persistence service as well, so it becomes unusable for any other
        /// holder of the same instance.
        /// </summary>
        public void Dispose() => _persistenceService.Dispose();

        #region Auxiliars

        /// <summary>
        /// Derives Height as sin(Angle in degrees) × Length and MorphologyFactor as tan(Angle) ×
        /// that Height, each rounded to 5 decimal places. Both are cleared when Angle or Length is
        /// missing. For Angle 30 and Length 10, Height = 0.5 × 10 = 5.00000 and MorphologyFactor =
        /// 0.57735 × 5 = 2.88675.
        /// </summary>
        private void SetCalculatedFields(SlopeGeometryExtended slopeGeometry)
        {
            if (slopeGeometry.Angle != null && slopeGeometry.Length != null)
            {
                var angleInRadians = (double) slopeGeometry.Angle * Math.PI / 180;

                slopeGeometry.Height = Math.Round((decimal) (Math.Sin(angleInRadians) * (double) slopeGeometry.Length),
                    5);
                // Reads the Height already rounded above, so the factor carries that rounding.
                slopeGeometry.MorphologyFactor = Math.Round(
                    (decimal) (Math.Tan(angleInRadians) * (double) slopeGeometry.Height), 5);
            }
            else
            {
                slopeGeometry.Height = null;
                slopeGeometry.MorphologyFactor = null;
            }
        }

        /// <summary>
        /// Builds a display summary for each slope, keyed to the slope entity it describes. Type
        /// and status names are looked up among the picklists in the SlopeTypes and Statuses
        /// groups.
        /// </summary>
        private Dictionary<SlopeGeometrySummary, SlopeGeometryExtended> GetDictionary(
            IEnumerable<SlopeGeometryExtended> slopeGeometries)
        {
            var slopeTypesGroup = _persistenceService.PicklistGroups
                .FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.SlopeTypes.ToString());

            var statusesGroup = _persistenceService.PicklistGroups
                .FirstOrDefault(p => p.Name == GeotechnicalPicklistGroup.Statuses.ToString());

            var slopeGeometryTypes =
                _persistenceService.Picklists.Where(p => p.PicklistGroup == slopeTypesGroup.Id);

            var slopeGeometryStatuses =
                _persistenceService.Picklists.Where(p => p.PicklistGroup == statusesGroup.Id);

            Dictionary<SlopeGeometrySummary, SlopeGeometryExtended> dictionary =
                new Dictionary<SlopeGeometrySummary, SlopeGeometryExtended>();

            foreach (var slopeGeometry in slopeGeometries)
            {
                // A type or status that does not resolve to a picklist entry leaves that value
                // empty. These lookups run one query per slope against the filtered picklists.
                var slopeGeometryType = slopeGeometryTypes.FirstOrDefault(t => t.Id == slopeGeometry.Type);
                var slopeGeometryStatus = slopeGeometryStatuses.FirstOrDefault(t => t.Id == slopeGeometry.Status);

                var slopeGeometrySummary = new SlopeGeometrySummary
                {
                    ID = slopeGeometry.VisibleId,
                    Type = slopeGeometryType?.Value,
                    Status = slopeGeometryStatus?.Value,
                    Description = slopeGeometry.Description
                };

                // Chainage uses Math.Round's default to-even rule, so 12.5 becomes 12 and 13.5
                // becomes 14. Angle and Length are truncated by the int cast, so 34.9 shows as 34.
                if (slopeGeometry.Chainage != null)
                    slopeGeometrySummary.Chainage = (int) Math.Round(slopeGeometry.Chainage.Value);
                if (slopeGeometry.Angle != null) slopeGeometrySummary.Angle = (int) slopeGeometry.Angle.Value;

                if (slopeGeometry.Length != null) slopeGeometrySummary.Length = (int) slopeGeometry.Length.Value;

                // Height keeps one decimal place, so 5.04 becomes 5.0. It starts from the 5-place
                // value set by SetCalculatedFields.
                if (slopeGeometry.Height != null)
                    slopeGeometrySummary.Height = (double) Math.Round(slopeGeometry.Height.Value, 1);

                // Dictionary.Add throws if two summaries compare equal as keys, which depends on
                // how SlopeGeometrySummary defines equality.
                dictionary.Add(slopeGeometrySummary, slopeGeometry);
            }

            return dictionary;
        }

        /// <summary>
        /// Removes the first activity link found for each slope and saves at once; slopes without a
        /// link are skipped. The lookup is synchronous, unlike the rest of the service.
        /// </summary>
        private async Task DeleteSlopeGeometriesLinksAsync(
            IEnumerable<SlopeGeometryExtended> slopeGeometries)
        {
            foreach (var slopeGeometry in slopeGeometries)
            {
                // Get and delete any existing activity slope geometry for the slope geometry

                var slopeGeometryActivity = _persistenceService.ActivitySlopeGeometries.FirstOrDefault(a =>
                    a.Entity == slopeGeometry.Id);

                if (slopeGeometryActivity != null)
                {
                    _persistenceService.Remove(slopeGeometryActivity);
                }
            }

            await _persistenceService.SaveChangesAsync();
        }

        #endregion Auxiliars
    }
}
