/*
 * Flat, display-oriented subset of a document's fields, with nullable date and entity and the file
 * size kept as text.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Documents
{
    public class DocumentSummary
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime? Date { get; set; }
        public int? Entity { get; set; }
        public string EntityType { get; set; }
        public string FileType { get; set; }
        public string FileSize { get; set; }
    }
}
