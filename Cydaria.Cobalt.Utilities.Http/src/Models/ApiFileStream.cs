/*
 * A memory stream that also carries a file name and content type.
 */
using System.IO;

namespace Cydaria.Cobalt.Utilities.Http.Models
{
    public class ApiFileStream : MemoryStream
    {
        public string FileName { get; set; }
        public string ContentType { get; set; }

        /// <summary>
        /// Starts as an empty, growable stream.
        /// </summary>
        public ApiFileStream(string fileName, string contentType)
        {
            FileName = fileName;
            ContentType = contentType;
        }

        /// <summary>
        /// Wraps the given array as a non-resizable stream, so writes cannot go past its length.
        /// </summary>
        public ApiFileStream(byte[] buffer, string fileName, string contentType) : base(buffer)
        {
            FileName = fileName;
            ContentType = contentType;
        }
    }
}
