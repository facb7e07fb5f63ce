/*
 * Navigation parameter for a document not yet saved: the parent entity's identity and asset, the
 * SDK file record, the content stream, and its file type and extension.
 */
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using System;
using System.IO;

namespace Cydaria.Cobalt.App.Models.Documents.NewDocument
{
    public class NewDocumentDetailsNavParam : BaseNavParam
    {
        public EntityType ParentType { get; set; }
        public Guid ParentId { get; set; }
        public int ParentVisibleId { get; set; }
        public Cydaria.Cobalt.SDK.Models.Files.File File { get; set; }
        public Stream FileStream { get; set; }
        public string FileType { get; set; }
        public string FileExtension { get; set; }
        public GeotechnicalAssetExtended ParentAsset { get; set; }
    }
}
