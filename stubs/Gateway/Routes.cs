// Stand-in for the REST gateway: the routes the app's SDK data services call (geotechnical, network,
// maps, files), answered from the in-memory Store. Queries filter by the fields the app sends and page
// with Offset/Limit; extents and network geometries are matched with NetTopologySuite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cydaria.Cobalt.SDK.Models.Documents;
using Cydaria.Cobalt.SDK.Models.Files;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.SDK.Models.Sync;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using static Gateway.Program;
using File = Cydaria.Cobalt.SDK.Models.Files.File;

namespace Gateway
{
    public static class Routes
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/geotechnical/ping", () => Results.Ok());
            app.MapGet("/maps/authentication", () => Json(null));

            app.MapGet("/geotechnical/picklistgroups", () => Json(store.GeotechnicalPicklistGroups));
            app.MapGet("/geotechnical/picklists", () => Json(store.GeotechnicalPicklists));
            app.MapGet("/network/picklistgroups", () => Json(store.NetworkPicklistGroups));
            app.MapGet("/network/picklists", () => Json(store.NetworkPicklists));
            app.MapGet("/geotechnical/offnetworkreasons", () => Json(store.OffNetworkReasons));
            app.MapGet("/geotechnical/uniclassadmmcodes", () => Json(store.UniclassAdmmCodes));
            app.MapGet("/geotechnical/featuregrades", () => Json(store.FeatureGrades));

            app.MapPost("/geotechnical/assets/extents", async (HttpRequest request) =>
            {
                var extents = Wkt((await Body<GetAssetsWithinExtentsParameters>(request)).Extents);
                lock (store)
                {
                    return Json(store.Assets.Values.Where(a => a.ArchivedDate == null && Shape(a)?.Intersects(extents) == true).ToList());
                }
            });
            app.MapPost("/geotechnical/assets/query", async (HttpRequest request) =>
            {
                var p = await Body<GetAssetsParameters>(request);
                lock (store)
                {
                    return Json(Page(store.Assets.Values.Where(a => In(p.GeotechnicalAssetsIds, a.Id) && (p.IncludeArchived || a.ArchivedDate == null)), p));
                }
            });
            app.MapPost("/geotechnical/slopegeometries/query", async (HttpRequest request) =>
            {
                var p = await Body<GetSlopeGeometriesParameters>(request);
                lock (store)
                {
                    return Json(Page(store.SlopeGeometries.Values.Where(s => In(p.SlopeGeometriesIds, s.Id)
                        && Is(p.GeotechnicalAssetId, s.GeotechnicalAsset) && (p.IncludeArchived || s.ArchivedDate == null)), p));
                }
            });
            app.MapPost("/geotechnical/inventorysets/query", async (HttpRequest request) =>
            {
                var p = await Body<GetInventorySetsParameters>(request);
                lock (store)
                {
                    return Json(Page(store.InventorySets.Values.Where(s => In(p.InventorySetsIds, s.Id)
                        && Is(p.GeotechnicalAssetId, s.GeotechnicalAsset) && (p.IncludeArchived || s.ArchivedDate == null)), p));
                }
            });
            app.MapPost("/geotechnical/conditionsets/query", async (HttpRequest request) =>
            {
                var p = await Body<GetConditionSetsParameters>(request);
                lock (store)
                {
                    return Json(Page(store.ConditionSets.Values.Where(s => In(p.ConditionSetsIds, s.Id)
                        && Is(p.GeotechnicalAssetId, s.GeotechnicalAsset) && (p.IncludeArchived || s.ArchivedDate == null)), p));
                }
            });
            app.MapPost("/geotechnical/nonroutinemaintenancerequirements/query", async (HttpRequest request) =>
            {
                var p = await Body<GetNRMRsParameters>(request);
                lock (store)
                {
                    return Json(Page(store.Nrmrs.Values.Where(n => In(p.NonRoutineMaintenanceRequirementsIds, n.Id) && Is(p.InventoryItemId, n.InventoryItem)
                        && Is(p.ConditionItemId, n.ConditionItem) && Is(p.ConditionSetId, n.ConditionSet)), p));
                }
            });
            // The 5 inventory item and 29 condition item routes, one subtype each.
            app.MapPost("/geotechnical/{items}/query", async (string items, HttpRequest request) =>
            {
                if (!Store.ItemRoutes.TryGetValue(items, out var type))
                {
                    return Error(StatusCodes.Status404NotFound, $"No route {request.Method} {request.Path}");
                }
                if (type.BaseType == typeof(InventoryItem))
                {
                    var p = await Body<GetInventoryItemsParameters<InventoryItem>>(request);
                    lock (store)
                    {
                        return Json(Page(store.InventoryItems.Values.Where(i => i.GetType() == type && In(p.InventoryItemsIds, i.Id)
                            && Is(p.GeotechnicalAssetId, i.GeotechnicalAsset) && (p.IncludeArchived || i.ArchivedDate == null)), p));
                    }
                }
                var c = await Body<GetConditionItemsParameters<ConditionItem>>(request);
                lock (store)
                {
                    // Nested: also the items under an inventory item of the asset.
                    var parents = c.NestedConditionItems && c.GeotechnicalAssetId != null
                        ? store.InventoryItems.Values.Where(i => i.GeotechnicalAsset == c.GeotechnicalAssetId).Select(i => i.Id).ToHashSet()
                        : new HashSet<Guid>();
                    return Json(Page(store.ConditionItems.Values.Where(i => i.GetType() == type && In(c.ConditionItemsIds, i.Id)
                        && (Is(c.GeotechnicalAssetId, i.GeotechnicalAsset) || i.InventoryItem is Guid parent && parents.Contains(parent))
                        && Is(c.InventoryItemId, i.InventoryItem) && (c.IncludeArchived || i.ArchivedDate == null)), c));
                }
            });

