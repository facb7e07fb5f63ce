/*
 * Pairs file metadata with a FileStream. This class never disposes the stream, so whoever receives
 * the result is responsible for disposing it.
 */
using System.IO;

namespace Cydaria.Cobalt.SDK.Models.Files
{
    public class DownloadFileResult
    {
        public File File { get; set; }
        public FileStream FileStream { get; set; }

        public DownloadFileResult(File file, FileStream fileStream)
        {
            File = file;
            FileStream = fileStream;
        }
    }
}
