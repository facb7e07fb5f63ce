/*
 * Lists, downloads and uploads files on the Files microservice through the injected HTTP service.
 * The base path is the gateway URL plus the Files segment, worked out once in the constructor.
 * Downloads and uploads attach per-request HttpRequestOptions: a query parameter for an image
 * version, or headers naming the client and the target file id.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Cydaria.Cobalt.SDK.Models.Configuration;
using Cydaria.Cobalt.SDK.Models.Files;
using Cydaria.Cobalt.SDK.Models.Querying.Paging;
using Cydaria.Cobalt.Utilities.Http;
using Cydaria.Cobalt.Utilities.Http.Models;
using Microsoft.Extensions.Options;
using File = Cydaria.Cobalt.SDK.Models.Files.File;

namespace Cydaria.Cobalt.SDK.Files
{
    public class FilesDataService : IFilesDataService
    {
        private readonly string _files;
        private readonly string _clientId;
        private readonly IHttpService _httpService;

        public FilesDataService(IOptions<ApiUrls> apiUrls, IOptions<Microservices> microservices, IOptions<ClientIds> clientIds, IHttpService httpService)
        {
            _files = $"{apiUrls.Value.GatewayUrl}/{microservices.Value.Files}";
            // This client id is taken from the Migration setting and is sent only with uploads
            // that name a file id.
            _clientId = clientIds.Value.Migration;
            _httpService = httpService;
        }

        public async Task<PagedResult<File>> GetFilesAsync(GetFilesParameters parameters = null)
        {
            return parameters is null
                ? await _httpService.GetAsync<PagedResult<File>>($"{_files}")
                : await _httpService.PostAsync<PagedResult<File>>($"{_files}/query", parameters);
        }

        public async Task<Stream> DownloadFileAsync(Guid id, ImageVersion? imageVersion = null)
        {
            var options = new HttpRequestOptions();
            // The query parameter is added only when a version is given, with the version's
            // ToString text as its value.
            if (imageVersion != null)
                options.Parameters.Add("imageVersion", imageVersion.ToString());

            return await _httpService.GetAsync<Stream>($"{_files}/{id}", options);
        }

        public async Task<UploadFilesResult> UploadFileAsync(Guid? fileId = null, params ApiFileStream[] files)
        {
            var options = new HttpRequestOptions();
            // The two headers go together, and only when a file id is supplied; without one, just
            // the streams are posted.
            if (fileId.HasValue)
            {
                options.Headers.Add("Client", _clientId);
                options.Headers.Add("FileId", $"{fileId}");
            }

            // Every stream passed in goes in this single POST to the base path.
            return await _httpService.PostAsync<UploadFilesResult>($"{_files}", files, options);
        }
    }
}
