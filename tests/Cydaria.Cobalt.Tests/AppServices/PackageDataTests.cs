/*
 * Exercises the SQLite databases under a temporary data folder. Each test instance creates its own
 * folder and package Guid, and Dispose deletes the folder recursively. OpenPackage builds a
 * package context through the factory for that folder and Id. Tests write rows through one context
 * and dispose it, then read the rows back through services built over a new context, so the data
 * must have reached the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.Exceptions;
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.Documents;
using Cydaria.Cobalt.App.Services.NetworkGeometries;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.App.Services.Snaps;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Network.OsNetworkGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using Microsoft.EntityFrameworkCore;
using MvvmCross;
using MvvmCross.Logging;
using Xunit;

namespace Cydaria.Cobalt.Tests.AppServices
{
    // The master and package SQLite databases in a temporary data folder, and what is read back from them.
    [Collection("App")]
    public class PackageDataTests : IDisposable
    {
        /// <summary>
        /// xUnit creates this class once per test, so every test gets its own folder.
        /// </summary>
        private readonly string _dataFolder = Directory.CreateTempSubdirectory("cobalt-data-").FullName;
        private readonly Guid _packageId = Guid.NewGuid();
        private readonly IMvxLog _log = new MvxConsoleLogProvider().GetLogFor("test");

        public PackageDataTests()
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxLogProvider>(new MvxConsoleLogProvider());
        }

        public void Dispose() => Directory.Delete(_dataFolder, recursive: true);

        private PackagePersistenceService OpenPackage() => new PackagePersistenceServiceFactory(_dataFolder).Create(_packageId);

        [Fact]
        public void MasterAndPackageDatabasesAreCreatedWithATableForEveryEntity()
        {
            // Creating MasterPersistenceService must leave cobalt.db in the data folder, and with
            // nothing added its Packages set is empty.
            using (var master = new MasterPersistenceService(_dataFolder))
                Assert.Empty(master.Packages);
            using var package = OpenPackage();

            // sqlite_master lists the tables that actually exist in the file. The column is
            // aliased Value because EF Core maps a raw scalar query's result from a column of that
            // name.
            var tables = package.Database.SqlQueryRaw<string>("SELECT name AS Value FROM sqlite_master WHERE type = 'table'").ToList();
            // Distinct is needed because several entity types can map to one table. An empty
            // Except result means no mapped table is missing from the file.
            Assert.Empty(package.Model.GetEntityTypes().Select(e => e.GetTableName()).Distinct().Except(tables));
            Assert.True(File.Exists(Path.Combine(_dataFolder, "cobalt.db")));
            // The package database path follows the layout Packages/<package Id>/Package.db under
            // the data folder.
            Assert.Equal(Path.Combine(_dataFolder, "Packages", _packageId.ToString(), "Package.db"), package.DatabasePath);
            Assert.True(File.Exists(package.DatabasePath) && Directory.Exists(package.FilesPath));
        }

        [Fact]
        public async Task SnapsAreOfferedOnEachRoadInReachThatNoOtherRoadCutsOff_AndAFarPickIsRefused()
        {
            // The pick used below is at (450050, 500010). "near" is 10 m away and "parallel" 20 m
            // away. "behind near" is 60 m away, with "near" lying between it and the pick.
            using (var package = OpenPackage())
            {
                package.OsNetworkGeometries.AddRange(
                    new OsNetworkGeometry { ToId = "near", Geometry = "LINESTRING (450000 500000, 450100 500000)" },
                    new OsNetworkGeometry { ToId = "parallel", Geometry = "LINESTRING (450000 500030, 450100 500030)" },
                    new OsNetworkGeometry { ToId = "behind near", Geometry = "LINESTRING (450000 499950, 450100 499950)" });
                await package.SaveChangesAsync();
            }
            var conversions = new ConversionsService();
            var snaps = new SnapsService(null, new OsNetworkGeometriesService(null, conversions, OpenPackage(), _log, _packageId), null, conversions, _log, _packageId);

            var offered = await snaps.CreateSnapsOsAsync(new SimplePoint { GpsEasting = 450050, GpsNorthing = 500010 });

            // Snaps are offered only on the two roads the pick reaches directly, with the nearer
            // road first, and only that road is the default. "behind near" is left out because
            // "near" cuts it off.
            Assert.Equal(new[] { "near", "parallel" }, offered.Select(s => s.NetworkSegmentOS));
            Assert.Equal(new[] { true, false }, offered.Select(s => s.DefaultSnapPoint));
            // The snap on "near" is the point straight south of the pick.
            Assert.Equal((450050m, 500000m), (offered[0].GpsEasting.Value, offered[0].GpsNorthing.Value));
            // A pick at northing 500500 is 500 m from the nearest road, which is too far for any
            // snap, so NoNetworkSegmentsException is thrown.
            await Assert.ThrowsAsync<NoNetworkSegmentsException>(() => snaps.CreateSnapsOsAsync(new SimplePoint { GpsEasting = 450050, GpsNorthing = 500500 }));
        }

        [Fact]
        public async Task DocumentStoredUnderItsParentTypeNameShowsThatParentsVisibleId()
        {
            var item = new InventoryItem { Id = Guid.NewGuid(), VisibleId = 7 };
            using (var package = OpenPackage())
            {
                package.InventoryItems.Add(item);
                // As a new document is stored: its EntityType is the parent type's name.
                package.Documents.Add(new DocumentExtended { Title = "Culvert photo", FileSize = 2048, Entity = item.Id, EntityType = EntityType.InventoryItem.ToString() });
                await package.SaveChangesAsync();
            }
            using var documents = new DocumentsService(null, null, OpenPackage(), _log, _packageId);

            // Single asserts that the dictionary holds exactly one summary key for this item.
            var summary = Assert.Single((await documents.GetDocumentsDictionaryAsync(item.Id, 0, EntityType.InventoryItem)).Keys);

            // The summary's Entity holds the parent's VisibleId (7), not the Guid stored on the
            // document.
            Assert.Equal(("Culvert photo", 7), (summary.Title, summary.Entity.Value));
        }
    }
}
