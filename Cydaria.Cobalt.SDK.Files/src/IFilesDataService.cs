/*
 * Declares the file operations that callers depend on instead of the concrete HTTP-backed
 * implementation.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Files;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http.Models;
using File = Cydaria.Cobalt.SDK.Models.Files.File;

namespace Cydaria.Cobalt.SDK.Files
{
    public interface IFilesDataService
    {
        Task<PagedResult<File>> GetFilesAsync(GetFilesParameters parameters = null);
        Task<Stream> DownloadFileAsync(Guid id, ImageVersion? imageVersion = null);
        /// <summary>
        /// The optional file id comes first, so the streams follow as params.
        /// </summary>
        Task<UploadFilesResult> UploadFileAsync(Guid? fileId = null, params ApiFileStream[] files);
    }
}
