// Stand-in for the REST gateway's data: an in-memory store loaded at start from seed.json, to which
// POST /geotechnical/sync and POST /files write, so that the later queries return what was posted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Cydaria.Cobalt.SDK.Models.Documents;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Geotechnical.Assets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets.FeatureGrades;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.NonRoutineMaintenanceRequirements;
using Cydaria.Cobalt.SDK.Models.Geotechnical.OffNetworkReasons;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Geotechnical.UniclassAdmmCodes;
using Cydaria.Cobalt.SDK.Models.Network.Areas;
using Cydaria.Cobalt.SDK.Models.Network.IamsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Locations;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Picklists;
using Cydaria.Cobalt.SDK.Models.Sync;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using File = Cydaria.Cobalt.SDK.Models.Files.File;

namespace Gateway
{
    public class Store
    {
        /// <summary>
        /// The subtype each inventory and condition item route serves: the class name plus "s", or the
        /// route the app names for it.
        /// </summary>
        public static readonly Dictionary<string, Type> ItemRoutes = typeof(SyncInventoryItem).GetProperties()
            .Concat(typeof(SyncConditionItem).GetProperties())
            .Select(p => p.PropertyType)
            .Where(t => t.BaseType == typeof(InventoryItem) || t.BaseType == typeof(ConditionItem))
            .ToDictionary(t => new Dictionary<string, string>
            {
                [nameof(CableTrench)] = "cabletrenches",
                [nameof(DislocatedTrees)] = "dislocatedtrees",
                [nameof(LandfillProximity)] = "landfillproximities",
                [nameof(Marshy)] = "marshies",
                [nameof(TensionCracks)] = "tensioncracks",
                [nameof(ToeDebris)] = "toedebris"
            }.GetValueOrDefault(t.Name, t.Name + "s"), StringComparer.OrdinalIgnoreCase);

        public List<PicklistGroup> GeotechnicalPicklistGroups { get; } = new();
        public List<Picklist> GeotechnicalPicklists { get; } = new();
        public List<PicklistGroup> NetworkPicklistGroups { get; } = new();
        public List<Picklist> NetworkPicklists { get; } = new();
        public List<Area> Areas { get; private set; }
        public List<OffNetworkReason> OffNetworkReasons { get; private set; }
        public List<UniclassAdmm> UniclassAdmmCodes { get; private set; }
        public List<FeatureGrade> FeatureGrades { get; private set; }
        public List<OsNetworkGeometry> OsNetworkGeometries { get; private set; }
        public List<IamsNetworkGeometry> IamsNetworkGeometries { get; private set; }
        public Dictionary<Guid, GeotechnicalAsset> Assets { get; } = new();
        public Dictionary<Guid, Location> Locations { get; } = new();
        public Dictionary<Guid, SlopeGeometry> SlopeGeometries { get; } = new();
        public Dictionary<Guid, InventoryItem> InventoryItems { get; } = new();
        public Dictionary<Guid, ConditionItem> ConditionItems { get; } = new();
        public Dictionary<Guid, InventorySet> InventorySets { get; } = new();
        public Dictionary<Guid, ConditionSet> ConditionSets { get; } = new();
        public Dictionary<Guid, NonRoutineMaintenanceRequirement> Nrmrs { get; } = new();
        public Dictionary<Guid, Document> Documents { get; } = new();
        public Dictionary<Guid, (File Record, byte[] Bytes)> Files { get; } = new();
        public Dictionary<Guid, Activity> Activities { get; } = new();
        public List<ActivityLink> ActivityLinks { get; } = new();

        public string Summary => $"{GeotechnicalPicklistGroups.Count + NetworkPicklistGroups.Count} picklist groups, "
            + $"{GeotechnicalPicklists.Count + NetworkPicklists.Count} picklists, {Areas.Count} areas, {Assets.Count} assets, "
            + $"{OsNetworkGeometries.Count} OS and {IamsNetworkGeometries.Count} IAMS segments";

