/*
 * Wraps the SDK Document with an IsLocal flag. A new instance counts as local, while one built
 * from an existing Document copies that document's fields one by one and counts as not local.
 */
using Cydaria.Cobalt.SDK.Models.Documents;

namespace Cydaria.Cobalt.App.Models.Documents
{
    public class DocumentExtended : Document
    {
        public bool IsLocal { get; set; }

        public DocumentExtended()
        {
            IsLocal = true;
        }

        /// <summary>
        /// A field added to Document must also be added here, or the copy loses it.
        /// </summary>
        public DocumentExtended(Document document)
        {
            this.Id = document.Id;
            this.LegacyDocId = document.LegacyDocId;
            this.File = document.File;
            this.Title = document.Title;
            this.Description = document.Description;
            this.Date = document.Date;
            this.Entity = document.Entity;
            this.EntityType = document.EntityType;
            this.FileType = document.FileType;
            this.FileSize = document.FileSize;
            this.SysUser = document.SysUser;
            this.SysAction = document.SysAction;
            this.SysStartTime = document.SysStartTime;
            this.SysEndTime = document.SysEndTime;
            this.IsLocal = false;
        }
    }
}
