/*
 * Navigation parameter carrying one existing document with its parent's identity in several forms,
 * plus the parent asset object itself.
 */
using Cydaria.Cobalt.App.Models.Documents;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using System;

namespace Cydaria.Cobalt.App.Models.Documents.ExistingDocument
{
    public class DocumentDetailsNavParam : BaseNavParam
    {
        public DocumentExtended Document { get; set; }
        public GeotechnicalAssetExtended ParentAsset { get; set; }
        public EntityType ParentType { get; set; }
        public string ParentTypeString { get; set; }
        public Guid ParentId { get; set; }
        public int ParentVisibleId { get; set; }
    }
}
