/*
 * Pairs an integer document number with a file path and file name.
 */
namespace Cydaria.Cobalt.SDK.Models.Documents
{
    public class DocumentLink
    {
        public int Document { get; set; }

        public string FilePath { get; set; }

        public string FileName { get; set; }
    }
}