        /// <summary>
        /// Reads the seed: picklists as group name → values, with ids made from list, group and value;
        /// every "@Group/Value" string elsewhere becomes that picklist's id.
        /// </summary>
        public static Store Load(string path)
        {
            var seed = JObject.Parse(System.IO.File.ReadAllText(path));
            var store = new Store();
            AddPicklists((JObject)seed["GeotechnicalPicklists"], "geotechnical", store.GeotechnicalPicklistGroups, store.GeotechnicalPicklists);
            AddPicklists((JObject)seed["NetworkPicklists"], "network", store.NetworkPicklistGroups, store.NetworkPicklists);
            foreach (var reference in seed.Descendants().OfType<JValue>().Where(v => v.Value is string s && s.StartsWith("@")).ToList())
            {
                reference.Value = store.PicklistId(((string)reference.Value).Substring(1));
            }

            store.Areas = seed["Areas"].ToObject<List<Area>>();
            store.OffNetworkReasons = seed["OffNetworkReasons"].ToObject<List<OffNetworkReason>>();
            store.UniclassAdmmCodes = seed["UniclassAdmmCodes"].ToObject<List<UniclassAdmm>>();
            store.FeatureGrades = seed["FeatureGrades"].ToObject<List<FeatureGrade>>();
            store.OsNetworkGeometries = seed["OsNetworkGeometries"].ToObject<List<OsNetworkGeometry>>();
            store.IamsNetworkGeometries = seed["IamsNetworkGeometries"].ToObject<List<IamsNetworkGeometry>>();
            AddAll(store.Assets, seed["Assets"].ToObject<List<GeotechnicalAsset>>(), a => a.Id);
            AddAll(store.Locations, seed["Locations"].ToObject<List<Location>>(), l => l.Id);
            AddAll(store.SlopeGeometries, seed["SlopeGeometries"].ToObject<List<SlopeGeometry>>(), s => s.Id);
            AddAll(store.InventorySets, seed["InventorySets"].ToObject<List<InventorySet>>(), s => s.Id);
            AddAll(store.ConditionSets, seed["ConditionSets"].ToObject<List<ConditionSet>>(), s => s.Id);
            AddAll(store.Nrmrs, seed["Nrmrs"].ToObject<List<NonRoutineMaintenanceRequirement>>(), n => n.Id);
            AddAll(store.InventoryItems, Items<InventoryItem>((JObject)seed["InventoryItems"]), i => i.Id);
            AddAll(store.ConditionItems, Items<ConditionItem>((JObject)seed["ConditionItems"]), i => i.Id);
            return store;
        }

        private static void AddPicklists(JObject groups, string list, List<PicklistGroup> picklistGroups, List<Picklist> picklists)
        {
            foreach (var (name, values) in groups)
            {
                var group = new PicklistGroup { Id = NameId($"{list}/{name}"), Name = name };
                picklistGroups.Add(group);
                picklists.AddRange(values.Select(v => new Picklist { Id = NameId($"{list}/{name}/{v}"), PicklistGroup = group.Id, Value = (string)v }));
            }
        }

