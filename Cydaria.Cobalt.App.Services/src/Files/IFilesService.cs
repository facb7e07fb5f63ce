/*
 * Contract for file records and their stored content. It downloads and persists files by id, adds
 * and removes records, reads a file's content and saves or deletes content by path. It also cleans
 * up orphan files, lets the user pick a file, computes an image ratio and resolves relative paths
 * to absolute ones.
 */
using Cydaria.Cobalt.App.Models.Documents.NewDocument;
using Cydaria.Cobalt.SDK.Models.Files;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using File = Cydaria.Cobalt.SDK.Models.Files.File;

namespace Cydaria.Cobalt.App.Services.Files
{
    public interface IFilesService
    {
        Task DownloadAndPersistFilesAsync(IEnumerable<Guid> filesIds);
        Task<File> GetFileAsync(Guid id);
        Task AddFileAsync(File file);
        Task AddFilesAsync(IEnumerable<File> files);
        Task<DownloadFileResult> GetFileStream(Guid id);
        Task SaveFileAsync(string filePath, Stream stream);
        Task SaveFileToDownloadsAsync(string filePath, Stream stream);
        /// <summary>
        /// RemoveFileAsync takes a File record, while DeleteFileAsync below takes a path string.
        /// </summary>
        Task RemoveFileAsync(File file);
        Task DeleteFileAsync(string filePath);
        Task DeleteOrfanFilesAsync();
        Task<double> GetImageRatio(FileStream stream);
        Task<PickedFileResult> PickFileAsync();
        string GetAbsolutePath(string relativePath);
    }
}
