/*
 * The payload of one sync request, built around a single asset. Entity lists hold entries that
 * each carry their own action, while inspections, monitorings, data captures, activity records and
 * documents are passed as plain models without one. No list has a default, so any list may arrive
 * as null.
 */
using Cydaria.Cobalt.SDK.Models.Geotechnical.Activities;
using Cydaria.Cobalt.SDK.Models.Documents;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Cydaria.Cobalt.SDK.Models.Sync
{
    public class SyncParameters
    {
        /// <summary>
        /// The only member marked Required, so data annotation validation fails for a request that
        /// has no asset.
        /// </summary>
        [Required]
        public SyncAsset SyncAsset { get; set; }

        public List<SyncLocation> SyncLocations { get; set; }

        public List<SyncSlopeGeometry> SyncSlopeGeometries { get; set; }

        public List<SyncInventoryItem> SyncInventoryItems { get; set; }

        public List<SyncConditionItem> SyncConditionItems { get; set; }
        public List<SyncInventorySet> SyncInventorySets { get; set; }
        public List<SyncConditionSet> SyncConditionSets { get; set; }
        public List<SyncNrmr> SyncNrmrs { get; set; }

        public List<Inspection> Inspections { get; set; }
        public List<Monitoring> Monitorings { get; set; }


        public List<DataCapture> DataCaptures { get; set; }
        public ActivityAsset ActivityAsset { get; set; }

        public List<ActivitySlopeGeometry> ActivitySlopeGeometries { get; set; }

        public List<ActivityInventoryItem> ActivityInventoryItems { get; set; }

        public List<ActivityConditionItem> ActivityConditionItems { get; set; }
        public List<ActivityInventorySet> ActivityInventorySets { get; set; }
        public List<ActivityConditionSet> ActivityConditionSets { get; set; }

        public List<Document> Documents { get; set; }
    }
}