        private static Guid NameId(string name) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name)));

        private Guid PicklistId(string reference)
        {
            var slash = reference.IndexOf('/');
            var group = GeotechnicalPicklistGroups.Concat(NetworkPicklistGroups).FirstOrDefault(g => g.Name == reference.Substring(0, Math.Max(slash, 0)));
            var picklist = GeotechnicalPicklists.Concat(NetworkPicklists).FirstOrDefault(p => p.PicklistGroup == group?.Id && p.Value == reference.Substring(slash + 1));
            return picklist?.Id ?? throw new InvalidDataException($"The seed names no picklist {reference}");
        }

        /// <summary>
        /// Seed items are grouped by subtype name, e.g. "Drainage": [ ... ].
        /// </summary>
        private static IEnumerable<T> Items<T>(JObject bySubtype)
            => bySubtype.Properties().SelectMany(subtype => subtype.Value.Select(item
                => (T)item.ToObject(ItemRoutes.Values.Single(t => t.Name == subtype.Name))));

        private static void AddAll<T>(Dictionary<Guid, T> set, IEnumerable<T> items, Func<T, Guid> id)
        {
            foreach (var item in items)
            {
                set.Add(id(item), item);
            }
        }

        /// <summary>
        /// Stores one asset's changes as the tablet posts them: Create and Update write the entity under
        /// its own id, any other action keeps what is stored and only adds what is missing.
        /// </summary>
        public string Sync(SyncParameters parameters)
        {
            var asset = parameters.SyncAsset?.GeotechnicalAsset
                ?? throw new ApiException(StatusCodes.Status400BadRequest, "SyncAsset.GeotechnicalAsset is required");
            Put(Assets, asset.Id, asset, parameters.SyncAsset.Action);
            foreach (var sync in (parameters.SyncLocations ?? new()).Where(s => s.Location != null))
            {
                Put(Locations, sync.Location.Id, sync.Location, sync.Action);
            }
            foreach (var sync in (parameters.SyncSlopeGeometries ?? new()).Where(s => s.SlopeGeometry != null))
            {
                Put(SlopeGeometries, sync.SlopeGeometry.Id, sync.SlopeGeometry, sync.Action);
            }
            foreach (var sync in (parameters.SyncInventoryItems ?? new()).Where(s => s.InventoryItem != null))
            {
                var item = PutItem(InventoryItems, sync.InventoryItem, Subtype<InventoryItem>(sync), sync.Action);
                if (item != null)
                {
                    item.IsLocal = false;
                }
            }
            foreach (var sync in (parameters.SyncConditionItems ?? new()).Where(s => s.ConditionItem != null))
            {
                var item = PutItem(ConditionItems, sync.ConditionItem, Subtype<ConditionItem>(sync), sync.Action);
                if (item != null)
                {
                    item.IsLocal = false;
                }
            }
            foreach (var sync in (parameters.SyncInventorySets ?? new()).Where(s => s.InventorySet != null))
            {
                Put(InventorySets, sync.InventorySet.Id, sync.InventorySet, sync.Action);
            }
            foreach (var sync in (parameters.SyncConditionSets ?? new()).Where(s => s.ConditionSet != null))
            {
                Put(ConditionSets, sync.ConditionSet.Id, sync.ConditionSet, sync.Action);
            }
            foreach (var sync in (parameters.SyncNrmrs ?? new()).Where(s => s.Nrmr != null))
            {
                Put(Nrmrs, sync.Nrmr.Id, sync.Nrmr, sync.Action);
            }
            foreach (var activity in new IEnumerable<Activity>[] { parameters.Inspections, parameters.Monitorings, parameters.DataCaptures }
                .SelectMany(a => a ?? Enumerable.Empty<Activity>()))
            {
                Activities[activity.Id] = activity;
            }
            ActivityLinks.AddRange(new IEnumerable<ActivityLink>[] { new[] { parameters.ActivityAsset }, parameters.ActivitySlopeGeometries,
                parameters.ActivityInventoryItems, parameters.ActivityConditionItems, parameters.ActivityInventorySets, parameters.ActivityConditionSets }
                .SelectMany(l => l ?? Enumerable.Empty<ActivityLink>()).Where(l => l != null));
            foreach (var document in parameters.Documents ?? new())
            {
                Documents[document.Id] = document;
            }
            return $"Asset {asset.VisibleId} ({asset.Id}) synced";
        }

        private static void Put<T>(Dictionary<Guid, T> set, Guid id, T entity, SyncAction action)
        {
            if (action != SyncAction.Create && action != SyncAction.Update && set.ContainsKey(id))
            {
                return;
            }
            var visibleId = typeof(T).GetProperty("VisibleId");
            if (action == SyncAction.Create && visibleId != null && (int?)visibleId.GetValue(entity) is null or 0)
            {
                visibleId.SetValue(entity, set.Values.Select(e => (int?)visibleId.GetValue(e) ?? 0).DefaultIfEmpty().Max() + 1);
            }
            set[id] = entity;
        }

        /// <summary>
        /// Stores the item under the subtype the tablet filled in, with the base item's fields over it.
        /// Without a subtype the base fields go over the stored item; an item with neither is skipped,
        /// as no route could serve it. Actions other than Create and Update leave a stored item as it is.
        /// </summary>
        private static T PutItem<T>(Dictionary<Guid, T> set, T item, T subtype, SyncAction action) where T : class
        {
            var id = (Guid)typeof(T).GetProperty("Id").GetValue(item);
            if (action != SyncAction.Create && action != SyncAction.Update && set.ContainsKey(id))
            {
                return set[id];
            }
            var target = subtype ?? set.GetValueOrDefault(id);
            if (target == null)
            {
                return null;
            }
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                property.SetValue(target, property.GetValue(item));
            }
            Put(set, id, target, action);
            return set[id];
        }

        private static T Subtype<T>(object sync) where T : class
            => sync.GetType().GetProperties()
                .Where(p => p.PropertyType.BaseType == typeof(T))
                .Select(p => (T)p.GetValue(sync))
                .FirstOrDefault(s => s != null);
    }
}