            app.MapPost("/geotechnical/sync", async (HttpRequest request) =>
            {
                var p = await Body<SyncParameters>(request);
                lock (store)
                {
                    return Json(new SyncResponse { SyncStatus = true, Message = store.Sync(p) });
                }
            });
            app.MapDelete("/geotechnical/sync", async (HttpRequest request) =>
            {
                var fileIds = await Body<List<Guid>>(request);
                lock (store)
                {
                    fileIds.ForEach(id => store.Files.Remove(id));
                }
                return Results.Ok();
            });

            app.MapPost("/network/areas/query", async (HttpRequest request) =>
            {
                var p = await Body<GetAreasParameters>(request);
                return Json(Page(store.Areas, p));
            });
            app.MapPost("/network/locations/query", async (HttpRequest request) =>
            {
                var p = await Body<GetLocationsParameters>(request);
                lock (store)
                {
                    return Json(Page(store.Locations.Values.Where(l => In(p.LocationsIds, l.Id)), p));
                }
            });
            app.MapPost("/network/osnetworkgeometries", async (HttpRequest request) =>
            {
                var area = Wkt((await Body<GetOsNetworkGeometriesParameters>(request)).Geometry);
                return Json(new GetOsNetworkGeometriesResult { OsNetworkGeometries = store.OsNetworkGeometries.Where(g => Wkt(g.Geometry).Intersects(area)).ToList() });
            });
            app.MapPost("/network/iamsnetworkgeometries", async (HttpRequest request) =>
            {
                var area = Wkt((await Body<GetIamsNetworkGeometriesParameters>(request)).Geometry);
                return Json(new GetIamsNetworkGeometriesResult { IamsNetworkGeometries = store.IamsNetworkGeometries.Where(g => Wkt(g.Geometry).Intersects(area)).ToList() });
            });

            app.MapPost("/files/documents/query", async (HttpRequest request) =>
            {
                var p = await Body<QueryDocumentsParameters>(request);
                lock (store)
                {
                    return Json(Page(store.Documents.Values.Where(d => p.EntityIds == null || d.Entity is Guid entity && p.EntityIds.Contains(entity)), p));
                }
            });
            app.MapPost("/files/query", async (HttpRequest request) =>
            {
                var p = await Body<GetFilesParameters>(request);
                lock (store)
                {
                    return Json(Page(store.Files.Values.Select(f => f.Record).Where(f => In(p.FileIds, f.Id)), p));
                }
            });
            app.MapGet("/files/{id:guid}", (Guid id, HttpRequest request) =>
            {
                string version = request.Query["imageVersion"];
                if (version != null && !Enum.TryParse<ImageVersion>(version, out _))
                {
                    return Error(StatusCodes.Status400BadRequest, $"Unknown imageVersion {version}");
                }
                lock (store)
                {
                    // No imaging library here: a Preview or Thumbnail is the stored image itself.
                    return store.Files.TryGetValue(id, out var file)
                        ? Results.Bytes(file.Bytes, file.Record.ContentType)
                        : Error(StatusCodes.Status404NotFound, $"No file {id}");
                }
            });
            app.MapPost("/files", async (HttpRequest request) =>
            {
                if (!request.HasFormContentType)
                {
                    return Error(StatusCodes.Status400BadRequest, "Expected a multipart/form-data body");
                }
                var result = new UploadFilesResult { Files = new List<File>(), Errors = new List<object>() };
                foreach (var part in (await request.ReadFormAsync()).Files)
                {
                    using var bytes = new MemoryStream();
                    await part.CopyToAsync(bytes);
                    var now = DateTime.UtcNow;
                    result.Files.Add(new File
                    {
                        Id = Guid.NewGuid(), Name = part.FileName, Size = bytes.Length, ContentType = part.ContentType ?? "application/octet-stream",
                        Date = now, SysStartTime = now, SysEndTime = DateTime.MaxValue
                    });
                    lock (store)
                    {
                        store.Files[result.Files.Last().Id] = (result.Files.Last(), bytes.ToArray());
                    }
                }
                if (result.Files.Count == 0)
                {
                    result.Errors.Add(new { Error = "NoFile", Message = "The request holds no file part" });
                }
                return Json(result);
            });
        }

        private static PagedResult<T> Page<T, TModel>(IEnumerable<T> items, PagedResultParameters<TModel> parameters) where TModel : class
        {
            var all = items.ToList();
            var page = all.Skip(parameters.Offset ?? 0).Take(parameters.Limit ?? int.MaxValue).ToList();
            return new PagedResult<T> { Results = page, Count = page.Count, Total = all.Count };
        }

        private static bool In(IEnumerable<Guid> ids, Guid id) => ids == null || ids.Contains(id);

        private static bool Is(Guid? wanted, Guid? value) => wanted == null || wanted == value;

        private static Geometry Wkt(string wkt)
        {
            try
            {
                return new WKTReader().Read(wkt);
            }
            catch (Exception ex)
            {
                throw new ApiException(StatusCodes.Status400BadRequest, $"Not a WKT geometry: {ex.Message}");
            }
        }

        /// <summary>
        /// The asset's geometry, else the line between its start and end points.
        /// </summary>
        private static Geometry Shape(GeotechnicalAsset asset)
            => asset.Geometry != null ? Wkt(asset.Geometry)
                : asset.StartEasting == null || asset.StartNorthing == null || asset.EndEasting == null || asset.EndNorthing == null ? null
                : new LineString(new[]
                {
                    new Coordinate((double)asset.StartEasting, (double)asset.StartNorthing),
                    new Coordinate((double)asset.EndEasting, (double)asset.EndNorthing)
                });
    }
}
