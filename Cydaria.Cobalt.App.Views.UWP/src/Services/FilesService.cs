/*
 * Keeps package files locally, with metadata rows in the persistence service's Files set and
 * content on disk under its FilesPath, named by file id. Images keep only their preview, named
 * with an "_preview" suffix. DownloadAndPersistFilesAsync fetches metadata for the given ids,
 * skips ids already stored, then adds each new record and writes its content. GetFileStream later
 * reopens whichever of the two disk names exists. Several methods log failures with the package id
 * and return normally, but GetFileStream and SaveFileToDownloadsAsync rethrow and PickFileAsync
 * returns null.
 */
using Cydaria.Cobalt.App.Models.Documents.NewDocument;
using Cydaria.Cobalt.App.Services.Files;
using Cydaria.Cobalt.App.Services.Persistence;
using Cydaria.Cobalt.SDK.Files;
using Cydaria.Cobalt.SDK.Models.Files;
using Microsoft.EntityFrameworkCore;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.Pickers;
using File = System.IO.File;

namespace Cydaria.Cobalt.App.Views.UWP.Services
{
    public class FilesService : IFilesService, IDisposable
    {
        private readonly IFilesDataService _filesDataService;
        private readonly PackagePersistenceService _persistenceService;
        private readonly IMvxLog _log;
        /// <summary>
        /// Used only to tag log messages.
        /// </summary>
        private readonly Guid _packageId;

        /// <summary>
        /// Maps a lowercase extension to the label stored as PickedFileResult.FileType; its keys
        /// are the same seven extensions PickFileAsync filters on.
        /// </summary>
        private readonly Dictionary<string, string> FileTypeDictionary = new Dictionary<string, string>
        {
            { ".bmp", "BMP" },
            { ".gif", "GIF" },
            { ".jpg", "JPG" },
            { ".pdf", "PDF" },
            { ".png", "PNG" },
            { ".tif", "TIF" },
            { ".csv", "CSV" }
        };

        /// <summary>
        /// The persistence service passed in is disposed by Dispose, so this instance owns it from
        /// here on.
        /// </summary>
        public FilesService(IFilesDataService filesDataService, PackagePersistenceService persistenceService, IMvxLog log, Guid packageId)
        {
            _filesDataService = filesDataService;
            _persistenceService = persistenceService;
            _log = log;
            _packageId = packageId;
        }

