/*
 * Navigation parameter identifying a parent entity by type, type text, visible number and Guid.
 */
using System;

namespace Cydaria.Cobalt.App.Models.Documents
{
    public class DocumentsNavParam : BaseNavParam
    {
        public string ParentTypeString { get; set; }
        public EntityType ParentType { get; set; }
        public int ParentVisibleId { get; set; }
        public Guid ParentId { get; set; }
    }
}
