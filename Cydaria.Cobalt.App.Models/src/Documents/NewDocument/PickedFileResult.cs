/*
 * Result of choosing a file: its content stream plus content type, file type and extension.
 */
using System.IO;

namespace Cydaria.Cobalt.App.Models.Documents.NewDocument
{
    public class PickedFileResult
    {
        public Stream Stream { get; set; }
        public string ContentType { get; set; }
        public string FileType { get; set; }
        public string FileExtension { get; set; }
    }
}
