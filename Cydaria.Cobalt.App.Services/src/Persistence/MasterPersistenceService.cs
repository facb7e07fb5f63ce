/*
 * Keeps a master SQLite database, cobalt.db, and a Packages folder under one root path, and
 * deletes per-package folders inside that folder. The constructor creates both if they are
 * missing, so an instance can be queried as soon as it is built.
 */
using Cydaria.Cobalt.App.Models.Packages;
using Microsoft.EntityFrameworkCore;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Persistence
{
    public class MasterPersistenceService : DbContext
    {
        private readonly string _databasePath;
        private readonly string _packagesFolderPath;

        public DbSet<Package> Packages { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            options.UseSqlite($"Data Source={_databasePath}");
        }

        public MasterPersistenceService(string masterPath)
        {
            // Both paths must be set before Database.EnsureCreated below, because that call makes
            // EF Core run OnConfiguring, which reads _databasePath.
            _databasePath = Path.Combine(masterPath, "cobalt.db");
            _packagesFolderPath = Path.Combine(masterPath, "Packages");
            if (!Directory.Exists(_packagesFolderPath))
            {
                Directory.CreateDirectory(_packagesFolderPath);
            }
            
            Database.EnsureCreated();
        }

        public async Task DeletePackageFolder(string packageIdString)
        {
            await DeleteFolder(Path.Combine(_packagesFolderPath, packageIdString));
        }

        private Task DeleteFolder(string folderPath)
        {
            // Deletion runs on the thread pool. A folder that does not exist is skipped, and
            // recursive: true removes all of its files and subfolders.
            return Task.Run(() =>
            {
                if (Directory.Exists(folderPath))
                {
                    Directory.Delete(folderPath, recursive: true);
                }
            });
        }
    }
}
