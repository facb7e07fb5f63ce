/*
 * Bundles four option lists for documents: types, users, entities and entity types, all set once
 * through the constructor.
 */
using System;
using System.Collections.Generic;
using Cydaria.Cobalt.SDK.Models.Users;

namespace Cydaria.Cobalt.SDK.Models.Documents
{
    public class DocumentsFilterResult
    {
        public List<string> Types { get; set; }
        public List<TrimmedUser> Users { get; set; }
        public List<Guid> Entities { get; set; }
        public List<string> EntityTypes { get; set; }

        /// <summary>
        /// Stores the given list references as they are, with no copying or null checks, so later
        /// changes to those lists show through here.
        /// </summary>
        public DocumentsFilterResult(List<string> types, List<TrimmedUser> users, List<Guid> entities, List<string> entityTypes)
        {
            Types = types;
            Users = users;
            Entities = entities;
            EntityTypes = entityTypes;
        }
    }
}
