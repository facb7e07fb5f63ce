/*
 * Identifies a parent by type and visible number, carries the extended geotechnical asset object,
 * and holds an optional activity Guid that may be null.
 */
using Cydaria.Cobalt.App.Models.GeotechnicalAssets;
using System;

namespace Cydaria.Cobalt.App.Models.InventorySets
{
    public class InventorySetsNavParam : BaseNavParam
    {
        public EntityType ParentType { get; set; }
        public int ParentVisibleId { get; set; }
        public GeotechnicalAssetExtended GeotechnicalAsset { get; set; }
        public Guid? ActivityId { get; set; }
    }
}