        /// <summary>
        /// The catch wraps the whole loop, so an exception for one file stops processing of the
        /// remaining files, while records saved earlier remain.
        /// </summary>
        public async Task DownloadAndPersistFilesAsync(IEnumerable<Guid> filesIds)
        {
            try
            {
                var parameters = new GetFilesParameters()
                {
                    FileIds = filesIds
                };

                var results = await _filesDataService.GetFilesAsync(parameters);

                foreach (var file in results.Results)
                {
                    // Deduplicates by id against the store. AddFileAsync commits each record at
                    // once, so a repeated id later in the same results counts as existing and is
                    // skipped.
                    var existingCount = await _persistenceService.Files.CountAsync(x => x.Id == file.Id);

                    if (existingCount == 0)
                    {
                        // The metadata record is committed before any content is downloaded.
                        await AddFileAsync(file);

                        // For an image only the preview version is fetched and stored as
                        // "{id}_preview"; any other content type is stored in full under the bare
                        // id string.
                        if (file.ContentType.StartsWith("image"))
                        {
                            var previewStream = await _filesDataService.DownloadFileAsync(file.Id, ImageVersion.Preview);

                            await SaveFileAsync($"{file.Id}_preview", previewStream);
                        }
                        else
                        {
                            var stream = await _filesDataService.DownloadFileAsync(file.Id);

                            await SaveFileAsync($"{file.Id.ToString()}", stream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to download files: {ex.Message}");
            }
        }

        /// <summary>
        /// Returns null when no record has this id.
        /// </summary>
        public async Task<SDK.Models.Files.File> GetFileAsync(Guid id)
        {
            return await _persistenceService.Files
                .FirstOrDefaultAsync(x => x.Id == id);
        }

        public async Task AddFileAsync(SDK.Models.Files.File file)
        {
            try
            {
                // A null file is ignored without logging.
                if (file is not null)
                {
                    _persistenceService.Add(file);
                    await _persistenceService.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to add file: {ex.Message}");
            }
        }

        /// <summary>
        /// Unlike AddFileAsync there is no catch here, so failures reach the caller; a null or
        /// empty sequence does nothing.
        /// </summary>
        public async Task AddFilesAsync(IEnumerable<SDK.Models.Files.File> files)
        {
            if (files is not null && files.Any())
            {
                _persistenceService.AddRange(files);
                await _persistenceService.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Only the database record is removed; content on disk is left to DeleteFileAsync.
        /// </summary>
        public async Task RemoveFileAsync(SDK.Models.Files.File file)
        {
            try
            {
                _persistenceService.Remove(file);
                await _persistenceService.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to remove file: {ex.Message}");
            }
        }

        public async Task<DownloadFileResult> GetFileStream(Guid id)
        {
            try
            {
                var file = await GetFileAsync(id);

                // Both possible disk names are built because images are stored only under the
                // preview name.
                var absolutePath = GetAbsolutePath(file.Id.ToString());
                var absolutePathPreview = GetAbsolutePath($"{file.Id}_preview");

                if (!File.Exists(absolutePath) && !File.Exists(absolutePathPreview))
                {
                    throw new Exception("No file found for this id: " + id.ToString());
                }

                // When both exist the full content is preferred over the preview.
                var filePath = File.Exists(absolutePath) ? absolutePath : absolutePathPreview;

                // The opened read stream belongs to the caller, who must dispose it.
                return new DownloadFileResult(file, File.OpenRead(filePath));
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to get file stream: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// filePath is relative to the persistence service's FilesPath.
        /// </summary>
        public async Task SaveFileAsync(string filePath, Stream stream)
        {
            try
            {
                var fullPath = GetAbsolutePath(filePath);

                // Create truncates an existing file, so the stored content matches the stream
                // exactly.
                using var output = File.Open(fullPath, FileMode.Create, System.IO.FileAccess.Write);

                // Copies from the source stream's current position to its end.
                await stream.CopyToAsync(output);

                await output.FlushAsync();
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to save file: {ex.Message}");
            }
        }

        public async Task SaveFileToDownloadsAsync(string filePath, Stream stream)
        {
            try
            {
                var savePicker = new FileSavePicker
                {
                    SuggestedStartLocation = PickerLocationId.DocumentsLibrary
                };

                savePicker.SuggestedFileName = filePath.Remove(filePath.LastIndexOf("."));
                var extension = Path.GetExtension(filePath).Substring(1);

                savePicker.FileTypeChoices.Add(extension.ToUpper(), new List<string>() { "." + extension });

                var file = await savePicker.PickSaveFileAsync();

                if (file is not null)
                {
                    // The source is buffered fully in memory before being written to the picked
                    // file.
                    var memoryStream = new MemoryStream();
                    stream.CopyTo(memoryStream, (int)stream.Length);

                    using var output = await file.OpenStreamForWriteAsync();
                    output.Write(memoryStream.ToArray(), 0, (int)memoryStream.Length);
                }
                else
                {
                    // A cancelled picker becomes an OperationCanceledException, which the catch
                    // logs and rethrows so callers can tell cancellation apart from success.
                    throw new OperationCanceledException();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to save file to downloads: {ex.Message}");
                throw ex;
            }
        }

        public async Task DeleteFileAsync(string filePath)
        {
            try
            {
                var absolutePath = GetAbsolutePath(filePath);
                // The existence check and delete run on the thread pool; a missing file is a
                // no-op.
                await Task.Run(() =>
                {
                    if (File.Exists(absolutePath))
                    {
                        File.Delete(absolutePath);
                    }
                });
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to delete file: {ex.Message}");
            }
        }

        /// <summary>
        /// An orphan is a file record whose id matches no document's File value.
        /// </summary>
        public async Task DeleteOrfanFilesAsync()
        {
            var allFiles = await _persistenceService.Files.ToListAsync();
            var allDocuments = await _persistenceService.Documents.ToListAsync();
            var orphanFiles = new List<SDK.Models.Files.File>();

            foreach (var file in allFiles)
            {
                // The document projection is rebuilt for every file, so the cost grows with files
                // times documents.
                if (!allDocuments.Select(d => d.File.Value).Contains(file.Id))
                {
                    orphanFiles.Add(file);
                }
            }

            foreach (var file in orphanFiles)
            {
                // Disk content is deleted right away per file, while the record removals are only
                // committed by the single SaveChangesAsync after the loop.
                _persistenceService.Remove(file);
                await DeleteFileAsync(file.Id.ToString());
            }

            await _persistenceService.SaveChangesAsync();
        }

        public string GetAbsolutePath(string relativePath)
        {
            // For example "abc_preview" resolves to FilesPath joined with "abc_preview".
            return Path.Combine(_persistenceService.FilesPath, relativePath);
        }

        /// <summary>
        /// Returns width divided by height, so a 1920 by 1080 image gives about 1.778; the stream
        /// is read from its current position.
        /// </summary>
        public async Task<double> GetImageRatio(FileStream stream)
        {
            var imgBitmap = new Windows.UI.Xaml.Media.Imaging.BitmapImage();

            await imgBitmap.SetSourceAsync(stream.AsRandomAccessStream());

            return (double)imgBitmap.PixelWidth / (double)imgBitmap.PixelHeight;
        }

        /// <summary>
        /// Returns null when the user cancels the picker or when anything fails.
        /// </summary>
        public async Task<PickedFileResult> PickFileAsync()
        {
            try
            {
                var picker = new FileOpenPicker();

                picker.ViewMode = PickerViewMode.Thumbnail;
                picker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
                picker.FileTypeFilter.Add(".png");
                picker.FileTypeFilter.Add(".bmp");
                picker.FileTypeFilter.Add(".tif");
                picker.FileTypeFilter.Add(".gif");
                picker.FileTypeFilter.Add(".jpg");
                picker.FileTypeFilter.Add(".pdf");
                picker.FileTypeFilter.Add(".csv");

                var pickerFile = await picker.PickSingleFileAsync();

                if (pickerFile is not null)
                {
                    var stream = await pickerFile.OpenAsync(FileAccessMode.Read);

                    // The stream is not disposed here and passes to the caller. The FileType
                    // lookup lowercases first, so ".JPG" maps to "JPG", while FileExtension keeps
                    // the original casing.
                    return (new PickedFileResult
                    {
                        Stream = stream.AsStreamForRead(),
                        ContentType = pickerFile.ContentType,
                        FileType = FileTypeDictionary[pickerFile.FileType.ToLower()],
                        FileExtension = pickerFile.FileType
                    });
                }

                return null;
            }
            catch (Exception ex)
            {
                _log.Error(ex, $"Package ID: {_packageId.ToString()}. Failed to pick file: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Disposes the persistence service supplied to the constructor, which must not be used
        /// elsewhere afterwards.
        /// </summary>
        public void Dispose()
        {
            _persistenceService.Dispose();
        }
    }
}
