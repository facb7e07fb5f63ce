/*
 * Contract for recalculating positions against a parent geometry passed as a string. Locations are
 * assigned and snapped synchronously, while slope geometries, items found by id and EntityType,
 * inventory sets and condition sets are updated asynchronously.
 */
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.Locations;
using Cydaria.Cobalt.App.Models.SlopeGeometries;
using Cydaria.Cobalt.SDK.Models.Network.Points;
using System;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.GeometryRecalculations
{
    public interface IGeometryRecalculationsService
    {
        LocationExtended AssignLocation(LocationExtended targetLocation, LocationExtended originLocation);
        /// <summary>
        /// chainageToAdd is a nullable int that defaults to 0, so callers may also pass null
        /// explicitly.
        /// </summary>
        LocationExtended SnapLocation(LocationExtended location, string parentGeometry, int? chainageToAdd = 0);
        Task UpdateSlopeGeometry(SlopeGeometryExtended slopeGeometry, string parentGeometry);
        Task UpdateItem(Guid itemId, EntityType entityType, string parentGeometry, int? chainageToAdd = 0);
        Task UpdateInventorySet(Guid inventorySetId, string parentGeometry);
        Task UpdateConditionSet(Guid conditionSetId, string parentGeometry);
    }
}
